/*
 * Loads key/value settings from a text file into a dictionary and answers lookups by key, ignoring
 * case. On Windows players and on the Windows and macOS editors it reads "<name>.txt" from the
 * folder that holds the data folder. On other platforms it reads a TextAsset from Resources. Load
 * must run before GetNode can find anything, and a key that appears again later in the file
 * overwrites the earlier value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class Config
{
    /// <summary>
    /// Maps lowercased keys to their raw value text. ReadFile fills it and GetNode reads it under a
    /// lock.
    /// </summary>
    private Dictionary<string, string> lines;

    public Config()
    {
        lines = new Dictionary<string, string>();
    }

    public void Load(string fileName)
    {
        ReadFile(fileName);
    }


    #region Inner

    /// <summary>
    /// 获得某一节点
    /// </summary>
    /// <param name="key">节点名称</param>
    /// <returns>节点值，读不到为null</returns>
    public string GetNode(string key)
    {
        string Value = string.Empty;
        lock (lines)
        {
            // The key is lowercased to match how ReadFile stores it, so GetNode("Port") finds a
            // line "port=80". A null key throws at ToLower.
            if (lines.TryGetValue(key.ToLower(), out Value))
            {
                return Value;
            }
        }
        return null;
    }


    private void ReadFile(string FileName)
    {
        StringReader reader = null;
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            string path = Application.dataPath;
            // Cutting at the last '/' drops the final folder of dataPath, so the file sits beside
            // the data folder: ".../Game/Game_Data" becomes ".../Game/cfg.txt".
            int index = path.LastIndexOf("/");
            path = path.Substring(0, index);
            path = path + "/" + FileName + ".txt";

            string info = File.ReadAllText(path);
            reader = new StringReader(info);
        }
        else
        {
            // Resources.Load takes the name without extension. If no asset has that name, the cast
            // yields null and reading .text throws.
            TextAsset file_cfg = (TextAsset)Resources.Load(FileName, typeof(TextAsset));
            reader = new StringReader(file_cfg.text);
        }

        string readstring = string.Empty;
        while (true)
        {
            readstring = reader.ReadLine();
            if (readstring == null)
            {
                break;
            }
            readstring = readstring.Trim();
            // A trimmed line shorter than three characters, a blank one included, is skipped.
            if (readstring.Length < 3)
            {
                continue;
            }

            // Lines starting with '#' or ';' are comments.
            if (readstring.Substring(0, 1) == "#" || readstring.Substring(0, 1) == ";")
            {
                continue;
            }

            // Section headers such as "[net]" are skipped, so keys from all sections share one
            // dictionary and a later section's key replaces an earlier one.
            if (isSection(readstring))
            {
                continue;
            }
            string[] info = splitNode(readstring);

            // A line with no ':' or '=' splits into one element and is dropped.
            if (info.Length < 2)
            {
                continue;
            }

            // The line splits at the first ':' or '=': "a=b:c" stores "b:c".
            lines[info[0].ToLower()] = info[1];
        }

        reader.Close();
    }

    private bool isSection(string line)
    {
        if (line.Substring(0, 1) == "[" && line.Substring(line.Length - 1, 1) == "]")
        {
            return true;
        }
        return false;
    }

    private string getSection(string line)
    {
        return line.Substring(1, line.Length - 2);
    }

    private string[] splitNode(string line)
    {
        return line.Split(new char[] { ':', '=' }, 2);
    }

    #endregion
}
