using System;
using UnityEngine;

namespace Melnoro.Ui
{
	/// <summary>
	/// A mouse cursor with normal, hover and active textures. Dispose frees textures that can be
	/// loaded again.
	/// </summary>
	public interface ICursor : IDisposable
	{
		string Name { get; }

		/// <summary>
		/// The action type the cursor stands for, or null/empty.
		/// </summary>
		string Type { get; }

		Texture2D Normal { get; }

		Texture2D Hover { get; }

		Texture2D Active { get; }

		/// <summary>
		/// Draws the cursor at the input (bottom-left origin) mouse position, with the hover text.
		/// </summary>
		void Draw(Vector3 inputMousePos, bool isHover, bool isActive, bool overridePos, string hoverText);

		void Animate(float deltaTime);
	}

	/// <summary>
	/// Raised by a cursor manager when its current cursor changes.
	/// </summary>
	public delegate void CursorChanged(ICursor oldCursor, ICursor newCursor);
}
