using System.Collections;
using System.IO;
using System.Security;
using System.Xml;
using UnityEngine;

public class VersionManager
{
    private static VersionManager _instance;
    public static VersionManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new VersionManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The launcher's own texts, id to text, read before anything else is loaded.
    /// </summary>
    public Hashtable LangFirst = new Hashtable();

    /// <summary>
    /// Reads the resource LangFirst: one id=text a line.
    /// </summary>
    public void ReadLangF()
    {
        LangFirst.Clear();
        TextAsset asset = (TextAsset)Resources.Load("LangFirst", typeof(TextAsset));
        foreach (string line in asset.text.Split('\n'))
        {
            int index = line.IndexOf('=');
            int id;
            if (index > 0 && int.TryParse(line.Substring(0, index), out id))
            {
                LangFirst[id] = line.Substring(index + 1).TrimEnd('\r');
            }
        }
    }

    /// <summary>
    /// A download path carries its resource code after '?', as in "lua/main.lua?3". Returns the path
    /// without it, unchanged where there is none.
    /// </summary>
    public string removeCode(string path)
    {
        int index = path.LastIndexOf('?');
        if (index < 0)
        {
            return path;
        }
        return path.Substring(0, index);
    }

    /// <summary>
    /// The tree of the XML text, null where it isn't XML.
    /// </summary>
    public SecurityElement LoadXML(string text)
    {
        XmlDocument doc = new XmlDocument();
        try
        {
            doc.LoadXml(text);
        }
        catch (XmlException)
        {
            return null;
        }
        return ToElement(doc.DocumentElement);
    }

    public SecurityElement LoadXMLPath(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }
        return LoadXML(File.ReadAllText(path));
    }

    private SecurityElement ToElement(XmlElement node)
    {
        SecurityElement element = new SecurityElement(node.Name);
        foreach (XmlNode child in node.ChildNodes)
        {
            if (child is XmlElement)
            {
                element.AddChild(ToElement((XmlElement)child));
            }
        }
        if (element.Children == null)
        {
            element.Text = SecurityElement.Escape(node.InnerText);
        }
        return element;
    }
}
