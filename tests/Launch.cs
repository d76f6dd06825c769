/*
 * Helpers for the launcher tests: each start gets a fresh work folder and cleared static state, as
 * a new run of the player would. Frames are driven by hand, and the UI is read back by child paths
 * under the first UIRoot. Every logged message is collected in Log, and the tests use it to tell
 * how far the launcher got.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the launcher as the Player does, each time as a new process of the player would.</summary>
static class Launch
{
    public static readonly List<string> Log = new List<string>();

    static Launch()
    {
        // Subscribed once, in the static constructor, so that each message is recorded a single
        // time; Start empties the list for the next test.
        Application.logMessageReceived += (message, stack, type) => Log.Add(message);
    }

    public static string NewWork()
    {
        string work = Path.Combine(Path.GetTempPath(), "launcher-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(work);
        return work;
    }

    public static Driver Start(string work, RuntimePlatform platform, NetworkReachability net = NetworkReachability.ReachableViaLocalAreaNetwork)
    {
        Log.Clear();
        // These statics would otherwise carry over from an earlier test; an AvailableSize of 0 is
        // what makes the device tests see the low-storage dialog first.
        SystemConfig.ServerVersion = null;
        SystemConfig.AvailableSize = 0;
        SystemConfig.isCheckPack = true;
        SystemConfig.isUseLocalHot = false;
        SystemConfig.VersionSource = "0";
        Application.internetReachability = net;
        Scene.Prepare(work, platform);
        return Scene.Launcher();
    }

    /// <summary>
    /// True once the launcher has logged that it started the game's sources; the tests take this as
    /// the end of a successful launch.
    /// </summary>
    public static bool Started { get { return Log.Contains("SourceProcess started"); } }

    public static bool Run(Func<bool> until) { return Scene.RunUntil(until, 2000); }

    /// <summary>Frames without waiting between them.</summary>
    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) EngineLoop.Frame();
    }

    /// <summary>
    /// Paths go from the first registered UIRoot. If no UIRoot exists, list[0] throws, and a
    /// missing child gives null, so the getters below throw instead of returning a false answer.
    /// </summary>
    public static Transform UI(string path) { return UIRoot.list[0].transform.Find(path); }
    public static string Info { get { return UI("Panel/WinBG/LabelInfo").GetComponent<UILabel>().text; } }
    public static bool RetryShown { get { return UI("Panel/WinBG/Button").gameObject.activeSelf; } }
    public static bool DialogShown { get { return UI("PanelOK").gameObject.activeSelf; } }
    public static string Dialog { get { return UI("PanelOK/LabelInfo").GetComponent<UILabel>().text; } }
    public static string Lang(int id) { return Driver.Instance.GetLangF(id); }
}
