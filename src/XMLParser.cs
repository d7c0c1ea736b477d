/*
 * Turns an XML string into XMLNode maps. Attributes go under "@" plus their name, text and CDATA
 * pieces are joined under "_text", and each child element is pushed onto a list under its tag
 * name, so repeated tags keep document order.
 */
using System.Xml;

public class XMLParser
{
    public static XMLNode Parse(string _xml)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(_xml);
        XMLNode root = new XMLNode();
        AddElement(root, doc.DocumentElement);
        return root;
    }

    static void AddElement(XMLNode _parent, XmlElement _element)
    {
        XMLNode node = new XMLNode();
        foreach (XmlAttribute attr in _element.Attributes)
            node["@" + attr.Name] = attr.Value;

        foreach (XmlNode child in _element.ChildNodes)
        {
            if (child is XmlElement)
                AddElement(node, (XmlElement)child);
            else if (child is XmlText || child is XmlCDataSection)
                node["_text"] = node["_text"] + child.Value;
        }

        // The node that Parse returns is an empty holder; its one entry is the root element's
        // list, under the root's tag name.
        XMLNodeList list = _parent[_element.Name] as XMLNodeList;
        if (list == null)
            _parent[_element.Name] = list = new XMLNodeList();
        list.Push(node);
    }
}
