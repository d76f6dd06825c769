// The host's part (stands in for the Unity player): `dotnet run --project Player [platform]` plays
// the launcher scene in a work folder outside the repo and prints the info label and the log; on a
// device it prints the dialog and the retry button and clicks on a line typed on the console;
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
        Transform ui = UIRoot.list[0].transform;
        GameObject dialog = ui.Find("PanelOK").gameObject, retry = ui.Find("Panel/WinBG/Button").gameObject;
        UILabel info = ui.Find("Panel/WinBG/LabelInfo").GetComponent<UILabel>();
        // On a device the player answers the dialog and the retry button: a line typed on the console.
        while (Scene.RunUntil(() => started || dialog.activeSelf || retry.activeSelf, 2000) && !started)
        {
            if (dialog.activeSelf)
            {
                Console.WriteLine("Dialog: " + ui.Find("PanelOK/LabelInfo").GetComponent<UILabel>().text + " [OK/Cancel]");
                string answer = Console.ReadLine();
                if (answer == null) break;
                Scene.Click(answer.Trim().ToLower() == "cancel" ? "PanelOK/BtnCancel" : "PanelOK/BtnOK");
            }
            else
            {
                Console.WriteLine("Info label: " + info.text + " [" + ui.Find("Panel/WinBG/Button/Label").GetComponent<UILabel>().text + "]");
                if (Console.ReadLine() == null) break;
                Scene.Click("Panel/WinBG/Button");
            }
        }
        Console.WriteLine("Info label: " + info.text);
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
