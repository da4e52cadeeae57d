using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.Globalization;
using System.Collections.Specialized;
using Melnoro.Gameplay;
using System.IO;

namespace Melnoro.Utilities {

/// <summary>
/// Storage class for serialized tag info in Archivist3 and Melnoro Quest v3
/// There was too much memory being allocated by Strings, so this info has
/// been moved to this class.
/// </summary>
public class PosTagInfo {

    /// <summary>Name of character</summary>
    public string character;

    /// <summary>Emotion of the character</summary>
    public string emotion;

    /// <summary>Tags associated with voice files.</summary>
    public string tags;

    /// <summary>Character pose.</summary>
    public string pose;

}

/// <summary>
/// Base for the XML helpers. Every value lives in a child element named by paramName, and a null
/// paramName means the element itself holds the value.
/// </summary>
public abstract class PosXml {
    protected PosXml () {
    }


    #region Basic IO
    /// <summary>
    /// Returns null when no TextAsset of that name exists under Resources, so callers must check
    /// before using the document.
    /// </summary>
    public static XmlDocument LoadXmlDocument(string assetName) {
        TextAsset text = Resources.Load(assetName, typeof(TextAsset)) as TextAsset;
        if (text != null) {
            MemoryStream stream = new MemoryStream(text.bytes);
            XmlDocument doc = new XmlDocument();
            // With no resolver, external entities and DTDs named in the asset are not fetched
            // while loading.
            doc.XmlResolver = null;
            doc.Load(stream);
            stream.Close();
            return doc;
        }
        return null;
    }

    /* Recursively searches for a parameter element that is the initial parameter paired with the name
	 * Returns the found element, or null if no matching parameter exists
	 */
    public static XmlElement FindParameter(XmlElement elem, string paramName) {
		if (elem == null)
			return null;

		// A null name selects elem itself, which lets list entries, written with a null name, be
		// read back from the entry element.
		if (paramName == null) {			
			//If the paramName is null, then the paramer element is the parent element
			return elem;
		} else {
			// Only direct children are searched and the first match wins, so a duplicate child
			// with the same name is ignored.
			foreach (XmlNode child in elem.ChildNodes) {
				//get the child element, based on the param name
				if (child.NodeType == XmlNodeType.Element) {
					XmlElement e = (XmlElement)child;
					if (e.LocalName.Equals(paramName))
						return e;
				}			
			}
		}
		
		//No element was found
		return null;
	}

	/* Searches for an element with an initial element containing a child element named
	 * by the paramName parameter. If the create parameter is true, and no matching child
	 * element is found, one is created. If the clear parameter is true, the element, either
	 * the pre-existing element, or one newly created will be cleared out before returning.
	 * Method will return a StateParameter object containing the element.
	 */
	public static XmlElement FindParameter(XmlElement elem, string paramName, bool create, bool clear) {
		//if paramName is null, then we want to return the elment
		if (paramName == null) {
			// A null name clears and returns elem itself, which wipes its attributes as well as
			// its children.
			if (clear)	elem.RemoveAll();
			return elem;
		}
		
		XmlElement parameterElement = null;
		
		//The default parameter
		foreach (XmlNode child in elem.ChildNodes)
			if (child.NodeType == XmlNodeType.Element) {
				// parameterElement holds the last element seen, so it is reset by the create
				// branch or by returning null when nothing matches.
				parameterElement = (XmlElement)child;
				if (parameterElement.LocalName.Equals(paramName)) {
					// Writers pass clear=true so a rewrite replaces the old text instead of
					// appending a second text node.
					if (clear)  parameterElement.RemoveAll();
					return parameterElement;
				}
			}
		
		// if there was no element found, the create it
		if (create) {
			// The new element is created without a namespace, while lookups compare LocalName
			// only.
			parameterElement = elem.OwnerDocument.CreateElement(paramName);
			elem.AppendChild(parameterElement);
			return parameterElement;
		}

		//No element was found
		return null;
	}

	/* Returns a string parameter from an element
	 */
	public static string ReadParameter(XmlElement elem, string paramName) {
		return ReadParameter(elem, paramName, null);
	}

	/* Returns a string parameter from an element
	 */
	public static string ReadParameter(XmlElement elem, string paramName, string defaultValue) {
		XmlElement paramElement = FindParameter(elem, paramName);
		
		// if there was no element, just return the default
		if (paramElement == null)
			return defaultValue;

		// An element that exists but is empty returns the default, not an empty string.
		if (paramElement.HasChildNodes)
			//return the parameter string
			return paramElement.InnerText;
		else
			return defaultValue;
	}

