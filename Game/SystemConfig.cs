/*
 * Holds build flags and version strings as static fields, and derives resource folders and
 * download locations from them through properties. The local paths combine Unity's Application
 * folders with the running platform and VersionCodeApp. The remote paths depend on ServerVersion,
 * which must be assigned before NoticePath, TokenPath, HotUpdatePath or ServerXmlPath are read
 * outside the editor fallbacks. Driver.Instance.isUseExamine chooses between the Exa_ and Now_
 * variants.
 */
using UnityEngine;
using System.Security;
using System.Security.Policy;
using LuaInterface;
using System.Text;

public class SystemConfig
{
    public static bool isUseLocalServer = false;
    public static bool isUsePush = false;
    public static bool isUseLocalHot = false;
    /// <summary>
    /// Only read by HotUpdatePath, and only when isUseLocalHot is true.
    /// </summary>
    public static string LocalHotPath = "http://192.168.0.12:8080/download/";
    /// <summary>
    /// Names the per-version resource folder and is appended to the remote version and file-list
    /// names.
    /// </summary>
    public static string VersionCodeApp = "4.0.0.7";
    public static string VersionSource = "0";
    /// <summary>
    /// The getters below test the values 0, 1, 2 and 3. A value of 0 also makes ServerXmlPath use
    /// the bundled Server.xml.
    /// </summary>
    public static int BuildType = 1;
    public static int ChannelId = 1701;
    /// <summary>
    /// Stays null until assigned. The getters that use it dereference it without a null check.
    /// </summary>
    public static VersionManagerInfo ServerVersion;
    public static string DeviceID = string.Empty;
    public static string SDKVersion = string.Empty;
    public static bool isSDKLogin = true;
    public static bool isUseHotPath = true;
    public static bool isCheckPack = true;
    public static int AvailableSize = 0;
    public static bool isServerTime = true;
    public static string roleID = string.Empty;
    public static bool isUseNetSum = true;

    public static int MediaID
    {
        get
        {
            if(Driver.isAndroid())
                return 1000000001;
            else
                return 1000000002;
        }
    }

    /// <summary>
    /// On an Android device the bytes come from U8SDKInterface. In the editor and on other
    /// platforms they come from CodeEditor.
    /// </summary>
    public static byte[] CodeStream {
        get {
            if (Driver.isAndroid() && Driver.isEditor() == false)
                return U8SDKInterface.Instance.getCodebytes();
            else
                return CodeEditor;
        }
    }

    public static byte[] CodeEditor {
        get {
            byte[] results;
            // Encodes the fixed text into a new array on each read.
            results = Encoding.UTF8.GetBytes("justtestcode");
            return results;
        }
    }

    public static string IOSPath
    {
        get
        {
            // Same folder as AndroidPath: both live under persistentDataPath, which the app can
            // write to.
            return Application.persistentDataPath + "/AssetsResources/" + VersionCodeApp + "/";
        }
    }

    public static string AndroidPath
    {
        get
        {
            return Application.persistentDataPath + "/AssetsResources/" + VersionCodeApp + "/";
        }
    }
    
    public static string PCPath
    {
        get
        {
            // "/../" climbs out of the data folder, so resources sit beside it, the same place
            // Config reads its file from.
            return Application.dataPath + "/../AssetsResources/" + VersionCodeApp + "/";
        }
    }

