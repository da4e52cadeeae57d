/*
 * Reads and writes dialogue data as XML: a Conversation holds a name, an identifier and an ordered
 * list of ConversationLine entries, and each loads from or saves to the XmlElement it is given.
 * Load builds one ConversationLine per child element named line, and Save appends one line element
 * per entry in list order, so a saved element reads back through Load. Missing identifiers get
 * fresh GUIDs on both paths, and a line's emotion is normalised on load to an
 * EmotionEvent.emotionEnum name.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;
using Melnoro.Utilities;

namespace Melnoro.Gameplay
{
    public class Conversation
    {
        public Conversation()
        {
            // The list starts empty so AddLine and Load can append at once; the setter is
            // protected, so outside code edits the list rather than replacing it.
            Lines = new List<ConversationLine>();
            Uuid = Guid.NewGuid();
        }

        public string Name { get; set; }

        public Guid Uuid { get; set; }

        public IList<ConversationLine> Lines { get; protected set; }

        public void Load(XmlElement e)
        {
            // GetAttribute gives an empty string when the attribute is absent, so such a
            // conversation gets a new identifier here; a malformed value makes the Guid
            // constructor throw.
            string gstr = e.GetAttribute("uuid");
            if (gstr == null || gstr == String.Empty)
                gstr = Guid.NewGuid().ToString();
            Uuid = new Guid(gstr);

            Name = PosXml.ReadParameter(e, "name");

            // Lines are appended to what the list already holds, so loading twice into one object
            // keeps the earlier lines; text, comments and elements with other names are skipped.
            foreach (XmlNode node in e.ChildNodes)
            {
                var child = node as XmlElement;

                if (child == null || child.LocalName != "line")
                    continue;

                Lines.Add(new ConversationLine(child));
            }
        }

        public ConversationLine AddLine()
        {
            var line = new ConversationLine();
            Lines.Add(line);
            return line;
        }

        public void Save(XmlElement e)
        {
            // An empty identifier is replaced on the object itself before writing, not just in the
            // XML.
            if (Uuid == Guid.Empty)
                Uuid = Guid.NewGuid();

            e.SetAttribute("uuid", Uuid.ToString());

            PosXml.WriteParameter(e, "name", Name);

            foreach (ConversationLine l in Lines)
            {
                // Each child is created from the owner document and named line to match the filter
                // in Load.
                var child = e.OwnerDocument.CreateElement("line");
                l.Save(child);
                e.AppendChild(child);
            }
        }
    }

    public class ConversationLine
    {
        public Guid Uuid;
        public string LineID;
        public string Character;
        public string Emotion;
        public float LipsyncWeight;
        public string Text;
        public string Tags;
        public string Pose;
        public string Comment;
        public string StageDirection;

        public ConversationLine()
        {
            Uuid = Guid.NewGuid();
            LineID = String.Empty;
            Character = String.Empty;
            Emotion = "Neutral";
            LipsyncWeight = 1;
            Text = String.Empty;
            Tags = String.Empty;
            Pose = "None";
            Comment = String.Empty;
            StageDirection = String.Empty;
        }

        public ConversationLine(XmlElement e)
        {
            // Load assigns every field, so none of the parameterless constructor's defaults are
            // needed here.
            Load(e);
        }

        public void Load(XmlElement e)
        {
            string gstr = e.GetAttribute("uuid");
            if (gstr == null || gstr == String.Empty)
                gstr = Guid.NewGuid().ToString();
            Uuid = new Guid(gstr);

            LineID = PosXml.ReadParameter(e, "lineID", String.Empty);
            Character = PosXml.ReadParameter(e, "character", String.Empty);
            Emotion = PosXml.ReadParameter(e, "emotion", String.Empty);
            LipsyncWeight = PosXml.ReadFloat(e, "lipsyncweight", 1);
            Text = PosXml.ReadParameter(e, "text", String.Empty);
            Tags = PosXml.ReadParameter(e, "tags", String.Empty);
            Pose = PosXml.ReadParameter(e, "pose", "None");
            Comment = PosXml.ReadParameter(e, "comment", String.Empty);
            StageDirection = PosXml.ReadParameter(e, "stageDirection", String.Empty);

            // An emotion that Enum.Parse accepts is kept as written; the parse is case-sensitive,
            // so otherwise each enum name is tried as a case-insensitive substring. For example,
            // "neutral" fails the parse, contains "neutral", and becomes "Neutral"; with several
            // matches the last name in enum order wins, and with none the emotion falls back to
            // Neutral.
            if (Emotion == null || Emotion == String.Empty)
                Emotion = Enum.GetName(typeof(EmotionEvent.emotionEnum), EmotionEvent.emotionEnum.Neutral);
            else
            {
                try
                {
                    Enum.Parse(typeof(EmotionEvent.emotionEnum), Emotion);
                }
                catch
                {
                    bool found = false;
                    foreach(string name in Enum.GetNames(typeof(EmotionEvent.emotionEnum)))
                        if (Emotion.ToLower().Contains(name.ToLower()))
                        {
                            Emotion = name;
                            found = true;
                        }
                    if (!found)
                        Emotion = Enum.GetName(typeof(EmotionEvent.emotionEnum), EmotionEvent.emotionEnum.Neutral);
                }
            }
        }

        public void Save(XmlElement e)
        {
            // LineID, Character and Emotion are trimmed in place, so saving also changes the
            // object; the other strings are written untrimmed and skipped only when null or empty.
            e.SetAttribute("uuid", Uuid.ToString());
            
            if (LineID != null)
            {
                LineID = LineID.Trim();
                if (LineID.Length > 0)
                    PosXml.WriteParameter(e, "lineID", LineID); 
            }
            
            if (Character != null)
            {
                Character = Character.Trim();
                if (Character.Length > 0)
                    PosXml.WriteParameter(e, "character", Character); 
            }
            
            if (Emotion != null)
            {
                Emotion = Emotion.Trim();
                if (Emotion.Length > 0)
                    PosXml.WriteParameter(e, "emotion", Emotion); 
            }

            // The weight is written every time, even at its default of 1.
            PosXml.WriteFloat(e, "lipsyncweight", LipsyncWeight);
            
            if (Text != null && Text.Length > 0)
                PosXml.WriteParameter(e, "text", Text);
            
            if (Tags != null && Tags.Length > 0)
                PosXml.WriteParameter(e, "tags", Tags);
            
            if (Pose != null && Pose.Length > 0)
                PosXml.WriteParameter(e, "pose", Pose);
            
            if (Comment != null && Comment.Length > 0)
                PosXml.WriteParameter(e, "comment", Comment);
            
            if (StageDirection != null && StageDirection.Length > 0)
                PosXml.WriteParameter(e, "stageDirection", StageDirection);
        }
    }
}
