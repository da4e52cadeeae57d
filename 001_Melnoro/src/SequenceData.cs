/*
 * Holds a cinematic sequence's timeline description and converts it to and from XML text with
 * XmlSerializer. SerializeObject serializes this whole object, keeps the text in a private field
 * and returns it. CreateXML writes that stored text to a file, so it must be called after
 * SerializeObject. DeserializeObject rebuilds an object from such a string.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class SequenceData {

    /// <summary>
    /// XmlSerializer writes only public members, so this struct is the saved payload and _data
    /// never appears in the XML.
    /// </summary>
    public seqData data;
    private string _data;

    [System.Serializable]
    public struct seqData {
        public string sequenceLength;
        public int numOfTracks;
        public List<string> trackNames;
        public List<string> eventTime;
        public List<string> eventDuration;
        public List<string> eventName;
        public List<int> eventTrack;

    }

    public static string UTF8ByteArrayToString( Byte[] characters ) {
        UTF8Encoding encoding = new UTF8Encoding();
        String constructedString = encoding.GetString(characters);
		return(constructedString);
    }

    public static Byte[] StringToUTF8ByteArray( string pXmlString) {
        UTF8Encoding encoding = new UTF8Encoding();
        Byte[] byteArray = encoding.GetBytes(pXmlString);
        return byteArray;
    }

    public string SerializeObject() {
        string xmlizedString = null;
        MemoryStream memoryStream = new MemoryStream();
        XmlSerializer xs = new XmlSerializer(typeof(SequenceData));
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);

        xs.Serialize(xmlTextWriter, this);
        memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
        xmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
        memoryStream.Close();
        xmlTextWriter.Close();

        _data = xmlizedString;
        return xmlizedString;
    }

    public static object DeserializeObject(string pXmlizedString) {
        XmlSerializer xs = new XmlSerializer(typeof(SequenceData));
        MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        XmlTextReader xmlTextReader = new XmlTextReader(memoryStream);
        // With no resolver, the reader does not fetch external DTDs or entities named in the
        // input.
        xmlTextReader.XmlResolver = null;
        // The return type is object, so callers must cast the result to SequenceData.
        return xs.Deserialize(xmlTextReader);
    }

    public void CreateXML(string fileName) {
        StreamWriter writer;
        FileInfo t = new FileInfo(fileName);
        // An existing file is deleted and recreated, so its old contents are replaced rather than
        // appended to.
        if(t.Exists==false) {
            writer = t.CreateText();
        } else {
            t.Delete();
            writer = t.CreateText();
        }
        writer.Write(_data);
        writer.Close();
        Debug.Log("SequenceData saved.");
    }
}
