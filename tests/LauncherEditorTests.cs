/*
 * Runs the launcher twice on one work folder in the Windows editor. The first start must export
 * the packed files, record the version and load the script assembly. The second start must reuse
 * them: it is not a new client, main.lua runs, and the edited lua.pack is left alone.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LauncherEditorTests
{
    static readonly string[] Exported = { "filelist.txt", "lua/lua.pack", "DataBin/bin.pack", "TankDll.zip", "TankUILayOut.zip" };

    [Fact]
    public void FirstStartExportsAndLoadsTheScriptsSecondStartIsNoNewClient()
    {
        string work = Launch.NewWork();
        Driver driver = Launch.Start(work, RuntimePlatform.WindowsEditor);
        Assert.True(Launch.Run(() => Launch.Started));
        foreach (string file in Exported) Assert.True(File.Exists(SystemConfig.ResourceFolder + file), file);
        Assert.Equal("4.0.0.7", PlayerPrefs.GetString("LastVersion"));
        Assert.NotNull(driver.AScript.GetType("SourceProcess"));
        // The version table read from the exported file list holds four entries.
        Assert.Equal(4, driver.netFileData.VerDic.Count);

        // Overwriting lua.pack shows whether the second start exports again. Writing main.lua
        // gives that start a script whose log line can be awaited.
        File.WriteAllText(SystemConfig.ResourceFolder + "lua/lua.pack", "changed");
        File.WriteAllText(SystemConfig.LuaPath + "main.lua", "Util.Log('main ' .. Util.GetVersion())");
        Launch.Start(work, RuntimePlatform.WindowsEditor);
        Assert.False(Driver.Instance.isNewClient());
        Assert.True(Launch.Run(() => Launch.Log.Contains("main 4.0.0.7.0")));
        // The text written before the second start is still there, so the export was not repeated.
        Assert.Equal("changed", File.ReadAllText(SystemConfig.ResourceFolder + "lua/lua.pack"));
    }
}
