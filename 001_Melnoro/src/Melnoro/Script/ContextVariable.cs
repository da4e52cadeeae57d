using System;
using Melnoro.Gameplay;

namespace Melnoro.Script
{
	/// <summary>
	/// A named, typed variable of a script context. Persistent variables are kept in save games
	/// and when a scene is left.
	/// </summary>
	public class ContextVariable
	{
		public string Name { get; private set; }

		public Type Type { get; private set; }

		public bool Persistent { get; private set; }

		public object Value { get; private set; }

		private object defaultValue;

		public ContextVariable(string name, Type type, object defaultValue, bool persistent)
		{
			Name = name;
			Type = type;
			Persistent = persistent;
			this.defaultValue = defaultValue;
			Reset();
		}

		/// <summary>
		/// Back to the declared default. An inventory item is reset in place, so every holder of
		/// the live item sees it.
		/// </summary>
		public void Reset()
		{
			ICloneable cloneable = defaultValue as ICloneable;
			Assign(cloneable != null ? cloneable.Clone() : defaultValue, false);
		}

		/// <summary>
		/// Sets the value. With convert, a value of another type (say a loaded int for a float) is
		/// converted; without, it must already be of the variable's type. An inventory item is
		/// restored in place.
		/// </summary>
		public void Assign(object value, bool convert)
		{
			if (value != null && !Type.IsInstanceOfType(value))
			{
				if (!convert)
				{
					throw new InvalidCastException(Name + " is a " + Type.Name + ", not a " + value.GetType().Name);
				}
				value = Convert.ChangeType(value, Type, System.Globalization.CultureInfo.InvariantCulture);
			}
			if (Type == typeof(InventoryItem) && Value != null)
			{
				InventoryItem item = (InventoryItem)Value;
				InventoryItem.Restore(ref item, (InventoryItem)value);
				Value = item;
			}
			else
			{
				Value = value;
			}
		}
	}
}
