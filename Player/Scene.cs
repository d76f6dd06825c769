// The host's part (stands in for the Unity player and its scene files): lays out the launcher scene
// with the UI objects that Driver.Start and the F_* windows look up, no art, and a GameObject with Driver.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Scene
{
    /// <summary>
    /// A new start: an empty scene, the platform, and the engine's folders under work, with the
    /// project's Resources under dataPath and the content in StreamingAssets; on iOS, the game's scripts.
    /// </summary>
    public static void Prepare(string work, RuntimePlatform platform)
    {
        EngineLoop.Reset();
        Application.platform = platform;
        Application.dataPath = Path.Combine(work, "Data");
        Application.persistentDataPath = Path.Combine(work, "Persistent");
        Application.streamingAssetsPath = Path.Combine(work, "Data", "StreamingAssets");
        string resources = Path.Combine(Application.dataPath, "Resources");
        Directory.CreateDirectory(resources);
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources")))
            File.Copy(file, Path.Combine(resources, Path.GetFileName(file)), true);
        ContentBuild.Write(Application.streamingAssetsPath);
        // An iOS build has the game's scripts compiled into the player: LoadScript loads none there.
        if (platform == RuntimePlatform.IPhonePlayer) Assembly.Load("TankUILayOut");
    }

    public static Driver Launcher()
    {
        GameObject root = new GameObject("UI Root");
        root.AddComponent(typeof(UIRoot));
        GameObject panel = Child(root, "Panel", null);
        GameObject bg = Child(panel, "WinBG", typeof(F_BG));
        Child(bg, "LabelInfo", typeof(UILabel));
        Child(Child(bg, "Button", null), "Label", typeof(UILabel));
        Child(Child(panel, "WinDownLoad", typeof(F_DownLoad)), "Slider", typeof(UISlider));
        Child(panel, "WinWarning", null);
        GameObject ok = Child(root, "PanelOK", typeof(F_WinOK));
        Child(ok, "LabelInfo", typeof(UILabel));
        Child(ok, "BtnOK", null);
        Child(ok, "BtnCancel", null);
        Child(root, "PanelBlack", typeof(UIPanel));
        return (Driver)new GameObject("Driver").AddComponent(typeof(Driver));
    }

    static GameObject Child(GameObject parent, string name, Type component)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        if (component != null) go.AddComponent(component);
        return go;
    }

    /// <summary>A player's click on a button of the scene, by its path under the UI root.</summary>
    public static void Click(string path)
    {
        GameObject button = UIRoot.list[0].transform.Find(path).gameObject;
        UIEventListener.Get(button).onClick(button);
    }

    /// <summary>Runs frames until done() or the frame limit, letting the network work between them.</summary>
    public static bool RunUntil(Func<bool> done, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineLoop.Frame();
            if (done()) return true;
            System.Threading.Thread.Sleep(5);
        }
        return false;
    }
}
