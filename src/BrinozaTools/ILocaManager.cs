/*
 * Keeps localized texts in a dictionary keyed "group.id", filled from an XML document whose group
 * elements hold text elements. One lazily created instance is shared through Instance().
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace BrinozaTools
{
    public class ILocaManager
    {
        static ILocaManager instance;
        Dictionary<string, string> texts = new Dictionary<string, string>();

        public static ILocaManager Instance()
        {
            if (instance == null)
                instance = new ILocaManager();
            return instance;
        }

        public string this[string _id]
        {
            get
            {
                string text;
                // An unknown id yields null rather than an exception.
                texts.TryGetValue(_id, out text);
                return text;
            }
        }

        public void LoadFromText(byte[] _data)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(new MemoryStream(_data));
            // Each load replaces all texts. A group named "menu" holding a text with id "start"
            // gives the key "menu.start", and a repeated key keeps the last text.
            texts = new Dictionary<string, string>();
            foreach (XmlElement group in doc.DocumentElement.GetElementsByTagName("group"))
            {
                foreach (XmlElement text in group.GetElementsByTagName("text"))
                    texts[group.GetAttribute("name") + "." + text.GetAttribute("id")] = text.InnerText;
            }
        }
    }
}
