/*
 * Lets XML reading and writing be called as methods on an XmlElement: each extension here hands
 * its element, parameter name and any default straight to the PosXml static method of the same
 * name and returns that result, with no logic of its own.
 */
using System.Xml;
using UnityEngine;

namespace Melnoro.Utilities
{
	/// <summary>
	/// PosXml's readers and writers called on the element itself.
	/// </summary>
	public static class PosXmlExtensions
	{
		public static int ReadInt(this XmlElement elem, string paramName)
		{
			return PosXml.ReadInt(elem, paramName);
		}

		/// <summary>
		/// Same forwarding as the overload above, with the caller's default passed along too.
		/// </summary>
		public static int ReadInt(this XmlElement elem, string paramName, int defaultValue)
		{
			return PosXml.ReadInt(elem, paramName, defaultValue);
		}

		public static bool ReadBool(this XmlElement elem, string paramName, bool defaultValue)
		{
			return PosXml.ReadBool(elem, paramName, defaultValue);
		}

		public static Color ReadColor(this XmlElement elem, string paramName, Color defaultValue)
		{
			return PosXml.ReadColor(elem, paramName, defaultValue);
		}

		public static string ReadParameter(this XmlElement elem, string paramName)
		{
			return PosXml.ReadParameter(elem, paramName);
		}

		public static string ReadParameter(this XmlElement elem, string paramName, string defaultValue)
		{
			return PosXml.ReadParameter(elem, paramName, defaultValue);
		}

		public static Vector2 ReadPoint(this XmlElement elem, string paramName, Vector2 defaultValue)
		{
			return PosXml.ReadPoint(elem, paramName, defaultValue);
		}

		/// <summary>
		/// d goes to PosXml.ReadObject unchanged, as its default argument.
		/// </summary>
		public static object ReadObject(this XmlElement elem, string paramName, object d)
		{
			return PosXml.ReadObject(elem, paramName, d);
		}

		/// <summary>
		/// Returns whatever element PosXml.WriteObject gives back for o under paramName.
		/// </summary>
		public static XmlElement WriteObject(this XmlElement elem, string paramName, object o)
		{
			return PosXml.WriteObject(elem, paramName, o);
		}
	}
}