    /// <summary>
    /// Returns true when plain text would not round-trip. Any CR, LF or tab, a leading or trailing
    /// space, or a space after whitespace or a control character all count. For example, " a" and
    /// "a  b" need CDATA, but "a b" does not.
    /// </summary>
    public static bool mustCData(string newValue)
    {
        // if a string is non-trivial, and has leading or trailing spaces
        // or any control characters, it must be enclosed in a CDATA
        // element to be read, otherwise, the characters may not be
        // digested appropriately. Unfortunately, this is not clearly documented
        // and there is no equivalent check in xmlserializable.
        if (newValue.Contains("\r") || newValue.Contains("\n") || newValue.Contains("\t"))
            return true;
        // Only the space character is searched, and the check looks at the character before each
        // space.
        int i = newValue.IndexOf(' ');
        int j = newValue.Length;
        while (i != -1)  // index of -1 indicates that char not found
        {
            if (i == 0)
                return true;
            // A space at the last index is trailing whitespace. With "ab ", i is 2 and j is 3.
            if ((i + 1) == j)
                return true;
            // i is at least 1 here, so i-1 is always in range.
            char c = newValue[i-1];
            if (Char.IsWhiteSpace(c) || Char.IsControl(c))
                return true;
            i = newValue.IndexOf(' ', i + 1);
        }
        return false;
    }


    /* Writes a string parameter to an element
	 */
    public static XmlElement WriteParameter(XmlElement e, string newValue) {
        // A null value writes nothing and leaves e unchanged.
        if (newValue != null) {
            if (mustCData(newValue))
                e.AppendChild(e.OwnerDocument.CreateCDataSection(newValue));
            else
                e.AppendChild(e.OwnerDocument.CreateTextNode(newValue));
        }
        return e;
	}

	/* Writes a string parameter to an element
	 */
	public static XmlElement WriteParameter(XmlElement elem, string paramName, string newValue) {
        //get the parameter element, if none exists create it
        XmlElement parameterElement = FindParameter(elem, paramName, (newValue != null), true);
		//If the new value is null, we don't want to create a new node
		if (newValue != null) {
			// write the text
            WriteParameter(parameterElement, newValue);
		} else {
			// A null value removes any existing element, so a later read falls back to its
			// default.
			if (parameterElement != null)
				elem.RemoveChild(parameterElement);
		}

		// This is null when newValue is null, so callers that set attributes on the result must
		// not pass null.
		return parameterElement;
	}
	#endregion


	#region GUID
	/* Reads a GUID from XML
	 */
	public static Guid ReadUuid(XmlElement elem, string paramName) {
		return ReadUuid(elem, paramName, false);
	}

	/* Reads a GUID from XML
	 */
	public static Guid ReadUuid(XmlElement elem, string paramName, bool create) {
		//Get the SubElement with the parameter name
		XmlElement paramElement = FindParameter(elem, paramName);
		//If none found
		if (paramElement == null) {
			// A missing element yields a fresh random Guid only when create is set. Otherwise it
			// yields Guid.Empty.
			if (create)
				return Guid.NewGuid();
			else
				return new Guid();
		}

		// Text that is not a valid Guid format throws FormatException.
		if (paramElement.HasChildNodes)
			//String parameter returned, convert it into a Guid
			return new Guid(paramElement.InnerText);
		else {
			if (create)
				return Guid.NewGuid();
			else
				return new Guid();
		}
	}

	/* Writes a Guid to Xml
	 */
	public static XmlElement WriteUuid(XmlElement elem, string paramName, Guid guid) {
		// assignements variables
		XmlElement paramElement = FindParameter(elem, paramName, true, true);

		// The default "D" format is used, for example 8-4-4-4-12 hex digits with hyphens.
		paramElement.AppendChild(paramElement.OwnerDocument.CreateTextNode(guid.ToString()));

		return paramElement;
	}
	#endregion


	#region Doubles
	/* Reads a double from XML
	 */
	public static double ReadDouble(XmlElement elem, string paramName) {
		return ReadDouble(elem, paramName, 0);
	}
	
	/* Reads a double from XML
	 */
	public static double ReadDouble(XmlElement elem, string paramName, double defaultValue) {
		//Get the SubElement with the parameter name
		XmlElement paramElement = FindParameter(elem, paramName);
		//If none found
		if (paramElement == null) {
			//Return the default value
			return defaultValue;
		}

		// A comma is turned into a dot so values written under a comma-decimal culture still
		// parse. "1,5" gives 1.5, but "1,000.5" becomes "1.000.5" and throws.
		if (paramElement.HasChildNodes)
			//String parameter returned, convert it into a double			
			return double.Parse(paramElement.InnerText.Replace(',', '.'), CultureInfo.InvariantCulture);
		else
			//Return the default value
			return defaultValue;
	}
	#endregion


	#region Floats
	/* Reads a float from XML
	 */
	public static float ReadFloat(XmlElement elem, string paramName) {
		return ReadFloat(elem, paramName, 0);
	}

