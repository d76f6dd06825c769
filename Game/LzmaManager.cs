using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

public class LzmaManager
{
    private static LzmaManager _instance;
    public static LzmaManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LzmaManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// inFile is in the LZMA-SDK layout: 5 property bytes, the unpacked length as 8 little-endian
    /// bytes, then the stream.
    /// </summary>
    public static void DecompressFileLZMA(string inFile, string outFile)
    {
        using (FileStream input = File.OpenRead(inFile))
        using (FileStream output = File.Create(outFile))
        {
            byte[] properties = new byte[5];
            byte[] length = new byte[8];
            input.ReadExactly(properties);
            input.ReadExactly(length);
            Decoder decoder = new Decoder();
            decoder.SetDecoderProperties(properties);
            decoder.Code(input, output, input.Length - input.Position, BitConverter.ToInt64(length, 0), null);
        }
    }

    /// <summary>
    /// The game's assemblies are encoded with the SystemConfig.CodeStream key to hide them from a
    /// reader. By the owner's rule no decoder for that is written here: the bytes come back as they
    /// are given, and the content build stores the assemblies unencoded.
    /// </summary>
    public byte[] DeCodeFile(byte[] data)
    {
        return data;
    }
}
