using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Melnoro;

namespace Melnoro.Gameplay
{
    /// <summary>
    /// A collection of Conversations
    /// </summary>
    public class Conversations : IEnumerable<Conversation>
    {
        protected List<Conversation> conv = new List<Conversation>();

        public Conversations()
        { }

        /// <summary>
        /// Create a collection of conversations from an XML document
        /// </summary>
        /// <param name="asset"></param>
        public Conversations(UnityEngine.TextAsset asset)
        {
            // convert the byte stream to an xml document
            var xml = new System.Xml.XmlDocument();
            // With no resolver, external DTDs and entities referenced by the asset are not fetched
            // while parsing.
            xml.XmlResolver = null;
            xml.Load(new System.IO.MemoryStream(asset.bytes));
            Load(xml.DocumentElement);
        }

        #region enumeration support
        public IEnumerator<Conversation> GetEnumerator()
        {
            return conv.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return conv.GetEnumerator();
        }
        #endregion

        #region file io
        /// <summary>
        /// Load a collection of conversations from an XML file
        /// </summary>
        /// <param name="path"></param>
        public void Load(string path)
        {
            System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open);
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.Load(fs);
            fs.Close();

            Load(xml.DocumentElement);
        }


        /// <summary>
        /// save the conversation tree to an XML document
        /// </summary>
        public XmlDocument Save()
        {
            XmlDocument xml = new XmlDocument();

            xml.AppendChild(xml.CreateProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\""));
            xml.AppendChild(xml.CreateElement("conversations"));

            Save(xml.DocumentElement);

            return xml;
        }

        /// <summary>
        /// save the conversation tree to an XML file
        /// </summary>
        /// <param name="path"></param>
        public void Save(string path)
        {
            System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Create);
            XmlDocument xml = Save();
            xml.Save(fs);
            fs.Close();
        }
        #endregion

        #region xml io
        /// <summary>
        /// Each child element becomes a Conversation whatever its tag name, and other node types
        /// are skipped. Loaded conversations are appended to any already held, then the list is
        /// re-sorted by name.
        /// </summary>
        public void Load(XmlElement e)
        {
            foreach (XmlNode node in e.ChildNodes)
            {
                if (node is XmlElement)
                {
                    var c = new Conversation();
                    c.Load((XmlElement)node);
                    conv.Add(c);
                }
            }

            SortByName();
        }

        public void Save(XmlElement e)
        {
            // sort conversations by id to reduce file diffs
            var templist = new List<Conversation>(conv);
            // Sorting a copy leaves the in-memory name order untouched while the file gets a
            // stable order by Uuid text, so renaming a conversation does not move it in the saved
            // XML.
            templist.Sort((x, y) => x.Uuid.ToString().CompareTo(y.Uuid.ToString()));

            foreach (var c in templist)
            {
                var node = e.OwnerDocument.CreateElement("conversation");
                c.Save(node);
                e.AppendChild(node);
            }
        }
        #endregion

        /// <summary>
        /// Find a conversation by name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Conversation Find(string name)
        {
            // Exact, case-sensitive match, returning the first in list order; null when no
            // conversation has this name.
            foreach (var c in conv)
                if (c.Name == name)
                    return c;
            return null;
        }


        /// <summary>
        /// generate a unique name based on the 'template' parameter.
        /// 
        /// If none is given, use the name "New Conversation"
        /// </summary>
        /// <param name="template"></param>
        /// <returns></returns>
        public string GenerateNewName(string template = null)
        {
            // Example: with "Talk" and "Talk 1" present, "Talk" becomes "Talk 1", the rescan finds
            // that taken too, and the result is "Talk 2". Each rename restarts the scan because an
            // earlier entry may match the new name.
            if (template == null)
                template = "New Conversation";

            string name = template;
            int i = 0;

            while (true)
            {
                bool found = false;
                foreach (var c in conv)
                    if (c.Name == name)
                    {
                        name = string.Format("{0} {1}", template, ++i);
                        found = true;
                        break;
                    }

                if (!found)
                    break;
            }

            return name;
        }

        /// <summary>
        /// Add a new conversation with the given name
        /// </summary>
        /// <param name="name"></param>
        /// <returns>the new conversation object</returns>
        public Conversation Add(string name = null)
        {
            // A taken name gets a numeric suffix, and null yields "New Conversation" or its next
            // free variant.
            name = GenerateNewName(name);
            var c = new Conversation();
            c.Name = name;
            conv.Add(c);
            SortByName();
            return c;
        }

        /// <summary>
        /// No uniqueness check here, so names can repeat.
        /// </summary>
        public void Add(Conversation c)
        {
            conv.Add(c);
            SortByName();
        }

        /// <summary>
        /// remove a conversation
        /// </summary>
        /// <param name="c"></param>
        public void Remove(Conversation c)
        {
            conv.Remove(c);
            SortByName();
        }

        /// <summary>
        /// sort the list of conversations by name
        /// </summary>
        public void SortByName()
        {
            // Add, Remove and Load call this after changing the list; setting Name on a
            // conversation does not re-sort.
            conv.Sort((x, y) => x.Name.CompareTo(y.Name));
        }
    }

}
