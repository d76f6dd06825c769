/*
 * Runs a TextureScroller through frames of the engine loop and checks the offsets it sets, then
 * has Config read a key/value text file, from beside dataPath on the desktop and through Resources
 * on a device.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class WaterTests
{
    [Fact]
    public void FramesScrollTheThreeTexturesWithTime()
    {
        // Clears the objects that earlier tests left behind. Time.time is not reset, so it already
        // holds every frame run before this test.
        EngineLoop.Reset();
        GameObject water = new GameObject("Water");
        Material material = ((Renderer)water.AddComponent(typeof(Renderer))).material;
        water.AddComponent(typeof(TextureScroller));
        for (int i = 0; i < 10; i++) EngineLoop.Frame();

        // The expected offset comes from Time.time rather than from 10 × 0.02, because time
        // carries over between tests; at 0.1 per second, the foam's x moves at a quarter of that
        // rate.
        float offset = Time.time * 0.1f;
        Assert.Equal(-offset, material.GetTextureOffset("_MainTex").y, 5);
        Assert.Equal(0f, material.GetTextureOffset("_MainTex").x);
        Assert.Equal(-offset, material.GetTextureOffset("_BumpMap").y, 5);
        Assert.Equal(offset / 4, material.GetTextureOffset("_FoamTex").x, 5);
        Assert.Equal(offset, material.GetTextureOffset("_FoamTex").y, 5);
    }
}

public class ConfigTests
{
    /// <summary>
    /// Mixes # and ; comments, two sections, = and : separators, a blank line and a line with no
    /// separator, so that every branch of the reader is met.
    /// </summary>
    const string Text = "# comment\n[first]\nServer=one\n; another comment\nPORT:80\n\n[second]\nserver=two\nName=a=b:c\nx\n";

    [Fact]
    public void DesktopReadsTheFileBesideDataPath()
    {
        string work = Launch.NewWork();
        Application.platform = RuntimePlatform.WindowsEditor;
        // dataPath is work/Data while the file sits in work, so on the desktop the file is
        // expected in the parent of dataPath.
        Application.dataPath = Path.Combine(work, "Data");
        File.WriteAllText(Path.Combine(work, "Game.txt"), Text);
        Config config = new Config();
        config.Load("Game");

        // The lookups expect keys that ignore case, a later section's value winning over an
        // earlier one ("two", not "one"), a split at the first separator only, and section names
        // not treated as keys.
        Assert.Equal("two", config.GetNode("SERVER"));
        Assert.Equal("80", config.GetNode("port"));
        Assert.Equal("a=b:c", config.GetNode("name"));
        Assert.Null(config.GetNode("first"));
        Assert.Null(config.GetNode("missing"));
    }

    [Fact]
    public void DeviceReadsResources()
    {
        string work = Launch.NewWork();
        Application.platform = RuntimePlatform.Android;
        Application.dataPath = work;
        Directory.CreateDirectory(Path.Combine(work, "Resources"));
        File.WriteAllText(Path.Combine(work, "Resources", "Game.txt"), Text);
        Config config = new Config();
        config.Load("Game");

        Assert.Equal("two", config.GetNode("server"));
    }
}