	/* Reads a float from XML
	 */
	public static float ReadFloat(XmlElement elem, string paramName, float defaultValue) {
		//Get the SubElement with the parameter name
		XmlElement paramElement = FindParameter(elem, paramName);
		//If none found
		if (paramElement == null) {
			//Return the default value
			return defaultValue;
		}

		// This uses the same comma-to-dot rule as ReadDouble, and bad text throws FormatException.
		if (paramElement.HasChildNodes)
			//String parameter returned, convert it into a float
			return float.Parse(paramElement.InnerText.Replace(',', '.'), CultureInfo.InvariantCulture);
		else
			//Return the default value
			return defaultValue;
	}

	/* Writes a float to XmlWStateParameter
	 */
	public static XmlElement WriteFloat(XmlElement elem, string paramName, float v) {
		// assignements variables
		XmlElement paramElement = FindParameter(elem, paramName, true, true);

        // The invariant culture keeps a dot as the decimal separator, so files stay readable on
        // any locale.
        paramElement.AppendChild(paramElement.OwnerDocument.CreateTextNode(v.ToString(CultureInfo.InvariantCulture)));

		return paramElement;
	}
	#endregion


	#region Ints
	/* Reads an integer from XML
	 */
	public static int ReadInt(XmlElement elem, string paramName) {
		return ReadInt(elem, paramName, 0);
	}

	/* Reads an integer from XML
	 */
	public static int ReadInt(XmlElement elem, string paramName, int defaultValue) {
		//Get the SubElement with the parameter name
		XmlElement paramElement = FindParameter(elem, paramName);
		//If none found
		if (paramElement == null) {
			//Return the default value
			return defaultValue;
		}

		// Unlike the float readers, commas are not replaced here. Text that is not a valid or
		// in-range Int32 throws.
		if (paramElement.HasChildNodes)
			//String parameter returned, convert it into an integer
			return Int32.Parse(paramElement.InnerText, CultureInfo.InvariantCulture);
		else
			//Return the default value
			return defaultValue;
	}

	/* Writes a Int32 to Xml
	 */
	public static XmlElement WriteInt(XmlElement elem, string paramName, Int32 v) {
		// assignements variables
		XmlElement paramElement = FindParameter(elem, paramName, true, true);

		paramElement.AppendChild(paramElement.OwnerDocument.CreateTextNode(v.ToString(CultureInfo.InvariantCulture)));
		
		return paramElement;
	}
	#endregion


	#region Bytes
	/* Reads an unsigned byet from XML
	 */
	public static byte ReadByte(XmlElement elem, string paramName) {
		return ReadByte(elem, paramName, 0);
	}
	
	/* Reads an unsigned byte from XML
	 */
	public static byte ReadByte(XmlElement elem, string paramName, byte defaultValue) {
		//Get the SubElement with the parameter name
		XmlElement paramElement = FindParameter(elem, paramName);
		//If none found
		if (paramElement == null) {
			//Return the default value
			return defaultValue;
		}

		// Values outside 0-255 throw OverflowException.
		if (paramElement.HasChildNodes)
			//String parameter returned, convert it into an unsigned byte
			return Byte.Parse(paramElement.InnerText, CultureInfo.InvariantCulture);
		else
			//Return the default value
			return defaultValue;
	}
	
	/* Writes an unsigned byte to Xml
	 */
	public static XmlElement WriteByte(XmlElement elem, string paramName, byte v) {
		// assignements variables
		XmlElement paramElement = FindParameter(elem, paramName, true, true);

		paramElement.AppendChild(paramElement.OwnerDocument.CreateTextNode(v.ToString(CultureInfo.InvariantCulture)));
		
		return paramElement;
	}
	#endregion

	#region Booleans
	/* Reads a boolean from XML
	 */
	public static bool ReadBool(XmlElement elem, string paramName) {
		return ReadBool(elem, paramName, false);
	}

	/* Reads a boolean from XML
	 */
	public static bool ReadBool(XmlElement elem, string paramName, bool defaultValue) {
		//Get the SubElement with the parameter name
		XmlElement paramElement = FindParameter(elem, paramName);
		//If none found
		if (paramElement == null) {
			//Return the default value
			return defaultValue;
		}

		// bool.Parse accepts only "True" or "False" in any letter case, with surrounding
		// whitespace, and throws on anything else.
		if (paramElement.HasChildNodes)
			//String parameter returned, convert it into an boolean			
			return bool.Parse(paramElement.InnerText);
		else
			//Return the default value
			return defaultValue;
	}

	/* Writes a boolean to XmlWStateParameter
	 */
	public static XmlElement WriteBool(XmlElement elem, string paramName, bool v) {
		XmlElement paramElement = FindParameter(elem, paramName, true, true);

        // bool.ToString writes "True" or "False", which ReadBool accepts.
        paramElement.AppendChild(paramElement.OwnerDocument.CreateTextNode(v.ToString()));
		
		return paramElement;
	}
	#endregion


