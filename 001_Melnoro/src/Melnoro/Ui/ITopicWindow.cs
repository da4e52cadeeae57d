using Melnoro.Gameplay;

namespace Melnoro.Ui
{
	/// <summary>
	/// The conversation choice window: one topic per action, triggered when clicked.
	/// </summary>
	public interface ITopicWindow
	{
		void ClearTopics(bool useMousePos, int topicStyleIndex, bool canDismiss);

		void AddAndShowTopic(IAction action, bool keepVisible, bool addToBottom, int style);
	}
}
