/*
 * Runs the client's startup and hot update, then loads the game's script assembly. Awake sets
 * platform flags and starts a network watcher, and Start binds the UI. On a new app version,
 * CheckNewPack copies bundled files out of the streaming path. yieldCheckVersion then checks the
 * server version, downloads Pack1 through CheckPackFirst, and fetches changed files through
 * UpdateSource before LoadScript runs. The updateRoutine field holds whichever of these coroutines
 * is running, so CheckNet, failure callbacks and the retry button can stop it. yieldFixSource is a
 * separate repair pass that re-downloads every file whose MD5 differs from the server list.
 */
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;

using UnityEngine;
using System.Reflection;

using LuaInterface;
using BestHTTP;
using System;

public class Driver : MonoBehaviour
{
    /// <summary>
    /// gameEnter is not invoked anywhere in this class; gameQuit is passed as the cancel callback
    /// of every confirm dialog.
    /// </summary>
    public System.Action gameEnter;
    public System.Action gameQuit;

    public F_BG UIBG;

    public F_DownLoad UIDownload;

    public F_WinOK UIOK;

    public GameObject WinWarning;

    public UIPanel PanelBlack;

    /// <summary>
    /// Set by yieldCheckVersion: true only when the version comparison returns -1, and false for 0
    /// or a forced update.
    /// </summary>
    public bool isUseExamine;

    /// <summary>
    /// Assigned in Awake, so Instance is null until this component has woken.
    /// </summary>
    private static Driver _instance = null;
    public static Driver Instance
    {
        get
        {
            return _instance;
        }
    }
    /// <summary>
    /// Number of DownFileHttp requests still outstanding. Each send adds one and each DownOver
    /// removes one, and yieldFixSource waits for it to reach zero.
    /// </summary>
    public int NeedDownCount;

    /// <summary>
    /// Starts as LAN so that the first check in CheckNet counts a switch to mobile data or to no
    /// network as a change.
    /// </summary>
    NetworkReachability LastNetState = NetworkReachability.ReachableViaLocalAreaNetwork;
    /// <summary>
    /// True only between reading the server file list and the end of UpdateSource; CheckNet does
    /// nothing while it is false.
    /// </summary>
    bool isDownLoad = false;

    /// <summary>
    /// Server file list, keyed by relative path. It is filled by yieldCheckVersion, or from the
    /// local filelist.txt in the editor when no server data arrived.
    /// </summary>
    public SourcesInfo netFileData;

    private GameObject GlobalObj;
    /// <summary>
    /// Assembly used for reflection lookups. It stays null until LoadScript runs, and
    /// GetScriptsType and the UtilReflect helpers depend on it.
    /// </summary>
    public Assembly AScript;
    /// <summary>
    /// The coroutine currently driving the update. Every StartCoroutine of yieldCheckVersion or
    /// UpdateSource stores its enumerator here, so StopCoroutine(updateRoutine) stops the right
    /// one.
    /// </summary>
    IEnumerator updateRoutine;

    #region Man_MonoBehaviour
    /// <summary>
    /// Snapshot of NeedDownCount taken during the yieldFixSource scan, used as the denominator of
    /// the final 20% of its progress bar.
    /// </summary>
    int LastDownCount = 0;

    void Awake()
    {
        Debug.Log("App Version:" + SystemConfig.VersionCodeApp);
        _instance = this;
        // -1 is SleepTimeout.NeverSleep, which keeps the screen on during long downloads.
        Screen.sleepTimeout = -1;
        VersionManager.Instance.ReadLangF();

        // On desktop and editor, and on device builds with BuildType 0, local server mode is used
        // with no hot update and no SDK login. Other device builds enable hot update and SDK login
        // and initialise the SDK.
        if (isEditor() || isPC())
        {
            SystemConfig.isUseLocalServer = true;
            SystemConfig.isUseHotPath = false;
            SystemConfig.isSDKLogin = false;
            SystemConfig.isCheckPack = false;
        }
        else
        {
            if (isIOS())
            {
                Application.targetFrameRate = 60;
            }
            if (SystemConfig.BuildType == 0)
            {
                SystemConfig.isUseLocalServer = true;
                SystemConfig.isUseHotPath = false;
                SystemConfig.isSDKLogin = false;
                SystemConfig.isCheckPack = false;
            }
            else
            {
                SystemConfig.isUseLocalServer = false;
                SystemConfig.isUseHotPath = true;
                SystemConfig.isSDKLogin = true;
                U8SDKInterface.Instance.Init();
            }
        }
        Debug.Log("isUseLocalServer: " + SystemConfig.isUseLocalServer);
        Debug.Log("isUseHotPath: " + SystemConfig.isUseHotPath);
        Debug.Log("isSDKLogin: " + SystemConfig.isSDKLogin);
        Debug.Log("isUsePush: " + SystemConfig.isUsePush);
        Debug.Log("isCheckPack: " + SystemConfig.isCheckPack);

        // With pack checking off, both pack MD5 prefs are seeded with a value other than "0".
        // isCanLoadPack1 then compares that value with the server MD5 instead of treating the pack
        // as never installed.
        if (!SystemConfig.isCheckPack)
        {
            PlayerPrefs.SetString("LocalPack1md5", "md5test");
            PlayerPrefs.SetString("LocalPack2md5", "md5test");
        }

        //检测网络
        InvokeRepeating("CheckNet", 0.5f, 0.5f);

        U8SDKCallback.InitCallback();
    }