    #region Points
	/* Reads a point from XML
	 */
	public static Vector2 ReadPoint(XmlElement elem, string paramName) {
		//Get the SubElement with the parameter name
		XmlElement paramElement = FindParameter(elem, paramName);
		//If none found
		if (paramElement == null) {
			//Return the default value
			return new Vector2();
		}

		// Each missing axis reads as 0.
		return new Vector2(ReadFloat(paramElement, "x", 0), ReadFloat(paramElement, "y", 0));
	}

	/* Reads a 3D point from XML
	 */
	public static Vector3 Read3DPoint(XmlElement elem, string paramName) {
		//Get the SubElement with the parameter name
		XmlElement paramElement = FindParameter(elem, paramName);
		//If none found
		if (paramElement == null) {
			//Return the default value
			return new Vector3();
		}

		return new Vector3(ReadFloat(paramElement, "x", 0), ReadFloat(paramElement, "y", 0), ReadFloat(paramElement, "z", 0));
	}

	/// <summary>
	/// This overload reads x, y and z from the given element itself, without looking up a child.
	/// </summary>
	public static Vector3 Read3DPoint(XmlElement e) {
		//If none found
		if (e == null) {
			//Return the default value
			return new Vector3();
		}

		return new Vector3(ReadFloat(e, "x", 0), ReadFloat(e, "y", 0), ReadFloat(e, "z", 0));
	}

	/// <summary>
	/// A missing element gives the all-zero quaternion, not identity, so callers that rotate with
	/// it should check for that.
	/// </summary>
	public static Quaternion ReadQuaternion(XmlElement elem, string paramName) {
		//Get the SubElement with the parameter name
		XmlElement paramElement = FindParameter(elem, paramName);
		//If none found
		if (paramElement == null) {
			//Return the default value
			return new Quaternion();
		}

		return new Quaternion(ReadFloat(paramElement, "x", 0), ReadFloat(paramElement, "y", 0), ReadFloat(paramElement, "z", 0), ReadFloat(paramElement, "w", 0));
	}

	/// <summary>
	/// This overload reads directly from e. Any missing component reads as 0, including w.
	/// </summary>
	public static Quaternion ReadQuaternion(XmlElement e) {
		//If none found
		if (e == null) {
			//Return the default value
			return new Quaternion();
		}

		return new Quaternion(ReadFloat(e, "x", 0), ReadFloat(e, "y", 0), ReadFloat(e, "z", 0), ReadFloat(e, "w", 0));
	}

	/* Writes an Vector to XmlWStateParameter
	 */
	public static XmlElement WritePoint(XmlElement elem, string paramName, Vector2 v) {
		// Clearing first drops any old components before x and y are written.
		XmlElement paramElement = FindParameter(elem, paramName, true, true);

        WriteFloat(paramElement, "x", v.x);
		WriteFloat(paramElement, "y", v.y);
		
		return paramElement;
	}
	
	public static XmlElement Write3DPoint(XmlElement elem, string paramName, Vector3 v) {
		XmlElement paramElement = FindParameter(elem, paramName, true, true);

        WriteFloat(paramElement, "x", v.x);
		WriteFloat(paramElement, "y", v.y);
		WriteFloat(paramElement, "z", v.z);
		
		return paramElement;
	}

	public static XmlElement WriteQuaternion(XmlElement elem, string paramName, Quaternion q) {
		XmlElement paramElement = FindParameter(elem, paramName, true, true);

        WriteFloat(paramElement, "x", q.x);
		WriteFloat(paramElement, "y", q.y);
		WriteFloat(paramElement, "z", q.z);
		WriteFloat(paramElement, "w", q.w);
		
		return paramElement;
	}

	/// <summary>
	/// The "type" attribute picks the decoder. For IList and IDictionary, d is the collection to
	/// fill (a new untyped one when d is null), and it is returned after being filled.
	/// </summary>
	public static object ReadObject(XmlElement elem, string paramName, object d) {
		XmlElement e = FindParameter(elem, paramName);
		if (e == null)
			return d;

		string t = e.GetAttribute("type");
		// The "null" tag returns null even when a default is given.
		if (t == "null")
			return null;
		else if (t == "IList") {
			// A list inside a list or an object-valued dictionary has no container to fill.
			d = d ?? new List<object>();
			ReadList(e, (IList)d);
			return d;
        } else if (t == "IDictionary") {
            d = d ?? new Dictionary<object, object>();
            ReadDictionary(e, (IDictionary)d);
            return d;
        }

        // The scalar branches below re-read through elem and paramName. A null paramName resolves
        // to elem, which is the entry itself.
        Type type = PosTypes.Resolve(t);

