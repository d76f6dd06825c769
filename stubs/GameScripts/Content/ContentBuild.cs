// Stand-in for the game's asset pipeline (not part of this program): writes AssetsResources/ into a
// StreamingAssets folder, as the launcher finds it on a first start: the two script assemblies as
// LZMA files (5 property bytes, the length as 8 little-endian bytes, the stream; the assemblies are
// not encoded), a Lua pack, a data pack and filelist.txt listing them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using SharpCompress.Compressors.LZMA;

public static class ContentBuild
{
    public static void Write(string streamingAssetsPath)
    {
        string folder = Path.Combine(streamingAssetsPath, "AssetsResources");
        Dictionary<string, byte[]> files = new Dictionary<string, byte[]>
        {
            { "lua/lua.pack", Encoding.UTF8.GetBytes("-- lua pack\n") },
            { "DataBin/bin.pack", new byte[16] },
            { "TankDll.zip", Lzma("TankDll") },
            { "TankUILayOut.zip", Lzma("TankUILayOut") },
        };
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, byte[]> f in files)
        {
            string path = Path.Combine(folder, f.Key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, f.Value);
            lines.Add(Line(f.Key, f.Value, 1));
        }
        File.WriteAllText(Path.Combine(folder, "filelist.txt"), string.Join("\n", lines));
    }

    /// <summary>A file list line: path,md5,size in KB,code.</summary>
    public static string Line(string path, byte[] data, int code)
    {
        return path + "," + Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant() + "," + (data.Length / 1024f).ToString("0.00", CultureInfo.InvariantCulture) + "," + code;
    }

    static byte[] Lzma(string assembly)
    {
        byte[] dll = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, assembly + ".dll"));
        MemoryStream packed = new MemoryStream();
        byte[] properties;
        using (LzmaStream lzma = new LzmaStream(new LzmaEncoderProperties(), false, packed))
        {
            lzma.Write(dll, 0, dll.Length);
            properties = lzma.Properties;
        }
        MemoryStream file = new MemoryStream();
        file.Write(properties, 0, properties.Length);
        file.Write(BitConverter.GetBytes((long)dll.Length), 0, 8);
        byte[] stream = packed.ToArray();
        file.Write(stream, 0, stream.Length);
        return file.ToArray();
    }
}
