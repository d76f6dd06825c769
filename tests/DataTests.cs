/*
 * Checks the parsing of the file list (SourcesInfo), the version XML (VersionManagerInfo) and
 * version codes (VersionCodeInfo), and the paths that SystemConfig builds for each platform, build
 * type and mode, all by asserting on parsed fields or built strings. The platform and SystemConfig
 * settings are static and are shared with every later test, which works only because the tests run
 * one at a time under the assembly attribute in Launch. Tests that start the launcher go through
 * Launch.Start, which resets SystemConfig's state. Tests that change BuildType by hand set it back
 * to 1, the value the device tests expect.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class SourcesInfoTests
{
    /// <summary>
    /// Any 32 hex digits will do; the lines below only need an md5 field of the expected length.
    /// </summary>
    const string Md5 = "0123456789abcdef0123456789abcdef";

    [Fact]
    public void ListIsKeyedWithoutTheCode()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture writes 1,5 and reads a dot as a group separator, so the scale of 1.5
        // comes out right only if the list is parsed without the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // With true, the first argument is the list's text itself; the one-argument form below
        // reads a file. Each line holds path, md5, scale and code. The first md5 field has extra
        // text after its 32 digits, and the test expects only those 32 digits to be kept.
        SourcesInfo info = new SourcesInfo("lua/main.lua?3," + Md5 + "tail,1.5,3\nDataBin/a.bin," + Md5 + ",2,1", true);

        // Entries are keyed by the path before "?", while downPath keeps the "?3" suffix; a line
        // with no "?" is keyed by its whole path, as the second entry shows.
        VersionInfo main = info.VerDic["lua/main.lua"];
        Assert.Equal("lua/main.lua?3", main.downPath);
        Assert.Equal(Md5, main.md5);
        Assert.Equal(1.5f, main.scale);
        Assert.Equal(3, main.Code);
        Assert.Equal("DataBin/a.bin", info.VerDic["DataBin/a.bin"].key);
        CultureInfo.CurrentCulture = culture;
    }

    [Fact]
    public void ListFromAFileOrNone()
    {
        string path = Path.Combine(Launch.NewWork(), "filelist.txt");
        File.WriteAllText(path, "TankDll.zip?2," + Md5 + ",10,2");

        Assert.Equal(2, new SourcesInfo(path).VerDic["TankDll.zip"].Code);
        // A list file that does not exist gives an empty dictionary, not an exception.
        Assert.Empty(new SourcesInfo(path + ".missing").VerDic);
    }
}

public class VersionTests
{
    /// <summary>
    /// The &amp;amp; in JumpInfo is expected back as a plain &amp;, so the reader must decode XML
    /// entities.
    /// </summary>
    const string Xml = "<Version><id>4.0.0.8</id><Now_HotPath>https://h/</Now_HotPath><AppId>123</AppId><TokenPath>https://t/</TokenPath><JumpInfo>Update &amp; go</JumpInfo></Version>";

    [Fact]
    public void AndroidSkipsAppIdAndIOSReadsItFromAFile()
    {
        // The platform is read when the info is built, so it has to be set before each constructor
        // call.
        Application.platform = RuntimePlatform.Android;
        VersionManagerInfo android = new VersionManagerInfo(Xml, true);
        Assert.Equal("4.0.0.8", android.ToString());
        Assert.Equal("https://h/", android.Now_HotPath);
        Assert.Equal("Update & go", android.JumpInfo);
        // On Android, AppId stays null even though the XML has one; the iOS read below fills it
        // in.
        Assert.Null(android.AppId);
        Assert.False(android.IsDefault());

        string path = Path.Combine(Launch.NewWork(), "Version.xml");
        File.WriteAllText(path, Xml);
        Application.platform = RuntimePlatform.IPhonePlayer;
        VersionManagerInfo ios = new VersionManagerInfo(path);
        Assert.Equal("123", ios.AppId);
        Assert.Equal("https://t/", ios.TokenPath);
    }

    [Fact]
    public void TextThatIsNotXmlIsDefault()
    {
        Application.platform = RuntimePlatform.Android;
        // Text that is not XML and a path with no file both give the default info, so a failed
        // fetch never passes for a real version.
        Assert.True(new VersionManagerInfo("404 not found", true).IsDefault());
        Assert.True(new VersionManagerInfo("/no/such/Version.xml").IsDefault());
    }

    [Fact]
    public void ServerVersionDecidesTheApp()
    {
        VersionCodeInfo local = new VersionCodeInfo("4.0.0.7");
        Assert.Equal(1, local.isNeedDownApp(new VersionCodeInfo("4.0.1.0")));
        Assert.Equal(-1, local.isNeedDownApp(new VersionCodeInfo("4.0.0.6")));
        Assert.Equal(0, local.isNeedDownApp(new VersionCodeInfo("4.0.0.7")));
        Assert.Equal(-1, new VersionCodeInfo("3.9.9.9").Compare(new VersionCodeInfo("4.0.0.0")));
    }
}

public class SystemConfigTests
{
    /// <summary>
    /// The download base that SystemConfig is expected to build version and list paths on.
    /// </summary>
    const string Site = "https://downloads.example/nocache/";

    [Fact]
    public void FoldersPerPlatform()
    {
        string work = Launch.NewWork();
        Launch.Start(work, RuntimePlatform.WindowsEditor);
        Assert.Equal(Application.dataPath + "/../AssetsResources/4.0.0.7/", SystemConfig.ResourceFolder);
        Assert.Equal("file://" + Application.streamingAssetsPath + "/AssetsResources/", SystemConfig.FileStreamPath);

        // The platform is changed after Start, so these properties must read it on each access
        // rather than once.
        Application.platform = RuntimePlatform.Android;
        Assert.Equal(Application.persistentDataPath + "/AssetsResources/4.0.0.7/lua/", SystemConfig.LuaPath);
        Assert.Equal(Application.streamingAssetsPath + "/AssetsResources/", SystemConfig.FileStreamPath);
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Equal(Application.persistentDataPath + "/AssetsResources/", SystemConfig.ResourceParentFolder);
    }

    [Fact]
    public void VersionPathPerPlatformAndBuildType()
    {
        Application.platform = RuntimePlatform.Android;
        SystemConfig.BuildType = 0;
        Assert.Equal(Site + "AndroidVersion/Version_4.0.0.7.xml", SystemConfig.VersionPath);
        SystemConfig.BuildType = 2;
        Assert.Equal(Site + "AndroidVersion/TestVersion_4.0.0.7.xml", SystemConfig.VersionPath);
        Application.platform = RuntimePlatform.IPhonePlayer;
        SystemConfig.BuildType = 3;
        Assert.Equal(Site + "IOSVersion/TVersion_4.0.0.7.xml", SystemConfig.VersionPath);
        SystemConfig.BuildType = 0;
        Assert.Equal(Site + "AndroidVersion/TestVersion_4.0.0.7.xml", SystemConfig.VersionPath);
        // BuildType is static; it goes back to 1 so that later tests see the build they expect.
        SystemConfig.BuildType = 1;
    }

    [Fact]
    public void FileListAndHotPathFollowExamineMode()
    {
        Driver driver = Launch.Start(Launch.NewWork(), RuntimePlatform.Android);
        // ServerVersion is set by hand, so the hot path comes straight from this XML's Now_HotPath
        // or Exa_HotPath.
        SystemConfig.ServerVersion = new VersionManagerInfo("<v><id>4.0.0.7</id><Now_HotPath>now/</Now_HotPath><Exa_HotPath>exa/</Exa_HotPath></v>", true);
        Assert.Equal(Site + "AndroidVersion/filelist_4.0.0.7.txt", SystemConfig.netFileListPath);
        Assert.Equal("now/", SystemConfig.HotUpdatePath);

        // Examine mode switches to a list with no version in its name and to the Exa hot path;
        // BuildType 2 then takes priority and gives the Testfilelist name.
        driver.isUseExamine = true;
        Assert.Equal(Site + "AndroidVersion/Exfilelist.txt", SystemConfig.netFileListPath);
        Assert.Equal("exa/", SystemConfig.HotUpdatePath);
        SystemConfig.BuildType = 2;
        Assert.Equal(Site + "AndroidVersion/Testfilelist_4.0.0.7.txt", SystemConfig.netFileListPath);
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Equal(Site + "IOSVersion/Testfilelist_4.0.0.7.txt", SystemConfig.netFileListPath);
        SystemConfig.BuildType = 1;

        // With the local hot flag on, HotUpdatePath is expected to be LocalHotPath whatever the
        // server version says.
        SystemConfig.isUseLocalHot = true;
        Assert.Equal(SystemConfig.LocalHotPath, SystemConfig.HotUpdatePath);
        SystemConfig.isUseLocalHot = false;
        SystemConfig.ServerVersion = null;
        Application.platform = RuntimePlatform.WindowsEditor;
        Assert.Equal("http://downloads.example/Android4.0.0.3/", SystemConfig.HotUpdatePath);
    }
}