        // The element exists, so no text means an empty string.
        if (type == typeof(String))
            return ReadParameter(elem, paramName, string.Empty);
        else if (type == typeof(int))
            return ReadInt(elem, paramName);
        else if (type == typeof(byte))
            return ReadByte(elem, paramName);
        else if (type == typeof(float))
            return ReadFloat(elem, paramName);
        else if (type == typeof(bool))
			return ReadBool(elem, paramName);
		else if (type == typeof(InventoryItem)) {
			// InventoryItem is rebuilt from attributes only. Its child content is not read.
			return new InventoryItem(e.GetAttribute("name"), e.GetAttribute("status"), e.GetAttribute("index"), e.GetAttribute("selectedIndex"));
        } else if (type == typeof(Vector3))
            return Read3DPoint(elem, paramName);
        else if (type == typeof(Quaternion))
            return ReadQuaternion(elem, paramName);
        else if (typeof(IXmlSerializable).IsAssignableFrom(type)) {
            // The type needs a public parameterless constructor, or Activator throws.
            IXmlSerializable o = (IXmlSerializable)Activator.CreateInstance(type);
            o.Deserialize(e);
            return o;
        } else {
            // Type names that resolve to nothing handled here fail loudly instead of being
            // skipped.
            throw new NotSupportedException("Cannot deserialize " + type.FullName);
        }
	}

    /// <summary>
    /// Rebuilds d from its entry children. For a generic dictionary, the value type picks a fresh
    /// empty container of the right type for ReadObject to fill; without one ReadObject fills an
    /// untyped list or dictionary.
    /// </summary>
    protected static void ReadDictionary(XmlElement e, IDictionary d) {
        Type t = d.GetType();
        bool d_s_i = false;
        bool d_s_b = false;
        bool d_s_o = false;
        bool l_i = false;
        bool l_s = false;
        bool l_b = false;
        bool l_i2 = false;
        bool l_li = false;

        if (t.IsGenericType) {
            // Index 1 is the value type, and the key type is not inspected.
            Type parm = t.GetGenericArguments()[1];
            if (parm == typeof(IDictionary<string, int>))
                d_s_i = true;
            if (parm == typeof(IDictionary<string, bool>))
                d_s_b = true;
            if (parm == typeof(IDictionary<string, object>))
                d_s_o = true;
            if (parm == typeof(IList<InventoryItem>))
                l_i = true;
            if (parm == typeof(IList<SaveGame.CharacterData>))
                l_li = true;
            if (parm == typeof(IList<string>))
                l_s = true;
            if (parm == typeof(IList<bool>))
                l_b = true;
            if (parm == typeof(IList<int>))
                l_i2 = true;
        }

        // Existing contents are discarded before reading.
        d.Clear();
        for (XmlNode n = e.FirstChild; n != null; n = n.NextSibling) {
            if (n is XmlElement) {
                XmlElement e2 = (XmlElement)n;
                object key = null;
                object value = null;
                if (d_s_i)
                    value = new Dictionary<string, int>();
                if (d_s_b)
                    value = new Dictionary<string, bool>();
                if (d_s_o)
                    value = new Dictionary<string, object>();
                if (l_i)
                    value = new List<InventoryItem>();
                if (l_li)
                    value = new List<SaveGame.CharacterData>();
                if (l_s)
                    value = new List<string>();
                if (l_b)
                    value = new List<bool>();
                if (l_i2)
                    value = new List<int>();

                // The key is read with no default. An entry with no key element passes a null key
                // to Add, which throws.
                key = ReadObject(e2, "key", key);
                value = ReadObject(e2, "value", value);

                // Add throws if two entries carry the same key.
                d.Add(key, value);
            }
        }
    }

    protected static void WriteDictionary(XmlElement e, IDictionary d) {
        // Keys are written in the dictionary's enumeration order. Each key becomes an "entry" with
        // "key" and "value" children.
        foreach (object o in d.Keys) {
            XmlElement e2 = e.OwnerDocument.CreateElement("entry");
            WriteObject(e2, "key", o);
            WriteObject(e2, "value", d[o]);
            e.AppendChild(e2);
        }
    }

    protected static void ReadList(XmlElement e, IList l) {
        XmlNode n = e.FirstChild;
        l.Clear();
        for (; n != null; n = n.NextSibling) {
            if (n is XmlElement) {
                // A null name reads the type from the entry element itself.
                object o = ReadObject(n as XmlElement, null, null);
                // Entries tagged "null" are dropped, so a list holding nulls comes back shorter.
                if (o != null)
                    l.Add(o);
            }
        }
    }

    protected static void WriteList(XmlElement e, IList l) {
        foreach (object o in l) {
            XmlElement e2 = e.OwnerDocument.CreateElement("entry");
            // The value is written onto the entry itself, which matches how ReadList reads with a
            // null name.
            WriteObject(e2, null, o);
            e.AppendChild(e2);
        }
    }

