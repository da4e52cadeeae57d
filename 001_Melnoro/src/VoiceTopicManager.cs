/*
 * Keeps a list of voice topics built from UI topic objects and hands it to a platform object for
 * keyword recognition. Start finds the scene object named SubroutineTrigger and, with no platform
 * set, uses the default platform, whose calls do nothing. Every method except AddTopic relies on
 * the platform set up in Start, so Start must run first.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class VoiceTopicManagerTopic {
	public string name;
	public PosUi2TopicStyle topicObj;
	public List<string> keywords;
}

public class VoiceTopicRecognizer : MonoBehaviour {

	public List<VoiceTopicManagerTopic> topicList;
	private SubroutineTrigger subroutineTrigger;
	private VoiceTopicPlatform voiceTopicPlatform;

	// Use this for initialization
	void Start () {
		if(subroutineTrigger == null)
			subroutineTrigger = GameObject.Find("SubroutineTrigger").GetComponent<SubroutineTrigger>();

		if (voiceTopicPlatform == null) {
			voiceTopicPlatform = new VoiceTopicDefaultPlatform();
		}
	}
	
	// Update is called once per frame
	void Update () {	
	}
	
	/// <summary>
	/// Each topic uses its display text as both its name and its only keyword; adding the same text
	/// twice gives two entries.
	/// </summary>
	public void AddTopic(PosUi2TopicStyle inTopic) {
		if(topicList == null)
			topicList = new List<VoiceTopicManagerTopic>();

		VoiceTopicManagerTopic newTopic = new VoiceTopicManagerTopic();
		newTopic.name = inTopic.topicText.text;
		newTopic.topicObj = inTopic;
		newTopic.keywords = new List<string>();
		newTopic.keywords.Add(inTopic.topicText.text);
		topicList.Add(newTopic);
	}
	
	/// <summary>
	/// Needs topicList to exist already, either from the Inspector or from an earlier AddTopic.
	/// </summary>
	public void ClearAllTopics() {
		topicList.Clear();
		voiceTopicPlatform.Clear();
	}

	public void GenerateKeywords() {
		voiceTopicPlatform.GenerateKeywords(topicList);
	}
	
	public void InitKeywordRecognizer(bool inStartState) {
		voiceTopicPlatform.Init();
		SetKeywordRecognizerState(inStartState);
	}
	
	public void SetKeywordRecognizerState(bool inState) {
		if(inState)
			voiceTopicPlatform.Start();
		else
			voiceTopicPlatform.Stop();
	}
	
	private void TriggerSubroutine(string inTrigger) {
		subroutineTrigger.CallSubroutine(inTrigger);
	}
}
