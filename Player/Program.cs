// The host's part (stands in for the Unity player): `dotnet run --project Player [platform]` plays
// the launcher scene in a work folder outside the repo and prints the info label and the log;
// `dotnet run --project Player -- water` plays a water object and prints its texture offsets.
using System;
using System.IO;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "water") return Water();

        RuntimePlatform platform = args.Length > 0 ? Enum.Parse<RuntimePlatform>(args[0]) : RuntimePlatform.WindowsEditor;
        bool started = false;
        Application.logMessageReceived += (message, stack, type) => started |= message == "SourceProcess started";
        Scene.Prepare(Path.Combine(Path.GetTempPath(), "launcher-player"), platform);
        Scene.Launcher();
        Scene.RunUntil(() => started, 2000);
        Console.WriteLine("Info label: " + UIRoot.list[0].transform.Find("Panel/WinBG/LabelInfo").GetComponent<UILabel>().text);
        return started ? 0 : 1;
    }

    static int Water()
    {
        GameObject water = new GameObject("Water");
        Material material = ((Renderer)water.AddComponent(typeof(Renderer))).material;
        water.AddComponent(typeof(TextureScroller));
        for (int i = 0; i < 5; i++)
        {
            EngineLoop.Frame();
            Console.WriteLine("t=" + Time.time.ToString("0.00") + " _MainTex " + material.GetTextureOffset("_MainTex") + " _BumpMap " + material.GetTextureOffset("_BumpMap") + " _FoamTex " + material.GetTextureOffset("_FoamTex"));
        }
        return 0;
    }
}