	/// <summary>
	/// Writes o with a "type" tag that ReadObject can use. The tag is the full type name, or one of
	/// the markers "null", "IList" and "IDictionary". Anything unsupported throws
	/// NotSupportedException.
	/// </summary>
	public static XmlElement WriteObject(XmlElement elem, string paramName, object o) {
		XmlElement e = null;
        if (o == null) {
            // The element is cleared, so any old content or attributes go before "null" is set.
            e = FindParameter(elem, paramName, true, true);
            e.SetAttribute("type", "null");
        } else if (o is string) {
            // This branch sets the type attribute after writing the text, so the order does not
            // matter here.
            e = WriteParameter(elem, paramName, (string)o);
            e.SetAttribute("type", o.GetType().FullName);
        } else if (o is int) {
            e = WriteInt(elem, paramName, (int)o);
            e.SetAttribute("type", o.GetType().FullName);
        } else if (o is byte) {
            e = WriteByte(elem, paramName, (byte)o);
            e.SetAttribute("type", o.GetType().FullName);
        } else if (o is float) {
            e = WriteFloat(elem, paramName, (float)o);
            e.SetAttribute("type", o.GetType().FullName);
        } else if (o is bool) {
            e = WriteBool(elem, paramName, (bool)o);
            e.SetAttribute("type", o.GetType().FullName);
        } else if (o is InventoryItem) {
            InventoryItem item = (InventoryItem)o;
            // The attributes are written with ToString on the current culture. ReadObject passes
            // them back as strings.
            e = FindParameter(elem, paramName, true, true);
            e.SetAttribute("type", o.GetType().FullName);
            e.SetAttribute("name", item.Name);
            e.SetAttribute("status", item.Status.ToString());
            e.SetAttribute("index", item.Index.ToString());
            e.SetAttribute("selectedIndex", item.SelectedIndex.ToString());
        } else if (o is Vector3) {
            e = Write3DPoint(elem, paramName, (Vector3)o);
            e.SetAttribute("type", o.GetType().FullName);
        } else if (o is Quaternion) {
            e = WriteQuaternion(elem, paramName, (Quaternion)o);
            e.SetAttribute("type", o.GetType().FullName);
        } else if (o is IDictionary) {
            // Dictionaries are checked before lists, so a type that is both is written as a
            // dictionary.
            e = FindParameter(elem, paramName, true, true);
            e.SetAttribute("type", "IDictionary");
            WriteDictionary(e, (IDictionary)o);
        } else if (o is IList) {
            e = FindParameter(elem, paramName, true, true);
            e.SetAttribute("type", "IList");
            WriteList(e, (IList)o);
        } else if (o is IXmlSerializable) {
            IXmlSerializable x = (IXmlSerializable)o;
            e = FindParameter(elem, paramName, true, true);
            e.SetAttribute("type", o.GetType().FullName);
            x.Serialize(e);
        } else {
            throw new NotSupportedException("Cannot serialize " + o.GetType().FullName);
        }

        return e;
    }

    /* Reads a point from XML, given a default value.
     */
    public static Vector2 ReadPoint(XmlElement elem, string paramName, Vector2 defaultValue) {
        //Get the SubElement with the parameter name
        XmlElement paramElement = FindParameter(elem, paramName);
        //If none found
        if (paramElement == null) {
            //Return the default value
            return defaultValue;
        }

        // Each missing component falls back to the matching default component, not to 0.
        return new Vector2(ReadFloat(paramElement, "x", defaultValue.x), ReadFloat(paramElement, "y", defaultValue.y));
    }
    #endregion

    #region Sizes
    /* Reads a size from XML, given a default value.
     */
    public static Vector2 ReadSize(XmlElement elem, string paramName, Vector2 defaultValue) {
        //Get the SubElement with the parameter name
        XmlElement paramElement = FindParameter(elem, paramName);
        //If none found
        if (paramElement == null) {
            //Return the default value
            return defaultValue;
        }

        // A size is stored as width and height and mapped to x and y.
        return new Vector2(ReadFloat(paramElement, "width", defaultValue.x), ReadFloat(paramElement, "height", defaultValue.y));
    }

    /* Reads a size from XML, given a null default value.
     */
    public static Vector2 ReadSize(XmlElement elem, string paramName) {
        // This uses a (0,0) default size.
        return ReadSize(elem, paramName, new Vector2(0, 0));
    }
    #endregion

    #region Rectangles
    /* Reads a rect from XML
         */
    public static Rect ReadRect(XmlElement elem, string paramName) {
        //Get the SubElement with the parameter name
        XmlElement paramElement = FindParameter(elem, paramName);
        //If none found
        if (paramElement == null) {
            //Return the default value
            return new Rect();
        }

        // Every missing field reads as 0.
        return new Rect(ReadFloat(paramElement, "x", 0), ReadFloat(paramElement, "y", 0), ReadFloat(paramElement, "width", 0), ReadFloat(paramElement, "height", 0));
    }

