using System.Xml;
using Melnoro.Utilities;
using UnityEngine;

namespace Melnoro.SaveGame
{
	/// <summary>
	/// A character's saved place in the world, kept per teleport slot. A new one stands at the
	/// origin with no rotation.
	/// </summary>
	public class CharacterData : IXmlSerializable
	{
		public Vector3 Position { get; set; }

		public Quaternion Rotation { get; set; }

		public CharacterData() : this(Vector3.zero, Quaternion.identity)
		{
		}

		public CharacterData(Vector3 position, Quaternion rotation)
		{
			Position = position;
			Rotation = rotation;
		}

		public void Serialize(XmlElement e)
		{
			PosXml.Write3DPoint(e, "position", Position);
			PosXml.WriteQuaternion(e, "rotation", Rotation);
		}

		public void Deserialize(XmlElement e)
		{
			Position = PosXml.Read3DPoint(e, "position");
			Rotation = PosXml.ReadQuaternion(e, "rotation");
		}
	}
}
