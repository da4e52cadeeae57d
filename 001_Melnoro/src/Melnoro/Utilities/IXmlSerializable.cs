using System.Xml;

namespace Melnoro.Utilities
{
	/// <summary>
	/// An object that PosXml writes and reads with its own elements. Implementers need a public
	/// parameterless constructor, since reading creates them by type name.
	/// </summary>
	public interface IXmlSerializable
	{
		void Serialize(XmlElement e);

		void Deserialize(XmlElement e);
	}
}
