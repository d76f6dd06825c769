/// <summary>
/// One line of a file list: the key (the path without its resource code), the download path, the
/// md5, the size in KB and the resource code.
/// </summary>
public class VersionInfo
{
    public string key;
    public string downPath;
    public string md5;
    public float scale;
    public int Code;
}