    void Start()
    {
        // All UI is looked up under the first UIRoot. This must finish before CheckNewPack,
        // because ExAllResource writes status text to UIBG.
        Transform root = UIRoot.list[0].transform;

        UIBG = root.Find("Panel/WinBG").GetComponent<F_BG>();
        UIBG.InitUI();

        UIDownload = root.Find("Panel/WinDownLoad").GetComponent<F_DownLoad>();
        UIDownload.InitUI();

        UIOK = root.Find("PanelOK").GetComponent<F_WinOK>();
        UIOK.InitUI();
        UIOK.ShowUI(false);

        WinWarning = root.Find("Panel/WinWarning").gameObject;
        // The warning window stays visible until LoadScript hides it through ShowWarning(false).
        WinWarning.SetActive(true);

        PanelBlack = root.Find("PanelBlack").GetComponent<UIPanel>();

        U8SDKInterface.Instance.SetEvenLog(10001);
        // The version check starts only after any new-client export has finished, so it never runs
        // against a half-copied resource folder.
        CheckNewPack(() =>
        {
            StartCoroutine(updateRoutine = yieldCheckVersion());
        });

        // Removes the ulog.txt left in persistent data by an earlier run.
        string ulogPath = Application.persistentDataPath + "/ulog.txt";
        if (File.Exists(ulogPath))
        {
            File.Delete(ulogPath);
        }
    }

    /// <summary>
    /// On a new client, deletes the whole resource parent folder and both packs, then re-exports
    /// bundled files. LastVersion is written only after the export completes, so an interrupted
    /// export is treated as a new client again on the next launch.
    /// </summary>
    void CheckNewPack(System.Action over)
    {
        if (isNewClient())
        {
            //版本更新
            //删除 旧版本资源文件
            string csPath = SystemConfig.ResourceParentFolder;
            DirectoryInfo dset = new DirectoryInfo(csPath);
            if (dset.Exists)
            {
                // Packs are reset only when the folder existed; on a first install there is
                // nothing to clear.
                dset.Delete(true);
                //删除pack
                ResetPack1();
                ResetPack2();
            }
            StartCoroutine(ExAllResource(() =>
                {
                    PlayerPrefs.SetString("LastVersion", SystemConfig.VersionCodeApp);
                    if (over != null)
                    {
                        over();
                    }
                }));
        }
        else
        {
            if (over != null)
            {
                over();
            }
        }
    }

