/*
 * Runs a local download site for the tests. Serve starts the server script once, on a temp folder
 * kept in a static field that all callers share. Put writes files into that folder, and Pack
 * builds zip payloads to serve. Stop, or Dispose when used as a fixture, kills the server so a
 * later Serve can start a fresh one.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>The download site stand-in of stubs/server, serving a folder that the tests fill.</summary>
public sealed class Site : IDisposable
{
    public static readonly string Folder = Path.Combine(Path.GetTempPath(), "launcher-site");
    static Process server;

    public static void Serve()
    {
        if (server != null) return;
        Directory.CreateDirectory(Folder);
        // The script path is resolved from the test build output, four directories up.
        string script = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/server/serve.sh"));
        server = Process.Start(new ProcessStartInfo("bash") { ArgumentList = { script, Folder }, RedirectStandardOutput = true });
        // The first line of output signals that the server is up. A null line means its output
        // closed before it printed anything.
        if (server.StandardOutput.ReadLine() == null) throw new InvalidOperationException("the site did not start");
    }

    public static void Stop()
    {
        if (server == null) return;
        // Killing the whole process tree also stops children started by the script, not just bash.
        server.Kill(true);
        server.WaitForExit();
        server = null;
    }

    public void Dispose() { Stop(); }

    public static byte[] Put(string path, string text) { return Put(path, Encoding.UTF8.GetBytes(text)); }

    /// <summary>
    /// Creates missing directories under the site folder and returns the bytes, so a test can
    /// compare them with what the launcher downloads.
    /// </summary>
    public static byte[] Put(string path, byte[] data)
    {
        string file = Path.Combine(Folder, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, data);
        return data;
    }

    /// <summary>A zip holding GameCenter.assetbundle with the given number of bytes.</summary>
    public static byte[] Pack(int size)
    {
        // The archive leaves the stream open and writes its central directory on dispose, so
        // ToArray must run after the using block. The entry is stored uncompressed and filled with
        // random bytes, so the zip grows with size.
        MemoryStream ms = new MemoryStream();
        using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
        using (Stream entry = zip.CreateEntry("UI/Texture/General/GameCenter.assetbundle", CompressionLevel.NoCompression).Open())
        {
            byte[] data = new byte[size];
            Random.Shared.NextBytes(data);
            entry.Write(data, 0, size);
        }
        return ms.ToArray();
    }
}