    /* Reads a rect from XML
	 */
    public static Rect ReadRect(XmlElement elem, string paramName, Rect defaultValue) {
        //Get the SubElement with the parameter name
        XmlElement paramElement = FindParameter(elem, paramName);
        //If none found
        if (paramElement == null) {
            //Return the default value
            return defaultValue;
        }

        // Missing fields fall back one by one to the default rect.
        return new Rect(ReadFloat(paramElement, "x", defaultValue.x), ReadFloat(paramElement, "y", defaultValue.y),
            ReadFloat(paramElement, "width", defaultValue.width), ReadFloat(paramElement, "height", defaultValue.height));
    }

    /* Reads a color from XML
	 */
    public static Color ReadColor(XmlElement elem, string paramName, Color defaultValue) {
        //Get the SubElement with the parameter name
        XmlElement paramElement = FindParameter(elem, paramName);
        //If none found
        if (paramElement == null) {
            //Return the default value
            return defaultValue;
        }

        // Components are floats, with each missing channel taken from the default.
        return new Color(ReadFloat(paramElement, "r", defaultValue.r), ReadFloat(paramElement, "g", defaultValue.g),
            ReadFloat(paramElement, "b", defaultValue.b), ReadFloat(paramElement, "a", defaultValue.a));
    }

    /// <summary>
    /// Changes only the fields that are present. An empty background element clears the texture,
    /// while a missing one keeps it. The texture is loaded from Resources at path + name, and a
    /// failed load also leaves null.
    /// </summary>
    public static void ReadStyle(GUIStyleState state, XmlElement elem, string path) {
        if (elem == null)
            return;

        // read background
        string s = ReadParameter(elem, "background");
        // ReadParameter returns null for both a missing and an empty element, so the Length check
        // below only matters when the text itself is empty.
        if (s != null) {
            if (s.Length == 0)
                state.background = null;
            else
                state.background = Resources.Load(path + s) as Texture2D;
        }

        // textColor keeps its current value when it is not given.
        state.textColor = ReadColor(elem, "textColor", state.textColor);

    }

    /* Reads a GUIStyle from XML
	 */
    public static GUIStyle ReadStyle(XmlElement elem, string paramName, string path, GUIStyle baseStyle) {
        //Get the SubElement with the parameter name
        XmlElement paramElement = FindParameter(elem, paramName);
        //If none found
        if (paramElement == null) {
            //Return the default value
            return baseStyle;
        }

        // make a copy of the base style
        GUIStyle result = new GUIStyle(baseStyle);

        // now override settings with the new style
        ReadStyle(result.normal, FindParameter(paramElement, "normal"), path);
        // States that are not given are skipped by the null check in ReadStyle.
        ReadStyle(result.hover, FindParameter(paramElement, "hover"), path);
        ReadStyle(result.active, FindParameter(paramElement, "active"), path);
        ReadStyle(result.focused, FindParameter(paramElement, "focused"), path);

        // Without the element, baseStyle itself is returned, not a copy, so changes to the result
        // would touch the base.
        return result;
    }

    /// <summary>
    /// Parsing is case-sensitive and throws ArgumentException on an unknown name. A missing or
    /// empty element gives the default.
    /// </summary>
    public static T ReadEnum<T>(XmlElement elem, string paramName, T defaultValue) {
        string s = ReadParameter(elem, paramName);
        if (s == null)
            return defaultValue;

        return (T) Enum.Parse(typeof(T), s);
    }

    /* Writes an enum to XmlWStateParameter
	 */
    public static XmlElement WriteEnum<T>(XmlElement elem, string paramName, T v) {
        XmlElement paramElement = FindParameter(elem, paramName, true, true);

        // Enum ToString writes the member name, which ReadEnum parses back.
        paramElement.AppendChild(paramElement.OwnerDocument.CreateTextNode(v.ToString()));

        return paramElement;
    }


    /// <summary>
    /// StringDictionary lowercases its keys, so lookups ignore case and keys that differ only in
    /// case overwrite each other.
    /// </summary>
    public static StringDictionary ReadTranslationDictionary(XmlElement elem) {
        StringDictionary result = new StringDictionary();

        // enumerate all child nodes looking for strings data
        foreach (XmlNode node in elem.ChildNodes) {
            if (node is XmlElement) {
                XmlElement stringElement = (XmlElement) node;

                // read the strings key
                string key = ReadParameter(stringElement, "Key");

                // read the strings value
                string value = ReadParameter(stringElement, "Value", string.Empty);

                // The indexer replaces earlier values, so the last duplicate key wins. A missing
                // or empty Value is stored as an empty string.
                if (key != null)
                    result[key] = value;
                else
                    Debug.LogError("Null key found. Value is: " + value);
            }
        }

        return result;
    }

