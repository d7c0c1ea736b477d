using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections;

public class XMLNode : Hashtable
{
	public XMLNode() { }

    public XMLNodeList GetNodeList(string path)
	{
        return GetObject(path) as XMLNodeList;
	}
	
	public XMLNode GetNode(string path) {
		return GetObject(path) as XMLNode;
	}
	
	public string GetValue(string path) {
		return GetObject(path) as string;
	}

	/// <summary>
	/// Segments are split on '&gt;'. After a segment naming a list, the next segment must be an
	/// integer index, as in "a&gt;b&gt;0&gt;c".
	/// </summary>
	private object GetObject(string path) {
		// start at the root and work in to find the node
        XMLNode node = this;
		XMLNodeList nodeList = null;
		bool inside = false;
		object obj = null;
		
		string []pathElements = path.Split('>');
		
		for(int i = 0; i < pathElements.Length; i++) {
			
			if(inside) {
                // int.Parse throws on a non-numeric segment, and an index outside the list throws
                // too.
                obj = node = nodeList[int.Parse(pathElements[i])] as XMLNode;
				inside = false;
				continue;
			}
			else {
                obj = node[pathElements[i]];
                if (obj is XMLNodeList)
				{
                    nodeList = obj as XMLNodeList;
					// if the next node is a nodelist it means we should be peeking
					// in to a position in that list in the next iteration
					inside = true;
					continue;
				}
				else 
				{
					// A non-list value before the last segment ends the search early: the path
					// walked is logged and that value is returned.
					if(i != pathElements.Length - 1) {
                        string walkedPath = string.Empty;
						for(int j = 0; j <= i; j++) {
                            walkedPath += ">" + pathElements[j];
						}
						
						Debug.Log("xml path search truncated. Wanted: " + path + " got: " + walkedPath);
					}
					return obj;
				}
			}
		}
		
		// A path ending on a list name returns the list itself.
		return inside ? (object)nodeList : (object)node;
	}
}

public class XMLNodeList : ArrayList
{
	public XMLNodeList() { }

    /// <summary>
    /// Throws on an empty list, since index Count - 1 is -1.
    /// </summary>
    public XMLNode Pop() {
		XMLNode node = this[Count - 1] as XMLNode;
		RemoveAt(Count - 1);
		return node;
	}
	
    public void Push(XMLNode node) {
		Add(node);
	}
}