    /// <summary>
    /// Main update flow: optional local hot files, then either a direct script load or the server
    /// version check, Pack1, the file diff and the script load. Every failure branch ends in
    /// ShowReBT, which restarts this coroutine from the top.
    /// </summary>
    IEnumerator yieldCheckVersion()
    {
        yield return new WaitForEndOfFrame();
        // With local hot mode on, the data and Lua packs are fetched first. DownLoadFile retries
        // until each one succeeds.
        if (SystemConfig.isUseLocalHot)
        {
            string dataPath = "DataBin/bin.pack";
            string luaPath = "lua/lua.pack";
            yield return StartCoroutine(DownLoadFile(dataPath));
            yield return StartCoroutine(DownLoadFile(luaPath));
        }
        if (!SystemConfig.isUseHotPath)
        {
            LoadScript();
        }
        else if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIBG.SetInfo(GetLangF(2));
            ShowReBT();
        }
        else
        {
            UIBG.SetInfo(GetLangF(3) + "...");
            U8SDKInterface.Instance.SetEvenLog(10002);
            string verPath = SystemConfig.VersionPath;
            Debug.Log("verxmlPath:" + verPath);
            HTTPRequest request = new HTTPRequest(new Uri(verPath));
            request.DisableCache = true;
            request.Send();
            // Waits for the version request. A failed, empty or null response falls through to the
            // message-4 branch below.
            yield return StartCoroutine(request);

            if (request.Response != null && request.Response.IsSuccess && !string.IsNullOrEmpty(request.Response.DataAsText))
            {
                string vers = request.Response.DataAsText;
                Debug.Log(vers);
                SystemConfig.ServerVersion = new VersionManagerInfo(vers, true);
                yield return new WaitForEndOfFrame();

                //000.000.000.000
                //本地
                VersionCodeInfo netcode = SystemConfig.ServerVersion.VersionInfo;
                VersionCodeInfo localcode = new VersionCodeInfo(SystemConfig.VersionCodeApp);
                // 1 forces an app update, -1 marks review mode, and any other value is a normal
                // run.
                int verResult = localcode.isNeedDownApp(netcode);
                if (verResult == 1)
                {
                    //强制更新
                    isUseExamine = false;
                    UIOK.CheckUI(SystemConfig.ServerVersion.JumpInfo, JumpDownApp, gameQuit);
                    // Blocks this flow for good; from here the player can only open the store page
                    // or quit through the dialog.
                    while (true)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
                else if (verResult == -1)
                {
                    //审核模式
                    isUseExamine = true;
                }
                else
                {
                    isUseExamine = false;
                }

                //获得服务器资源表
                string netlistPath = SystemConfig.netFileListPath;
                Debug.Log("filelistPath:" + SystemConfig.netFileListPath);
                string netLists = string.Empty;
                // Retries the file-list request with no delay or retry limit until it returns a
                // non-empty body.
                while (netLists == string.Empty)
                {
                    HTTPRequest listrequest = new HTTPRequest(new Uri(netlistPath));
                    listrequest.DisableCache = true;
                    listrequest.Send();
                    U8SDKInterface.Instance.SetEvenLog(10003);
                    yield return StartCoroutine(listrequest);
                    if (listrequest.Response != null && listrequest.Response.IsSuccess)
                    {
                        netLists = listrequest.Response.DataAsText;
                    }
                }
                netFileData = new SourcesInfo(netLists, true);
                Debug.Log("netFileData:" + netFileData.VerDic.Count);
                // From here CheckNet may interrupt the flow if the network switches to mobile data
                // or drops.
                isDownLoad = true;

                //先下载pack包
                VersionInfo Pack1Info = netFileData.VerDic["Pack/Pack1.pack"];
                if (isCanLoadPack1())
                {
                    UIBG.SetInfo(GetLangF(21) + "...");
                    float DownLen = Pack1Info.scale;
                    // scale is treated as kilobytes throughout, so 2048 gives 2.00 MB.
                    float dMB = DownLen / 1024f;

                    // Not enough free space: the dialog's confirm refreshes the free-space figure
                    // and stops this coroutine, which is the only thing that ends the wait loop
                    // below, then offers a retry.
                    if (dMB > SystemConfig.AvailableSize)
                    {
                        Debug.Log("least size not enough!");
                        bool isNoneSize = true;
                        string infos = "Insufficient storage space for device storage!";
                        UIOK.CheckUI(infos, () =>
                        {
                            SystemConfig.AvailableSize = U8SDKInterface.Instance.GetAvailableSize();
                            StopCoroutine(updateRoutine);
                            PackManager.Instance.StopHttp();
                            UIBG.SetInfo(infos);
                            ShowReBT();
                        }, gameQuit);
                        while (isNoneSize)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                    }

                    // On mobile data the player must accept the download size first; message 6 has
                    // its "lens" placeholder replaced by the size, e.g. "12.50MB".
                    if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)//流量提示
                    {
                        string alllens = dMB.ToString("0.00") + "MB";
                        Debug.Log("DownPack:" + alllens);
                        string info = GetLangF(6).Replace("lens", alllens);
                        bool isCanDown = false;
                        UIOK.CheckUI(info, () =>
                        {
                            isCanDown = true;
                            UIBG.SetInfo(GetLangF(21));
                            UIBG.ShowBT(false, string.Empty, null);
                        }, gameQuit);
                        while (!isCanDown)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                    }
                }
                // Pack1 must be in place before the per-file diff runs. UpdateSource then skips
                // every "Pack/Pack" key and loads the scripts when it finishes.
                CheckPackFirst( () => {

                    StartCoroutine(updateRoutine = UpdateSource(() =>
                    {
                        isDownLoad = false;
                        LoadScript();
                    }));


                });
            }
            else
            {
                UIBG.SetInfo(GetLangF(4));
                ShowReBT();
            }
            // Aborts the version request once the flow has used it or failed on it.
            request.Abort();
        }
        // In the editor, with hot update off or a failed check, the local filelist.txt stands in
        // as the server list.
        if (isEditor() && netFileData == null)
        {
            string localPath = SystemConfig.ResourceFolder + "filelist.txt";
            netFileData = new SourcesInfo(localPath);
        }
    }

    /// <summary>
    /// Downloads and unpacks Pack1 when its stored MD5 does not match the server's, then calls
    /// over. The pack file is deleted after unpacking, and the MD5 pref is written before unpacking
    /// starts.
    /// </summary>
    void CheckPackFirst(System.Action over)
    {
        // This runs after the size and data prompts in yieldCheckVersion. A pack that
        // CheckPack1State resets here is downloaded without those prompts.
        CheckPack1State();
        string key = "Pack/Pack1.pack";

        VersionInfo pack1Info = netFileData.VerDic[key];

        if (isCanLoadPack1())
        {
            UIDownload.ShowUI(true);
            UIBG.SetInfo(GetLangF(21) + "...");
            PackManager.Instance.DownPack(pack1Info.downPath, (pro) =>
            {
                // The progress callback reports 0 to 100; the bar takes 0 to 1, so 45 becomes
                // 0.45.
                float size = pro / 100f;
                UIDownload.SetValue(size);
            }, () =>
            {
                PlayerPrefs.SetString("LocalPack1md5", pack1Info.md5);
                PackManager.Instance.UnPack(key, () =>
                    {
                        File.Delete(SystemConfig.ResourceFolder + key);
                        if (over != null)
                        {
                            over();
                        }
                    });
            }, () =>
            {
                // Download failure stops the whole update coroutine and the HTTP work, then offers
                // the retry button.
                StopCoroutine(updateRoutine);
                PackManager.Instance.StopHttp();
                UIBG.SetInfo(GetLangF(2));
                ShowReBT();
            });
        }
        else
        {
            if (over != null)
            {
                over();
            }
        }
    }

    /// <summary>
    /// Returns true when Pack1 must be fetched: the stored MD5 is the "0" marker for no pack, or it
    /// differs from the server's. It returns false only on an exact match.
    /// </summary>
    public bool isCanLoadPack1()
    {
        VersionInfo pack1Info = netFileData.VerDic["Pack/Pack1.pack"];
        string netpackMd5 = pack1Info.md5;
        string localpackMd5 = PlayerPrefs.GetString("LocalPack1md5", "0");
        Debug.Log("Check Pack1: " + localpackMd5 + " netmd5:" + netpackMd5);
        if (localpackMd5 == "0")
        {
            return true;
        }
        else if (localpackMd5 == netpackMd5)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Marks Pack1 as absent and deletes any partial file. The shared "LastDownloadPosition" pref
    /// is also zeroed by ResetPack2.
    /// </summary>
    public void ResetPack1()
    {
        PlayerPrefs.SetString("LocalPack1md5", "0");
        PlayerPrefs.SetInt("LastDownloadPosition", 0);
        string packPath = SystemConfig.ResourceFolder + "Pack/" + "Pack1.pack";
        if (File.Exists(packPath))
        {
            File.Delete(packPath);
        }
    }

    public void ResetPack2()
    {
        PlayerPrefs.SetString("LocalPack2md5", "0");
        PlayerPrefs.SetInt("LastDownloadPosition", 0);
        string packPath = SystemConfig.ResourceFolder + "Pack/" + "Pack2.pack";
        if (File.Exists(packPath))
        {
            File.Delete(packPath);
        }
    }

    /// <summary>
    /// If a known asset from Pack1 is missing even though the stored MD5 matches the server, the
    /// pack is reset so that the next isCanLoadPack1 call asks for it again.
    /// </summary>
    public void CheckPack1State()
    {
        string packitem = SystemConfig.ResourceFolder + "UI/Texture/General/GameCenter.assetbundle";
        if (!File.Exists(packitem))
        {
            if (!Instance.isCanLoadPack1())
            {
                Instance.ResetPack1();
            }
        }
    }

    /// <summary>
    /// Returns false only when LastVersion equals the running app version and the version-named
    /// folder exists under the resource parent; any other state counts as a new client.
    /// </summary>
    public bool isNewClient()
    {
        string lastVer = PlayerPrefs.GetString("LastVersion", string.Empty);
        string csPath = SystemConfig.ResourceParentFolder + "/" + SystemConfig.VersionCodeApp;
        DirectoryInfo dset = new DirectoryInfo(csPath);
        if (lastVer == SystemConfig.VersionCodeApp && dset.Exists)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Hides the warning window, ensures one persistent "GlobalObj", and attaches SourceProcess to
    /// it. AScript is set from whichever assembly supplied SourceProcess.
    /// </summary>
    void LoadScript()
    {
        ShowWarning(false);
        if (GlobalObj == null)
        {
            GlobalObj = new GameObject();
            GlobalObj.name = "GlobalObj";
        }

        // isAndroid is also true in the Windows and macOS editors and the Windows player, so those
        // take the byte-loading path.
        if (isAndroid() || isPC())
        {
            // TankDll is loaded into the domain, but only TankUILayOut's assembly is kept in
            // AScript.
            getDllByName("TankDll");
            AScript = getDllByName("TankUILayOut");


            if (AScript.GetType("SourceProcess") != null)
            {
                Type p = AScript.GetType("SourceProcess");
                GlobalObj.AddComponent(p);
            }
        }
        else if (isIOS())
        {
            UIBG.SetInfo(GetLangF(7));
            // On iOS no assembly is loaded from bytes; the SourceProcess component already built
            // into the player is added by name, and its assembly becomes AScript.
            AScript = GlobalObj.AddComponent("SourceProcess").GetType().Assembly;
        }
    }

    /// <summary>
    /// Decompresses name.zip to name.dll with LZMA, decodes the bytes with DeCodeFile, and deletes
    /// the .dll from disk. The decoded assembly is then loaded straight from memory.
    /// </summary>
    Assembly getDllByName(string name) {
        string zipPath = SystemConfig.ResourceFolder + name + ".zip";
        string dllPath = SystemConfig.ResourceFolder + name + ".dll";
        LzmaManager.DecompressFileLZMA(zipPath, dllPath);
        
        byte[] fileData = File.ReadAllBytes(dllPath);
        byte[] assemblyData = LzmaManager.Instance.DeCodeFile(fileData);
        
        File.Delete(dllPath);

        return Assembly.Load(assemblyData);
    }

    public Type GetScriptsType(string script)
    {
        return AScript.GetType(script);
    }

    /// <summary>
    /// Creates a new UtilReflect instance on every call, so the type needs a public parameterless
    /// constructor and no state survives between calls. GetMethod finds public methods by name
    /// only.
    /// </summary>
    public void setUtilReflect(string method, object[] o)
    {
        Type p = AScript.GetType("UtilReflect");
        object instance = Activator.CreateInstance(p);
        MethodInfo m = p.GetMethod(method);
        m.Invoke(instance, o);
    }

    public object getUtilReflect(string method, object[] o)
    {
        Type p = AScript.GetType("UtilReflect");
        object instance = Activator.CreateInstance(p);
        MethodInfo m = p.GetMethod(method);
        return m.Invoke(instance, o);
    }

    #endregion

    #region Man_ExportResource
    /// <summary>
    /// Copies filelist.txt and four fixed files from the streaming-assets path into the resource
    /// folder via WWW, then calls exportfinish. This file list is what UpdateSource later diffs
    /// against the server list.
    /// </summary>
    IEnumerator ExAllResource(System.Action exportfinish)
    {
        string fileLists = string.Empty;
        string filelistPath = SystemConfig.FileStreamPath + "filelist.txt";

        //Logic 解压缩 Resource 资源
        WWW www = new WWW(filelistPath);
        yield return www;
        string outfile = SystemConfig.ResourceFolder + "filelist.txt";
        ITools.Ins.SaveBytes(outfile, www.bytes);
        fileLists = www.text;

        // streamFile is parsed here but no code below reads it.
        SourcesInfo streamFile = new SourcesInfo(fileLists, true);

        UIBG.SetInfo(GetLangF(8));
        List<string> exKey = new List<string>();
        // Only these four entries are copied; every other file comes from the hot-update download.
        exKey.Add("lua/lua.pack");//1
        exKey.Add("DataBin/bin.pack");//2
        exKey.Add("TankDll.zip");
        exKey.Add("TankUILayOut.zip");


        for (int dex = 0; dex < exKey.Count; dex++)
        {
            string infile = SystemConfig.FileStreamPath + exKey[dex];
            outfile = SystemConfig.ResourceFolder + exKey[dex];
            WWW fileAssets = new WWW(infile);
            yield return fileAssets;
            if (fileAssets.isDone)
            {
                ITools.Ins.SaveBytes(outfile, fileAssets.bytes);
            }
        }
        UIBG.SetInfo(GetLangF(10) + "...");
        yield return new WaitForEndOfFrame();
        if (exportfinish != null)
        {
            exportfinish();
        }
    }

    #endregion

    #region Man_UpdateSource
    /// <summary>
    /// Compares the server list with the local filelist.txt and downloads each new or changed file
    /// one at a time. It then saves the server list text as the new local list and calls
    /// updateOver.
    /// </summary>
    IEnumerator UpdateSource(System.Action updateOver)
    {
        Debug.Log("HotUpdatePath:" + SystemConfig.HotUpdatePath);
        //查看本地资源对比差异文件

        string localPath = SystemConfig.ResourceFolder + "filelist.txt";
        SourcesInfo localFile = new SourcesInfo(localPath);
        List<string> updateList = new List<string>();
        float DownLen = 0;
        int MaxCode = 0;
        // MaxCode is taken over every key, including the pack entries skipped just after, and
        // becomes SystemConfig.VersionSource.
        foreach (string key in netFileData.VerDic.Keys)
        {
            int code = netFileData.VerDic[key].Code;

            if (code > MaxCode)
            {
                MaxCode = code;
            }

            if (key.IndexOf("Pack/Pack") >= 0)
            {
                continue;
            }

            if (!localFile.VerDic.ContainsKey(key))
            {
                updateList.Add(key);
                DownLen += netFileData.VerDic[key].scale;
            }
            else
            {
                string localMd5 = localFile.VerDic[key].md5;
                string netMd5 = netFileData.VerDic[key].md5;
                // The list says the file changed, but the file on disk is hashed as well; if it
                // already matches the server MD5, no download is made.
                if (netMd5 != localMd5)
                {
                    string localfile = SystemConfig.ResourceFolder + key;
                    if (File.Exists(localfile))
                    {
                        string localfileMd5 = ITools.Ins.GetMD5FromPath(localfile, true);
                        if (netMd5 == localfileMd5)//最后fix的操作，避免重复下载。
                        {
                            continue;
                        }
                    }
                    updateList.Add(key);
                    DownLen += netFileData.VerDic[key].scale;
                }
            }
        }
        SystemConfig.VersionSource = MaxCode.ToString();
        Debug.Log("DownLen= " + DownLen + " MaxCode= " + MaxCode);

        if (true)
        {
            // Requires free space for twice the download size; e.g. DownLen 3072 KB needs 6.00 MB.
            float dMB = (DownLen * 2) / 1024f;

            if (dMB > SystemConfig.AvailableSize)
            {
                Debug.Log("least size not enough!");
                bool isNoneSize = true;
                string infos = "Insufficient storage space for device storage!";
                UIOK.CheckUI(infos, () =>
                {
                    SystemConfig.AvailableSize = U8SDKInterface.Instance.GetAvailableSize();
                    StopCoroutine(updateRoutine);
                    PackManager.Instance.StopHttp();
                    UIBG.SetInfo(infos);
                    ShowReBT();
                }, gameQuit);
                // Ends only when the dialog's confirm stops this coroutine through updateRoutine.
                while (isNoneSize)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        // 5120 KB, i.e. 5 MB: below this, mobile data gets no prompt and the progress window is
        // not shown.
        int MaxDownLoadTip = 1024 * 5;
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)//流量提示
        {
            bool isCanDown = false;
            if (DownLen >= MaxDownLoadTip && !isCanDown)
            {
                float dMB = DownLen / 1024f;
                string alllens = dMB.ToString("0.00") + "MB";
                string info = GetLangF(6).Replace("lens", alllens);
                UIOK.CheckUI(info, () =>
                {
                    isCanDown = true;

                }, gameQuit);
                while (!isCanDown)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        if (DownLen >= MaxDownLoadTip)
        {
            UIDownload.ShowUI(true);
        }

        U8SDKInterface.Instance.SetEvenLog(10004);

        float isDown = 0;
        // Downloads run one after another. isDown and DownLen are in KB, so with DownLen 2048, the
        // first 512 KB file gives a bar value of 0.25 and "0.50MB/2.00MB".
        for (int n = 0; n < updateList.Count; n++)
        {
            string dkey = updateList[n];

            // 存储文件的路径
            string downPath = netFileData.VerDic[dkey].downPath;
            yield return StartCoroutine(DownLoadFile(downPath));
            isDown += netFileData.VerDic[dkey].scale;
            float value = isDown / DownLen;

            string msg = GetLangF(11) + "...";
            // The MB counter and bar update only when the total is at least 512 KB; smaller
            // updates show just the status text.
            if (DownLen >= 512)
            {
                msg += (isDown / 1024f).ToString("0.00") + "MB/" + (DownLen / 1024f).ToString("0.00") + "MB  ";
                UIDownload.SetValue(value);
            }
            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork && DownLen >= MaxDownLoadTip)
            {
                msg += GetLangF(12);
            }
            UIBG.SetInfo(msg);
        }
        UIDownload.ShowUI(false);
        UIBG.SetInfo(GetLangF(13));
        yield return new WaitForEndOfFrame();
        // Saving the server list only after every download has finished means an interrupted run
        // compares against the old list next time.
        ITools.Ins.SaveFileByUTF8(localPath, netFileData.filetxt);
        U8SDKInterface.Instance.SetEvenLog(10005);
        //修改本地
        if (updateOver != null)
        {
            updateOver();
        }
    }

    /// <summary>
    /// Acts only on a state change while downloading. A switch to mobile data stops the update
    /// coroutine. Losing the network also stops the pack HTTP work. Both show a retry button, and
    /// the state is recorded each tick.
    /// </summary>
    void CheckNet()
    {
        if (isDownLoad)
        {
            NetworkReachability Reachability = Application.internetReachability;
            if (Reachability == NetworkReachability.ReachableViaCarrierDataNetwork && LastNetState != NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                StopCoroutine(updateRoutine);
                string infos = GetLangF(12);
                UIBG.SetInfo(infos);
                ShowReBT();
            }
            else if (Reachability == NetworkReachability.NotReachable && LastNetState != NetworkReachability.NotReachable)
            {
                StopCoroutine(updateRoutine);
                PackManager.Instance.StopHttp();
                UIBG.SetInfo(GetLangF(2));
                ShowReBT();
            }
            else
            {
            }
            LastNetState = Reachability;

        }
    }
    #endregion

    #region Man_Fix
    /// <summary>
    /// 热更东东
    /// </summary>
    /// <returns></returns>
    public IEnumerator yieldFixSource(System.Action over)
    {
        // Raises the per-server connection limit to 10 because the DownFileHttp requests below run
        // in parallel.
        UIDownload.ShowUI(true);
        BestHTTP.HTTPManager.MaxConnectionPerServer = 10;
        yield return new WaitForEndOfFrame();

        string netlistPath = SystemConfig.netFileListPath;

        string netLists = string.Empty;


        while (netLists == string.Empty)
        {
            HTTPRequest request = new HTTPRequest(new Uri(netlistPath));
            request.DisableCache = true;
            request.Send();
            yield return StartCoroutine(request);
            if (request.Response != null && request.Response.IsSuccess)
            {
                netLists = request.Response.DataAsText;
            }
        }

        SourcesInfo netFile = new SourcesInfo(netLists, true);

        List<string> updateList = new List<string>();

        //Down file
        int nCount = netFile.VerDic.Count;
        int dCount = 0;
        LastDownCount = 0;
        // Scans every listed file. A missing local file is checked against the streaming-path
        // copy, and if that is absent or its MD5 differs, the file is downloaded. An existing
        // local file is downloaded only when its own MD5 differs.
        foreach (string key in netFile.VerDic.Keys)
        {

            string netMd5 = netFile.VerDic[key].md5;

            //下载修复file
            string fixs = key.Replace("assetbundle", "a");
            UIBG.SetInfo(GetLangF(14) + fixs);

            // 存储文件的路径
            string localfullpath = SystemConfig.ResourceFolder + key;
            string netfullPath = SystemConfig.HotUpdatePath + key;//可能会有冗余

            //如果本地资源不存在
            if (!File.Exists(localfullpath))
            {
                string streamPath = SystemConfig.FileStreamPath + key;
                WWW www = new WWW(streamPath);
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError(www.error + "\n" + streamPath);
                    //释放本包内没有的资源，那就只能下载了
                    DownFileHttp(netfullPath, localfullpath);
                }
                else
                {
                    string localMd5 = ITools.Ins.GetMD5FromBytes(www.bytes, true);
                    if (netMd5 != localMd5)
                    {
                        DownFileHttp(netfullPath, localfullpath);
                    }
                }
            }
            else
            {
                string localMd5 = ITools.Ins.GetMD5FromPath(localfullpath, true);

                if (netMd5 != localMd5)
                {
                    DownFileHttp(netfullPath, localfullpath);
                }
            }
            // The scan fills the first 80% of the bar: 5 of 10 files gives 0.4. The last file is
            // not counted, so LastDownCount keeps the value from the second-to-last file.
            dCount++;
            float value = 0.0f;
            if (dCount < nCount)
            {

                value = 0.8f * dCount / nCount;
                LastDownCount = NeedDownCount;
                UIDownload.SetValue(value);

            }
        }

        // Waits for all downloads, including retries from DownOver, to finish. With LastDownCount
        // 4 and one left, the bar shows 0.2 * 3 / 4 + 0.8 = 0.95.
        while (NeedDownCount > 0)
        {
            if (LastDownCount > 0)
            {
                UIBG.SetInfo(GetLangF(15) + "...");
                float value = 0.2f * (LastDownCount - NeedDownCount) / LastDownCount + 0.8f;
                UIDownload.SetValue(value);
            }
            yield return new WaitForEndOfFrame();
        }
        UIDownload.ShowUI(false);
        if (over != null)
        {
            over();
        }
        Debug.Log("Over");
    }

    /// <summary>
    /// Starts one asynchronous download whose Tag holds the target path; DownOver saves it or
    /// retries.
    /// </summary>
    void DownFileHttp(string netpath, string localPath)
    {
        NeedDownCount++;
        HTTPRequest request = new HTTPRequest(new Uri(netpath), DownOver) { DisableCache = true, Tag = localPath };
        request.Send();
    }

    /// <summary>
    /// Saves the body on success. On any other outcome it logs the state and calls DownFileHttp
    /// again with the same URL and path, so a file is retried without limit and NeedDownCount stays
    /// above zero until it arrives.
    /// </summary>
    void DownOver(HTTPRequest req, HTTPResponse resp)
    {
        NeedDownCount--;
        switch (req.State)
        {
            case HTTPRequestStates.Finished:
                if (resp.IsSuccess)
                {
                    string outfile = (string)req.Tag;
                    Debug.Log("DownOK:" + outfile);
                    ITools.Ins.SaveBytes(outfile, resp.Data);
                }
                else
                {
                    Debug.LogWarning(string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                                                   resp.StatusCode,
                                                   resp.Message,
                                                   resp.DataAsText));
                }
                break;

            // There was an error processing the request.
            case HTTPRequestStates.Error:
                Debug.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                break;

            // The request aborted, initiated by the user.
            case HTTPRequestStates.Aborted:
                Debug.LogWarning("Request Aborted!");
                break;

            // Connecting to the server is timed out.
            case HTTPRequestStates.ConnectionTimedOut:
                Debug.LogError("Connection Timed Out!");
                break;

            // The request didn't finished in the given time.
            case HTTPRequestStates.TimedOut:
                Debug.LogError("Processing the request Timed Out!");
                break;
        }
        if (req.State != HTTPRequestStates.Finished || !resp.IsSuccess)
        {
            DownFileHttp(req.Uri.ToString(), (string)req.Tag);
        }
    }
    #endregion

    #region Man_DownLoad
    /// <summary>
    /// Downloads one file from the hot-update path into the resource folder, polling the request
    /// each frame. It retries until a Finished request with a success status is seen.
    /// </summary>
    IEnumerator DownLoadFile(string fileName)
    {
        HTTPRequestStates state = HTTPRequestStates.Initial;
        while (state != HTTPRequestStates.Finished)
        {
            Debug.Log("Begin DownLoadFile： " + fileName);
            string infile = SystemConfig.HotUpdatePath + fileName;
            string outfile = SystemConfig.ResourceFolder + fileName;
            // removeCode is applied to the save path only; the download URL keeps fileName
            // unchanged.
            outfile = VersionManager.Instance.removeCode(outfile);
            float times = Time.realtimeSinceStartup;
            HTTPRequest request = new HTTPRequest(new Uri(infile), true, (req, resp) =>
            {
            }).Send();

            while (request.State < HTTPRequestStates.Finished) yield return new WaitForEndOfFrame();

            string status = string.Empty;
            state = request.State;
            switch (state)
            {


                case HTTPRequestStates.Finished:
                    if (request.Response.IsSuccess)
                    {
                        status = "Down OK:" + fileName;
                        Debug.Log(fileName + ">>" + (Time.realtimeSinceStartup - times));
                        ITools.Ins.SaveBytes(outfile, request.Response.Data);
                    }
                    else
                    {
                        status = string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                                                       request.Response.StatusCode,
                                                       request.Response.Message,
                                                       request.Response.DataAsText);
                        Debug.LogWarning(status);
                        // A server error is turned into Error so that the outer loop retries
                        // instead of ending.
                        state = HTTPRequestStates.Error;
                    }
                    break;

                // There was an error processing the request.
                case HTTPRequestStates.Error:
                    status = "Request Finished with Error! " + (request.Exception != null ? (request.Exception.Message + "\n" + request.Exception.StackTrace) : "No Exception");
                    Debug.LogError(status);
                    break;

                // The request aborted, initiated by the user.
                case HTTPRequestStates.Aborted:
                    status = "Request Aborted!";
                    Debug.LogWarning(status);
                    break;

                // Connecting to the server is timed out.
                case HTTPRequestStates.ConnectionTimedOut:
                    status = "Connection Timed Out!";
                    Debug.LogError(status);
                    break;

                // The request didn't finished in the given time.
                case HTTPRequestStates.TimedOut:
                    status = "Processing the request Timed Out!";
                    Debug.LogError(status);
                    break;
            }
        }
    }
    #endregion


    /// <summary>
    /// Opens the store page. On non-Android platforms the URL carries the AppId from the server
    /// version data, which requires a completed version check.
    /// </summary>
    public void JumpDownApp()
    {

        string appId = SystemConfig.ServerVersion.AppId;
        string url = "https://itunes.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?id=" + appId;
        if (isAndroid())
        {
            url = "https://play.google.com/store/apps/details?id=com.example.tankgame";
        }
        Debug.Log("OpenUrl: " + url);
        Application.OpenURL(url);
    }

    public void ShowBG(bool isShow)
    {
        UIBG.ShowUI(isShow);
    }

    public void setLabelInfo(string info)
    {
        UIBG.SetInfo(info);
    }

    /// <summary>
    /// The retry button restarts yieldCheckVersion from the beginning and stores it in
    /// updateRoutine, so later stops target the new run.
    /// </summary>
    public void ShowReBT()
    {
        UIBG.ShowBT(true, GetLangF(17), () =>
        {
            StartCoroutine(updateRoutine = yieldCheckVersion());
            UIBG.SetInfo(GetLangF(1) + "...");
            UIBG.ShowBT(false, string.Empty, null);
        });
    }

    public void ShowWarning(bool isactive)
    {
        WinWarning.SetActive(isactive);
    }

    #region Tools
    /// <summary>
    /// Also true for the Windows player, so Awake gives it the same local settings as the editors.
    /// </summary>
    public static bool isEditor()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
            return true;
        if (Application.platform == RuntimePlatform.WindowsPlayer)
            return true;
        if (Application.platform == RuntimePlatform.OSXEditor)
            return true;

        return false;
    }

    public static bool isAndroid()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
            return true;
        if (Application.platform == RuntimePlatform.WindowsPlayer)
            return true;
        if (Application.platform == RuntimePlatform.OSXEditor)
            return true;
        if (Application.platform == RuntimePlatform.Android)
            return true;

        return false;
    }

    /// <summary>
    /// Only the iPhone player returns true.
    /// </summary>
    public static bool isIOS()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
            return false;
        if (Application.platform == RuntimePlatform.OSXEditor)
            return false;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return true;
        return false;
    }

    public static bool isPC()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor) return false;
        if (Application.platform == RuntimePlatform.WindowsPlayer) return false;
        return false;
    }

    /// <summary>
    /// Unknown ids give an empty string, so messages built as text plus "..." show just the dots.
    /// </summary>
    public string GetLangF(int id)
    {
        if (VersionManager.Instance.LangFirst.ContainsKey(id))
        {
            return (string)VersionManager.Instance.LangFirst[id];
        }
        return string.Empty;
    }
    #endregion
}
