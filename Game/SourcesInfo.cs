/*
 * Parses a version list, one comma-separated record per line, into VersionInfo entries in VerDic,
 * keyed by the path after VersionManager.Instance.removeCode. The first constructor loads the text
 * through ITools.Ins.LoadTxtFile, and if the text is empty it logs and leaves VerDic empty. The
 * second takes the text directly and ignores its bool.
 */
using System;
using System.Collections.Generic;

public class SourcesInfo
{
    public Dictionary<string, VersionInfo> VerDic = new Dictionary<string, VersionInfo>();
    public string filetxt = string.Empty;

    public SourcesInfo(string filepath)
    {
        string sourceInfo = ITools.Ins.LoadTxtFile(filepath);
        if (string.IsNullOrEmpty(sourceInfo))
        {
            UnityEngine.Debug.Log( filepath + " is null");
            return;
        }
        SetVersionInfo(sourceInfo);
    }

    public SourcesInfo(string txt, bool isinfo)
    {
        SetVersionInfo(txt);
    }

    public void SetVersionInfo(string txt)
    {
        filetxt = txt;
        // Each line must have at least four fields and a second field of at least 32 characters,
        // or indexing and Substring throw. For example, "a/b.ab,<32-char hash>,1.5,3" gives
        // downPath "a/b.ab", scale 1.5 and Code 3.
        string[] lines = txt.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            VersionInfo newInfo = new VersionInfo();
            string[] lineInfo = lines[i].Split(',');
            string key = VersionManager.Instance.removeCode(lineInfo[0]);
            newInfo.key = key;
            newInfo.downPath = lineInfo[0];
            // Keeps only the first 32 characters of the hash field and drops anything after them.
            newInfo.md5 = lineInfo[1].Substring(0, 32);
            // Invariant culture makes "1.5" parse the same on devices whose locale uses a comma as
            // the decimal separator. The Code field below uses the current culture.
            newInfo.scale = float.Parse(lineInfo[2], System.Globalization.CultureInfo.InvariantCulture);
            newInfo.Code = int.Parse(lineInfo[3]);
            // Add throws when two lines reduce to the same key, which stops parsing with the
            // earlier entries already stored.
            VerDic.Add(newInfo.key, newInfo);
        } 
    }
}
