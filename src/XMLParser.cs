/*
 * Turns an XML string into nested hashtables, starting at the document node: each element becomes
 * an XMLNode holding its text under "_text" and, under each child element's name, an XMLNodeList
 * of those children in order, which GetNodeList and GetValue walk by path.
 */
using System.Collections;
using System.Xml;

public class XMLNode : Hashtable {
	public XMLNodeList GetNodeList(string path) {
		return (XMLNodeList) GetObject(path);
	}

	public string GetValue(string path) {
		return (string) GetObject(path);
	}

	// A path such as "example>0>value>1>_text": a name picks the list of same-named children, a number an item of it.
	object GetObject(string path) {
		object o = this;
		foreach (string step in path.Split('>')) {
			if (o is XMLNodeList) o = ((XMLNodeList) o)[int.Parse(step)];
			else o = ((XMLNode) o)[step];
		}
		return o;
	}
}

public class XMLNodeList : ArrayList {
}

public class XMLParser {
	public XMLNode Parse(string content) {
		XmlDocument doc = new XmlDocument();
		// With no resolver, no external DTDs or entities are fetched while loading.
		doc.XmlResolver = null;
		doc.LoadXml(content);
		return Node(doc);
	}

	XMLNode Node(XmlNode xml) {
		XMLNode node = new XMLNode();
		// InnerText joins the text of all descendants, not just this element's own.
		node["_text"] = xml.InnerText;
		foreach (XmlNode child in xml.ChildNodes) {
			if (child.NodeType != XmlNodeType.Element) continue;
			if (node[child.Name] == null) node[child.Name] = new XMLNodeList();
			((XMLNodeList) node[child.Name]).Add(Node(child));
		}
		return node;
	}
}
