// Stand-in for U8SDK, the sign-in and payment SDK (not rebuilt): it signs in nobody, logs the events
// it is sent, and holds no key.
using System.IO;
using UnityEngine;

public class U8SDKInterface
{
    static U8SDKInterface instance;
    public static U8SDKInterface Instance { get { return instance ?? (instance = new U8SDKInterface()); } }

    public void Init() { Debug.Log("U8SDK Init"); }

    public void SetEvenLog(int eventId) { Debug.Log("U8SDK event " + eventId); }

    /// <summary>Free megabytes on the drive of persistentDataPath.</summary>
    public int GetAvailableSize()
    {
        return (int)(new DriveInfo(Path.GetFullPath(Application.persistentDataPath)).AvailableFreeSpace / (1024 * 1024));
    }

    /// <summary>The SDK's key: the stand-in has none.</summary>
    public byte[] getCodebytes() { return new byte[0]; }
}

public class U8SDKCallback
{
    public static void InitCallback() { Debug.Log("U8SDK callback ready"); }
}
