using UnityEngine;

/// <summary>
/// A topic entry of the uGUI topic menu; its text is the topic's name and voice keyword.
/// </summary>
public class PosUi2TopicStyle : MonoBehaviour
{
	public UnityEngine.UI.Text topicText;
}
