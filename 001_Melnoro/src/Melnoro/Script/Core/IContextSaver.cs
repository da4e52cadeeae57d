using System;

namespace Melnoro.Script.Core
{
	/// <summary>
	/// Takes the value of each variable a context saves.
	/// </summary>
	public interface IContextSaver
	{
		void Save(Type type, string name, bool persistent, object value);
	}
}
