using System.Security;
using System.Security.Policy;

public class VersionManagerInfo
{
    private VersionCodeInfo _versionInfo;

    public VersionManagerInfo(string path)
    {
        SecurityElement xml = VersionManager.Instance.LoadXMLPath(path);
        // A null document leaves the object empty instead of throwing, so callers should test
        // IsDefault() rather than test the object for null.
        if (xml == null)
        {
            return;
        }
        // The parser is picked by Driver.isAndroid() rather than Application.platform, so an
        // editor run uses whichever parser that method selects.
        if (Driver.isAndroid()) 
        {
            AnlysServers_Android(xml);
        } 
        else 
        {
            AnlysServers_IOS(xml);
        }
    }

    /// <summary>
    /// isInfo only selects this overload: xmlInfo is XML text, not a file path.
    /// </summary>
    public VersionManagerInfo(string xmlInfo, bool isInfo)
    {
        SecurityElement xml = VersionManager.Instance.LoadXML(xmlInfo);
        if (xml == null)
        {
            UnityEngine.Debug.Log("无法加载xml");
            return;
        }
        
        if (Driver.isAndroid())
        {
            AnlysServers_Android(xml);
        }
        else
        {
            AnlysServers_IOS(xml);
        }
    }

    /// <summary>
    /// Never returns null. A missing "id" tag yields 0.0.0.0.
    /// </summary>
    public VersionCodeInfo VersionInfo
    {
        get
        {
            if (_versionInfo == null)
            {
                _versionInfo = new VersionCodeInfo("0.0.0.0");
            }
            return _versionInfo;
        }
        set { _versionInfo = value; }
    }

    public string Date { get; set; }
    public string Times { get; set; }
    public string Now_HotPath { get; set; }
    public string Now_ServerPath { get; set; }
    public string Now_NoticePath { get; set; }
    public string Exa_HotPath { get; set; }
    public string Exa_ServerPath { get; set; }
    public string Exa_NoticePath { get; set; }
    public string AppId { get; set; }
    public string JumpInfo { get; set; }
    public string TokenPath { get; set; }
    public string IOSPayPath { get; set; }
    public string TDID { get; set; }

    /// <summary>
    /// Only direct children of the root are read. Unknown tags are ignored, and a repeated tag
    /// keeps its last value.
    /// </summary>
    private void AnlysServers_IOS(SecurityElement xml)
    {
        // SecurityElement.Children is null when the root has no child elements. The empty list
        // makes the loop run zero times in that case, so the properties keep their defaults.
        foreach (SecurityElement sef in xml.Children ?? new System.Collections.ArrayList())
        {
            string Tag = sef.Tag;
            // A string switch compares case-sensitively. A tag written as "ID" or "tokenpath"
            // matches nothing and is silently skipped.
            switch (Tag)
            {
                case "id":
                    this.VersionInfo = new VersionCodeInfo(sef.Text);
                    break;
                case "date":
                    this.Date = sef.Text;
                    break;
                case "Now_HotPath":
                    this.Now_HotPath = sef.Text;
                    break;
                case "Now_ServerPath":
                    this.Now_ServerPath = sef.Text;
                    break;
                case "Now_NoticePath":
                    this.Now_NoticePath = sef.Text;
                    break;
                case "Exa_HotPath":
                    this.Exa_HotPath = sef.Text;
                    break;
                case "Exa_ServerPath":
                    this.Exa_ServerPath = sef.Text;
                    break;
                case "Exa_NoticePath":
                    this.Exa_NoticePath = sef.Text;
                    break;
                case "AppId":
                    this.AppId = sef.Text;
                    break;
                case "JumpInfo":
                    JumpInfo = sef.Text;
                    break;

                case "TokenPath":
                    TokenPath = sef.Text;
                    break;


            }
        }
    }

    /// <summary>
    /// Unlike the iOS parser, this skips AppId and TokenPath, so on Android both stay null.
    /// </summary>
    private void AnlysServers_Android(SecurityElement xml)
    {
        // The null guard is the same as in the iOS parser. Any tag added to one parser has to be
        // added to the other if both platforms need it.
        foreach (SecurityElement sef in xml.Children ?? new System.Collections.ArrayList())
        {
            string Tag = sef.Tag;
            switch (Tag)
            {
                case "id":
                    this.VersionInfo = new VersionCodeInfo(sef.Text);
                    break;
                case "date":
                    this.Date = sef.Text;
                    break;
                case "Now_HotPath":
                    this.Now_HotPath = sef.Text;
                    break;
                case "Now_ServerPath":
                    this.Now_ServerPath = sef.Text;
                    break;
                case "Now_NoticePath":
                    this.Now_NoticePath = sef.Text;
                    break;
                case "Exa_HotPath":
                    this.Exa_HotPath = sef.Text;
                    break;
                case "Exa_ServerPath":
                    this.Exa_ServerPath = sef.Text;
                    break;
                case "Exa_NoticePath":
                    this.Exa_NoticePath = sef.Text;
                    break;
                case "JumpInfo":
                    JumpInfo = sef.Text;
                    break;
            }
        }
    }

    /// <summary>
    /// True when no "id" was read, when loading failed, or when the file itself says 0.0.0.0.
    /// </summary>
    public bool IsDefault()
    {
        if (this.VersionInfo.Compare(new VersionCodeInfo("0.0.0.0")) == 0)
        {
            return true;
        }
        return false;
    }

    public override string ToString()
    {
        // Only the version is printed; none of the addresses appear in the text.
        return this.VersionInfo.ToString();
    }
}
