namespace Melnoro.Ui
{
	using UnityEngine;

	/// <summary>
	/// What PosUI.SelectList asks of the window that owns the list: how to show, compare and
	/// rename its elements, and where the list is scrolled.
	/// </summary>
	public interface IPosListBoxDelegate<T>
	{
		bool Compare(T a, T b);
		string EditText(string text);
		GUIContent Display(T element);
		Vector2 GetScrollPos();
		void SetScrollPos(Vector2 pos);
		float GetWindowHeight();
		void ContextMenu(T element);
		bool CanRename(T element);
		void Repaint();
		void Rename(T element, string newName);
	}

	/// <summary>
	/// The same questions for PosUI.MultiSelectList.
	/// </summary>
	public interface IPosMultiSelectListBoxDelegate<T> : IPosListBoxDelegate<T>
	{
	}
}
