/*
 * A lazily created single instance with file helpers: reading a text file (null where it is
 * missing), writing UTF-8 text or raw bytes after creating the parent folder, and taking the MD5
 * of bytes or a file as hex.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class ITools
{
    private static ITools _ins;
    public static ITools Ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = new ITools();
            }
            return _ins;
        }
    }

    /// <summary>
    /// The file's text, null where it is missing.
    /// </summary>
    public string LoadTxtFile(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }
        return File.ReadAllText(path);
    }

    public void SaveFileByUTF8(string path, string text)
    {
        // CreateDirectory makes any missing parent folders and does nothing where they already
        // exist.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // UTF8Encoding(false) writes no byte order mark at the start of the file.
        File.WriteAllText(path, text, new UTF8Encoding(false));
    }

    public void SaveBytes(string path, byte[] bytes)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, bytes);
    }

    /// <summary>
    /// 32 hex digits, lower-case when lower is true, as the file lists hold them.
    /// </summary>
    public string GetMD5FromBytes(byte[] bytes, bool lower)
    {
        // The 16-byte hash becomes 32 hex digits, which Convert.ToHexString gives in upper case.
        string md5 = Convert.ToHexString(MD5.HashData(bytes));
        return lower ? md5.ToLowerInvariant() : md5;
    }

    public string GetMD5FromPath(string path, bool lower)
    {
        return GetMD5FromBytes(File.ReadAllBytes(path), lower);
    }
}
