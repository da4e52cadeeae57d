using System.Collections.Generic;

/// <summary>
/// A speech recogniser behind VoiceTopicRecognizer: it learns the topics' keywords and listens
/// while started.
/// </summary>
public interface VoiceTopicPlatform
{
	void Init();

	void GenerateKeywords(List<VoiceTopicManagerTopic> topicList);

	void Clear();

	void Start();

	void Stop();
}
