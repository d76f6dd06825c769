/*
 * End-to-end runs of the launcher. Each test puts a version file, file lists and hot files on the
 * Site fixture, starts the launcher on Android, iOS or in the editor, and drives it with frames
 * and clicks. It then checks the shown text, the log lines and the files left in the resource
 * folder. Every start uses a new work folder, so no PlayerPrefs or downloads from an earlier run
 * are seen.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The launcher on an Android or iOS device, BuildType 1, against the download site stand-in.</summary>
public class LauncherDeviceTests : IClassFixture<Site>
{
    /// <summary>
    /// Matches Now_HotPath in the published version, so the list's hot entries are fetched from the
    /// site's hot/ folder.
    /// </summary>
    const string Hot = "https://downloads.example/hot/";
    const string Lists = "nocache/AndroidVersion/";
    const string IOSLists = "nocache/IOSVersion/";

    static string Streamed(string key)
    {
        // The copy that ships with the player; list lines built from these bytes carry the same
        // md5, so the launcher has nothing to fetch for them.
        return Application.streamingAssetsPath + "/AssetsResources/" + key;
    }

    /// <summary>The version file with the server's id, and a file list at each list path.</summary>
    static string Publish(string id, byte[] pack, string lists = Lists)
    {
        Site.Serve();
        Site.Put(lists + "Version_4.0.0.7.xml", "<Version><id>" + id + "</id><Now_HotPath>" + Hot + "</Now_HotPath><Exa_HotPath>https://downloads.example/exa/</Exa_HotPath><AppId>123456</AppId><JumpInfo>A new version is out</JumpInfo></Version>");
        // Pack1 and the lua and item files come from the site; the other three match the shipped
        // copies. The highest code in the list is 5.
        string list = string.Join("\n",
            ContentBuild.Line("Pack/Pack1.pack?1", Site.Put("hot/Pack/Pack1.pack", pack), 1),
            ContentBuild.Line("TankDll.zip?1", File.ReadAllBytes(Streamed("TankDll.zip")), 1),
            ContentBuild.Line("TankUILayOut.zip?1", File.ReadAllBytes(Streamed("TankUILayOut.zip")), 1),
            ContentBuild.Line("DataBin/bin.pack?1", File.ReadAllBytes(Streamed("DataBin/bin.pack")), 1),
            ContentBuild.Line("lua/lua.pack?3", Site.Put("hot/lua/lua.pack", "-- lua pack 3"), 3),
            ContentBuild.Line("DataBin/item.bin?5", Site.Put("hot/DataBin/item.bin", "item"), 5));
        Site.Put(lists + "filelist_4.0.0.7.txt", list);
        // The examine list has only Pack1 and Exam.bin, so a test can tell which of the two lists
        // was loaded.
        Site.Put(lists + "Exfilelist.txt", ContentBuild.Line("Pack/Pack1.pack?1", pack, 1) + "\n" + ContentBuild.Line("Exam.bin", new byte[1], 1));
        return list;
    }

    static bool Downloaded(string name)
    {
        // A download counts as started once a log line names both DownLoadFile and the file.
        return Launch.Log.Exists(m => m.Contains("DownLoadFile") && m.Contains(name));
    }

    [Fact]
    public void NoNetworkShowsMessage2AndRetry()
    {
        Launch.Start(Launch.NewWork(), RuntimePlatform.Android, NetworkReachability.NotReachable);
        Assert.True(Launch.Run(() => Launch.Info == Launch.Lang(2)));
        Assert.True(Launch.RetryShown);
    }

    [Fact]
    public void UnreachableSiteShowsMessage4AndRetry()
    {
        Site.Stop();
        Launch.Start(Launch.NewWork(), RuntimePlatform.Android);
        Assert.True(Launch.Run(() => Launch.Info == Launch.Lang(4)));
        Assert.True(Launch.RetryShown);
    }

    [Fact]
    public void ServerVersionPicksForceUpdateOrExamineMode()
    {
        Launch.Start(Launch.NewWork(), RuntimePlatform.Android);
        Publish("4.0.0.8", Site.Pack(1));
        Assert.True(Launch.Run(() => Launch.DialogShown));
        Assert.Equal("A new version is out", Launch.Dialog);
        Scene.Click("PanelOK/BtnOK");
        // Clicking OK on Android is expected to open the store page, not to go on with the update.
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.tankgame", Launch.Log);

        Driver driver = Launch.Start(Launch.NewWork(), RuntimePlatform.Android);
        Publish("4.0.0.6", Site.Pack(1));
        // A second Start in a new folder starts over, so the older server id now puts the launcher
        // in examine mode.
        Assert.True(Launch.Run(() => driver.netFileData != null));
        Assert.True(driver.isUseExamine);
        Assert.True(driver.netFileData.VerDic.ContainsKey("Exam.bin"));
    }

    [Fact]
    public void UpdateDownloadsPack1AndWhatChangedThenLoadsTheScripts()
    {
        // Mobile data and an AvailableSize of 0 from Launch.Start come first: the storage dialog
        // appears, then message 12, and the dialog's OK fills in the free size.
        Launch.Start(Launch.NewWork(), RuntimePlatform.Android, NetworkReachability.ReachableViaCarrierDataNetwork);
        byte[] pack = Site.Pack(1000);
        string list = Publish("4.0.0.7", pack);
        Assert.True(Launch.Run(() => Launch.DialogShown));
        Assert.Equal("Insufficient storage space for device storage!", Launch.Dialog);
        Assert.True(Launch.Run(() => Launch.Info == Launch.Lang(12)));
        Scene.Click("PanelOK/BtnOK");
        Assert.True(SystemConfig.AvailableSize > 0);
        Scene.Click("Panel/WinBG/Button");
        Assert.True(Launch.Run(() => Launch.DialogShown));
        // The size to download, about a thousand bytes, shows as 0.00MB in place of "lens".
        Assert.Equal(Launch.Lang(6).Replace("lens", "0.00MB"), Launch.Dialog);
        Scene.Click("PanelOK/BtnOK");
        Assert.True(Launch.Run(() => Launch.Started));

        string folder = SystemConfig.ResourceFolder;
        // No Pack1.pack file is expected after the update, only the GameCenter asset bundle in the
        // resource folder and the pack's md5 saved under LocalPack1md5.
        Assert.False(File.Exists(folder + "Pack/Pack1.pack"));
        Assert.True(File.Exists(folder + "UI/Texture/General/GameCenter.assetbundle"));
        Assert.Equal(ITools.Ins.GetMD5FromBytes(pack, true), PlayerPrefs.GetString("LocalPack1md5"));
        Assert.Equal("-- lua pack 3", File.ReadAllText(folder + "lua/lua.pack"));
        Assert.Equal("item", File.ReadAllText(folder + "DataBin/item.bin"));
        // Only files whose md5 differs from the shipped copies are downloaded; the saved list is
        // the published one, and VersionSource ends as 5, the list's highest code.
        Assert.False(Downloaded("TankDll") || Downloaded("bin.pack"));
        Assert.Equal(list, File.ReadAllText(folder + "filelist.txt"));
        Assert.Equal("5", SystemConfig.VersionSource);
    }

    [Fact]
    public void ErrorResponsesAreNotTakenForTheVersionTheListOrAFile()
    {
        Launch.Start(Launch.NewWork(), RuntimePlatform.Android);
        byte[] pack = Site.Pack(1);
        string list = Publish("4.0.0.7", pack);
        // Without the version file, the site's error reply must lead to message 4 rather than be
        // read as a version.
        File.Delete(Path.Combine(Site.Folder, Lists + "Version_4.0.0.7.xml"));
        Assert.True(Launch.Run(() => Launch.Info == Launch.Lang(4)));

        Publish("4.0.0.7", pack);
        File.Delete(Path.Combine(Site.Folder, Lists + "filelist_4.0.0.7.txt"));
        File.Delete(Path.Combine(Site.Folder, "hot/DataBin/item.bin"));
        Scene.Click("Panel/WinBG/Button");
        // While the list is missing, event 10003 is logged again and again; more than one shows
        // that the launcher keeps trying.
        Assert.True(Launch.Run(() => Launch.Log.FindAll(m => m == "U8SDK event 10003").Count > 1));
        Site.Put(Lists + "filelist_4.0.0.7.txt", list);
        Assert.True(Launch.Run(() => Launch.DialogShown));
        Scene.Click("PanelOK/BtnOK");
        Scene.Click("Panel/WinBG/Button");
        // The missing item.bin gives repeated "server sent an error" lines and no start; once the
        // file is back, the saved copy holds the real content, not an error page.
        Assert.True(Launch.Run(() => Launch.Log.FindAll(m => m.Contains("server sent an error")).Count > 1));
        Assert.False(Launch.Started);
        Site.Put("hot/DataBin/item.bin", "item");
        Assert.True(Launch.Run(() => Launch.Started));
        Assert.Equal("item", File.ReadAllText(SystemConfig.ResourceFolder + "DataBin/item.bin"));
    }

    [Fact]
    public void IOSOpensTheAppStoreOrStartsTheScriptsInThePlayer()
    {
        Launch.Start(Launch.NewWork(), RuntimePlatform.IPhonePlayer);
        Publish("4.0.0.8", Site.Pack(1), IOSLists);
        Assert.True(Launch.Run(() => Launch.DialogShown));
        Assert.Equal("A new version is out", Launch.Dialog);
        Scene.Click("PanelOK/BtnOK");
        // On iOS the App Store link is built from the published AppId, 123456, which Android
        // skips.
        Assert.Contains("OpenURL: https://itunes.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?id=123456", Launch.Log);

        Launch.Start(Launch.NewWork(), RuntimePlatform.IPhonePlayer);
        Publish("4.0.0.7", Site.Pack(1), IOSLists);
        Assert.True(Launch.Run(() => Launch.DialogShown));
        Scene.Click("PanelOK/BtnOK");
        Scene.Click("Panel/WinBG/Button");
        Assert.True(Launch.Run(() => Launch.Started));
        // With the same version, the iOS run goes on to load the lua pack from LuaPath and start
        // without any logged exception.
        Assert.Equal("-- lua pack 3", File.ReadAllText(SystemConfig.LuaPath + "lua.pack"));
        Assert.DoesNotContain(Launch.Log, m => m.Contains("Exception"));
        Assert.Equal("GetItemByLua(7)", Driver.Instance.getUtilReflect("GetItemByLua", new object[] { 7 }));
    }

    [Fact]
    public void LocalHotServerGivesBinAndLuaPacks()
    {
        Site.Serve();
        Site.Put("localhot/DataBin/bin.pack", "local bin");
        Site.Put("localhot/lua/lua.pack", "local lua");
        Launch.Start(Launch.NewWork(), RuntimePlatform.WindowsEditor);
        // Set after Launch.Start, which turns local hot off, and before any frame runs, so the
        // launcher reads both bin and lua packs from this local address.
        SystemConfig.isUseLocalHot = true;
        SystemConfig.LocalHotPath = "http://127.0.0.1/localhot/";
        Assert.True(Launch.Run(() => Launch.Started));

        Assert.Equal("local bin", File.ReadAllText(SystemConfig.ResourceFolder + "DataBin/bin.pack"));
        Assert.Equal("local lua", File.ReadAllText(SystemConfig.LuaPath + "lua.pack"));
    }

    [Fact]
    public void RepairDownloadsWhatDiffersOrIsMissing()
    {
        Driver driver = Launch.Start(Launch.NewWork(), RuntimePlatform.WindowsEditor);
        Assert.True(Launch.Run(() => Launch.Started));
        Site.Serve();
        Site.Put(Lists + "filelist_4.0.0.7.txt", string.Join("\n",
            ContentBuild.Line("TankDll.zip?1", File.ReadAllBytes(Streamed("TankDll.zip")), 1),
            ContentBuild.Line("lua/lua.pack?2", Site.Put("Android4.0.0.3/lua/lua.pack", "fixed"), 2),
            ContentBuild.Line("DataBin/new.bin?2", Site.Put("Android4.0.0.3/DataBin/new.bin", "new"), 2)));
        bool over = false;
        driver.StartCoroutine(driver.yieldFixSource(() => over = true));
        Assert.True(Launch.Run(() => over));

        Assert.Equal("fixed", File.ReadAllText(SystemConfig.LuaPath + "lua.pack"));
        Assert.Equal("new", File.ReadAllText(SystemConfig.ResourceFolder + "DataBin/new.bin"));
        // TankDll matches its local md5, so no DownOK line may name it.
        Assert.DoesNotContain(Launch.Log, m => m.StartsWith("DownOK:") && m.Contains("TankDll"));
    }

    [Fact]
    public void NetworkChangesDuringTheDownloadStopIt()
    {
        Launch.Start(Launch.NewWork(), RuntimePlatform.Android);
        // 64 << 20 is 67,108,864 bytes, large enough that the download is still running when the
        // network changes below.
        Publish("4.0.0.7", Site.Pack(64 << 20));
        Assert.True(Launch.Run(() => Launch.DialogShown));
        Scene.Click("PanelOK/BtnOK");
        Scene.Click("Panel/WinBG/Button");
        Assert.True(Launch.Run(() => Launch.Info == Launch.Lang(21) + "..."));

        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        // A switch to mobile data stops the download with message 12, and losing the network shows
        // message 2; both leave the retry button up.
        Launch.Frames(30);
        Assert.Equal(Launch.Lang(12), Launch.Info);
        Assert.True(Launch.RetryShown);
        Application.internetReachability = NetworkReachability.NotReachable;
        Launch.Frames(30);
        Assert.Equal(Launch.Lang(2), Launch.Info);
        Assert.True(Launch.RetryShown);

        // Runs on without a goal so that any late writes would land; no half pack may remain, and
        // LocalPack1md5 stays unset, read here with "0" as the default.
        Scene.RunUntil(() => false, 200);
        Assert.False(File.Exists(SystemConfig.ResourceFolder + "Pack/Pack1.pack"));
        Assert.Equal("0", PlayerPrefs.GetString("LocalPack1md5", "0"));
    }

    [Fact]
    public void MobileDataDuringTheFilesStopsTheUpdateUntilRetry()
    {
        Launch.Start(Launch.NewWork(), RuntimePlatform.Android);
        Publish("4.0.0.7", Site.Pack(1));
        // A 64 MB item.bin is still downloading when mobile data comes on, so the switch meets the
        // launcher in the file stage.
        Site.Put("hot/DataBin/item.bin", new byte[64 << 20]);
        Assert.True(Launch.Run(() => Launch.DialogShown));
        Scene.Click("PanelOK/BtnOK");
        Scene.Click("Panel/WinBG/Button");
        Assert.True(Launch.Run(() => Downloaded("item.bin")));

        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Launch.Frames(30);
        // The log line with ">>" for item.bin shows where the update stopped; the launcher must
        // not start until the retry button is clicked.
        Assert.True(Launch.Run(() => Launch.Log.Exists(m => m.StartsWith("DataBin/item.bin?5>>"))));
        Launch.Frames(10);
        Assert.False(Launch.Started);
        Assert.Equal(Launch.Lang(12), Launch.Info);
        Scene.Click("Panel/WinBG/Button");
        Assert.True(Launch.Run(() => Launch.Started));
    }
}
