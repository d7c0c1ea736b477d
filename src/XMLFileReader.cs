/*
 * Loads XML text from a Resources text asset or from a given TextAsset and passes it to
 * XMLParser.Parse, which returns the parsed root node. A missing resource prints a warning and
 * hands null to the parser.
 */
using UnityEngine;

public class XMLFileReader : MonoBehaviour
{
    public XMLFileReader()  { }

    public XMLNode GetXMLFromFile(string _fileName)
    {
        string rawXML = LoadFile(_fileName);
        XMLNode node = XMLParser.Parse(rawXML);

        return node;
    }

    public XMLNode GetXMLFromTextAsset(TextAsset _asset)
    {
        string rawXML = _asset.text;
        XMLNode node = XMLParser.Parse(rawXML);

        return node;
    }

    private string LoadFile(string _fileName)
    {
        // The cast yields null when the resource is not found, and that null case is checked
        // below.
        TextAsset textAsset = (TextAsset)Resources.Load(_fileName);
        if (textAsset == null)
        {
            print("warning, asset not found: " + _fileName);
            return null;
        }
        return textAsset.text;
    }
}