    // this is an experimental speed optimization, to use a dictionary of string instead of
    // the String dictionary class in the framework.
    public static Dictionary<string, string> ReadLineDictionary(XmlElement elem) {
        Dictionary<string, string> result = new Dictionary<string, string>();

        // enumerate all child nodes looking for strings data
        foreach (XmlNode node in elem.ChildNodes) {
            if (node is XmlElement) {
                XmlElement stringElement = (XmlElement)node;

                // read the strings key
                string key = ReadParameter(stringElement, "Key");

                // read the strings value
                string value = ReadParameter(stringElement, "Value", string.Empty);

                if (key != null)
                {
                    // Both branches store the value, so the last duplicate wins.
                    if (!result.ContainsKey(key))
                    {
                        result.Add(key, value);
                    }
                    else
                    {
                        result[key] = value;
                    }
                }
                else
                    Debug.LogError("Null key found. Value is: " + value);
            }
        }

        return result;
    }

    /* Archivist: this only exists because the conversation field can be a combination of the
        ConvName and the NodeLabel for AN mode... 
        There's probably a better way to do this, using <s> as a marker, and then using strings 
        elsewhere, but until we have more than 2 or 3 instances, it won't be worth finding the best solution
    */
    public static Dictionary<string, string> ReadConvNameDictionary(XmlElement elem) {
        Dictionary<string, string> result = new Dictionary<string, string>();

        // enumerate all child nodes looking for strings data
        foreach (XmlNode node in elem.ChildNodes) {
            if (node is XmlElement) {
                XmlElement convNameElement = (XmlElement)node;

                // read the convs key
                string key = ReadParameter(convNameElement, "Key");

                // read the convs value
                string value = ReadParameter(convNameElement, "ConversationName", string.Empty);

                if (key != null)
                {
                    if (!result.ContainsKey(key))
                    {
                        result.Add(key, value);
                    }
                    else
                    {
                        result[key] = value;
                    }
                }
                else
                    Debug.LogError("Null key found. Value is: " + value);
            }
        }

        return result;
    }

    /* Archivist only, and in use only by Melnoro Quest v3 */
    public static Dictionary<string, PosTagInfo> ReadTagDictionary(XmlElement elem) {
        Dictionary<string, PosTagInfo> result = new Dictionary<string, PosTagInfo>();

        // enumerate all child nodes looking for tags data
        foreach (XmlNode node in elem.ChildNodes) {
            if (node is XmlElement) {
                XmlElement tagElement = (XmlElement) node;

                // read the LineID
                string id = ReadParameter(tagElement, "LineID", string.Empty);

                // read the Character
                string character = ReadParameter(tagElement, "Character", string.Empty);

                // read the Emotion
                string emotion = ReadParameter(tagElement, "Emotion", string.Empty);

                // read the Tags
                string tags = ReadParameter(tagElement, "Tags", string.Empty);

                // read the Pose
                string pose = ReadParameter(tagElement, "Pose", string.Empty);

				// Don't store empty tag definitions
				if (id!= string.Empty) {
					// Handle multiple entires by joining all the relevant fields together.
					if (result.ContainsKey(id)) {
						// PosTagInfo is a reference type, so the changes below update the stored
						// entry in place.
						PosTagInfo tagInfo = result[id];
						// Update Character:
						if( character!=string.Empty && !tagInfo.character.Equals(character)) {		
							Debug.LogError("Duplicate LineID: "+id+" Old Character: "+tagInfo.character+" New Character: "+character);	
							tagInfo.character = character;
						}
						// Update Emotion:
						if( emotion!=string.Empty && emotion!="Neutral" && !tagInfo.emotion.Equals(emotion)) {
							// Moving from "Neutral" to a real emotion is an expected upgrade and
							// is not logged.
							if (tagInfo.emotion!="Neutral")
							{
								Debug.LogError("Duplicate LineID: "+id+" Old Emotion: "+tagInfo.emotion+" New Emotion: "+emotion);
							}	
							tagInfo.emotion = emotion;
						}
						// Update Tags:
						if( tags!=string.Empty && !tagInfo.tags.Equals(tags)) {
							// Filling in tags where none were set is not treated as a conflict.
							if (tagInfo.tags!=string.Empty)
							{
								Debug.LogError("Duplicate LineID: "+id+" Old Tags: "+tagInfo.tags+" New Tags: "+tags);
							}
							tagInfo.tags = tags;
						}
						// Update Pose:
						if( pose!=string.Empty && !tagInfo.pose.Equals(pose)) {
							Debug.LogError("Duplicate LineID: "+id+" Old Pose: "+tagInfo.pose+" New Pose: "+pose);
							tagInfo.pose = pose;
						}
						
									
					} else  {
						// create a new tag info
						PosTagInfo tagInfo = new PosTagInfo();
						
						// character associated with this tag
						tagInfo.character = character;
                    
						// emotion associated with this tag
						tagInfo.emotion = emotion;
						
						// tags associated with voice fiels
						tagInfo.tags = tags;
						
						// pose associated with this tag
						tagInfo.pose = pose;

						// store this tag
						result.Add(id, tagInfo);
					}
				}
            }
        }

        return result;
    }    
    #endregion
}
}