    public static string ResourceFolder
    {
        get
        {
            if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
            {
                return PCPath;
            }
            else if(Application.platform == RuntimePlatform.Android)
            {
                return AndroidPath;
            }
            else if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return IOSPath;
            }
            else if(Application.platform == RuntimePlatform.WindowsPlayer)
            {
                return PCPath;
            }

            // Platforms not listed above also get PCPath.
            return PCPath;
        }
    }

    public static string ResourceParentFolder
    {
        get
        {
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
            {
                return Application.dataPath + "/../AssetsResources/";
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                return Application.persistentDataPath + "/AssetsResources/";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return Application.persistentDataPath + "/AssetsResources/";
            }
            else if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                return Application.dataPath + "/../AssetsResources/";
            }

            // Mirrors ResourceFolder without the version subfolder.
            return Application.dataPath + "/../AssetsResources/";
        }
    }

    public static string dataBinPath
    {
        get
        {
            // Both subfolders hang off ResourceFolder, so they move with VersionCodeApp and the
            // platform.
            return ResourceFolder + "DataBin/";
        }
    }
    public static string LuaPath
    {
        get
        {
            return ResourceFolder + "lua/";
        }
    }

    public static string AppStreamPath
    {
        get
        {
            return Application.streamingAssetsPath + "/AssetsResources/";
        }
    }


    public static string FileStreamPath
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return Application.streamingAssetsPath + "/AssetsResources/";
            }

            return "file://" + Application.streamingAssetsPath + "/AssetsResources/";
        }
    }

    public static string NoticePath
    {
        get
        {
            if (Driver.Instance.isUseExamine)
                return ServerVersion.Exa_NoticePath;
            else
                return ServerVersion.Now_NoticePath;
        }
    }

    public static string ServerXmlPath
    {
        get
        {
            // The editor and BuildType 0 read the Server.xml bundled in streaming assets without
            // touching ServerVersion.
            if (Driver.isEditor() || SystemConfig.BuildType == 0)
                return SystemConfig.FileStreamPath + "Server.xml";

            if (Driver.Instance.isUseExamine)
                return SystemConfig.ServerVersion.Exa_ServerPath;

            return SystemConfig.ServerVersion.Now_ServerPath;
        }
    }

    public static string HotUpdatePath
    {
        get
        {
            if (isUseLocalHot)
                return LocalHotPath;

            // In the editor, before ServerVersion is set, a fixed per-platform location is
            // returned. Outside the editor a null ServerVersion throws on the lines below.
            if (ServerVersion == null && Driver.isEditor())
            {
                if (Driver.isAndroid()) 
                {
                    return "http://downloads.example/Android4.0.0.3/";
                }
                else
                {
                    return "http://downloads.example/IOS4.0.0.3/";
                }
            }
            if (Driver.Instance.isUseExamine)
                return SystemConfig.ServerVersion.Exa_HotPath;
            
            return SystemConfig.ServerVersion.Now_HotPath;
        }
    }

    public static string VersionPath
    {
        get
        {
            // iOS handles BuildType 1, 2 and 3, and Android handles 0 to 3, where 0 and 1 give the
            // same file. Every other combination falls through to the final return, so iOS with
            // BuildType 0 gets the Android test version file.
            if (Application.platform == RuntimePlatform.IPhonePlayer )
            {
                if (BuildType == 1)
                {
                    return "https://downloads.example/nocache/IOSVersion/Version_" + SystemConfig.VersionCodeApp + ".xml";
                }
                else if (BuildType == 2)
                {
                    return "https://downloads.example/nocache/IOSVersion/TestVersion_" + SystemConfig.VersionCodeApp + ".xml";
                }
                else if (BuildType == 3)
                {
                    return "https://downloads.example/nocache/IOSVersion/TVersion_" + SystemConfig.VersionCodeApp + ".xml";
                }
            }
            else if(Application.platform == RuntimePlatform.Android )
            {
                if(BuildType == 1)
                {
                    return "https://downloads.example/nocache/AndroidVersion/Version_" + SystemConfig.VersionCodeApp + ".xml";
                }
                else if(BuildType == 0)
                {
                    return "https://downloads.example/nocache/AndroidVersion/Version_" + SystemConfig.VersionCodeApp + ".xml";
                }
                else if(BuildType == 2)
                {
                    return "https://downloads.example/nocache/AndroidVersion/TestVersion_"+SystemConfig.VersionCodeApp+".xml";
                }
                else if(BuildType == 3)
                {
                    return "https://downloads.example/nocache/AndroidVersion/TVersion_" + SystemConfig.VersionCodeApp + ".xml";
                }
            }
			return "https://downloads.example/nocache/AndroidVersion/TestVersion_"+SystemConfig.VersionCodeApp+".xml";
			
        }
    }
    
    public static string netFileListPath
    {
        get
        {
            // Branches on Driver.isAndroid instead of Application.platform, so every non-Android
            // case, editors included, gets the iOS lists. BuildType 2 is tested before the examine
            // flag, so the test list wins when both apply.
            if (Driver.isAndroid())
            {
                if (BuildType == 2)
                {
                    return "https://downloads.example/nocache/AndroidVersion/Testfilelist_" + SystemConfig.VersionCodeApp + ".txt";
                }
                else if (Driver.Instance.isUseExamine)
                {
                    return "https://downloads.example/nocache/AndroidVersion/Exfilelist.txt";
                }
                else
                {
                    return "https://downloads.example/nocache/AndroidVersion/filelist_" + SystemConfig.VersionCodeApp + ".txt";
                }
            }
            else
            {
                if (BuildType == 2)
                {
                    return "https://downloads.example/nocache/IOSVersion/Testfilelist_" + SystemConfig.VersionCodeApp + ".txt";
                }
                else if (Driver.Instance.isUseExamine)
                {
                    return "https://downloads.example/nocache/IOSVersion/Exfilelist.txt";
                }
                else
                {
                    return "https://downloads.example/nocache/IOSVersion/filelist_" + SystemConfig.VersionCodeApp + ".txt";
                }
            }
        }
    }

    public static string TokenPath
    {
        get
        {
            // Throws if ServerVersion has not been assigned.
            return ServerVersion.TokenPath;
        }
    }

    public static string ChatResourceFolder
    {
        get
        {
            // Chat data sits under the versioned resource folder, so it moves with VersionCodeApp.
            return ResourceFolder + "/ChatData/";
        }
    }

}
