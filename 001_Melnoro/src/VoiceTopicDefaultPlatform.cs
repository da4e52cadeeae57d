/*
 * Default voice topic platform whose every method, including keyword generation, Start and Stop,
 * does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class VoiceTopicDefaultPlatform : VoiceTopicPlatform {

	public VoiceTopicDefaultPlatform() {

	}

	public void Init() {


	}
	
	public void GenerateKeywords(List<VoiceTopicManagerTopic> topicList) {


	}

	public void Clear() {
	}
	
	public void Start() {
	}
	
	public void Stop() {
	}

}
