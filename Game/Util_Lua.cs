/*
 * Static entry points for Lua: direct wrappers over PlayerPrefs, Debug logging and GC.Collect;
 * values built from Driver and SystemConfig; and forwarders that pack their parameters, in order,
 * into an object array and pass it with a name string to Driver.Instance. Forwarders that return
 * something call getUtilReflect and hand back its object as received; the rest call
 * setUtilReflect. The name is a string literal matching the method, so renaming a C# method leaves
 * the looked-up name as it was, while changing the literal or the order of the arguments changes
 * what the receiving side gets.
 */
using System;
using UnityEngine;

/// <summary>
/// The helpers that UtilWrap binds into Lua as Util. Preferences, paths, the version and the log are
/// kept here; every other member hands its arguments on unchanged to the game's UtilReflect, under
/// its own name.
/// </summary>
public class Util_Lua
{
    /// <summary>
    /// Asks Driver.isIOS on every read; nothing is cached.
    /// </summary>
    public static bool isApplePlatform
    {
        get
        {
            return Driver.isIOS();
        }
    }

    /// <summary>
    /// Unity keeps PlayerPrefs writes in memory until they are saved, for example on quit;
    /// PlayerPrefs.Save is not called here.
    /// </summary>
    public static void Prefs_SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// PlayerPrefs returns defaultValue when the key has never been stored.
    /// </summary>
    public static int Prefs_GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void Prefs_SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static string Prefs_GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    /// <summary>
    /// Plain concatenation with no separator added: name is appended directly to
    /// SystemConfig.LuaPath, so any separator between them must already end LuaPath or begin name.
    /// </summary>
    public static string LuaPath(string name)
    {
        return SystemConfig.LuaPath + name;
    }

    public static object GetVersion()
    {
        // Joins the two with a dot, so an app code of 3 and a source version of 12 give "3.12";
        // the string is returned typed as object.
        return SystemConfig.VersionCodeApp + "." + SystemConfig.VersionSource;
    }

    public static void Log(string str)
    {
        Debug.Log(str);
    }

    public static void LogWarning(string str)
    {
        Debug.LogWarning(str);
    }

    public static void LogError(string str)
    {
        Debug.LogError(str);
    }

    /// <summary>
    /// GC.Collect forces a collection of the managed heap only; Unity assets stay loaded unless
    /// they are unloaded separately.
    /// </summary>
    public static void ClearMemory()
    {
        GC.Collect();
    }

    public static object isGuideModeExtraByLua(int id)
    {
        // The int is boxed into the array, and the object from getUtilReflect is returned uncast,
        // so Lua receives whatever type comes back, null included.
        return Driver.Instance.getUtilReflect("isGuideModeExtraByLua", new object[] { id });
    }

    /// <summary>
    /// The pointer goes through as an IntPtr value; nothing here reads it.
    /// </summary>
    public static void GetGuideTipByLua(IntPtr L)
    {
        Driver.Instance.setUtilReflect("GetGuideTipByLua", new object[] { L });
    }

    public static void RequestDataByLua(int a, int b, int c, int d, int e, int f)
    {
        // The six ints go in parameter order, a to f; the receiving side sees them only by
        // position.
        Driver.Instance.setUtilReflect("RequestDataByLua", new object[] { a, b, c, d, e, f });
    }

    public static object GetVipPackItem(int id)
    {
        return Driver.Instance.getUtilReflect("GetVipPackItem", new object[] { id });
    }

    public static void CheckNoticeMenuByLua(int id, int state)
    {
        Driver.Instance.setUtilReflect("CheckNoticeMenuByLua", new object[] { id, state });
    }

    public static void ShowTipsByLua(string tips)
    {
        Driver.Instance.setUtilReflect("ShowTipsByLua", new object[] { tips });
    }

    public static void SaveNoticeDataByLua(int id)
    {
        Driver.Instance.setUtilReflect("SaveNoticeDataByLua", new object[] { id });
    }

    public static object isActiveOpenByLua(int id)
    {
        return Driver.Instance.getUtilReflect("isActiveOpenByLua", new object[] { id });
    }

    public static object GetBaseDataByID(int id)
    {
        return Driver.Instance.getUtilReflect("GetBaseDataByID", new object[] { id });
    }

    public static object GetItemByLua(int id)
    {
        return Driver.Instance.getUtilReflect("GetItemByLua", new object[] { id });
    }

    /// <summary>
    /// Methods with no parameters pass an empty array rather than null.
    /// </summary>
    public static void HideMenuByLua()
    {
        Driver.Instance.setUtilReflect("HideMenuByLua", new object[0]);
    }

    public static object GetPlayerData()
    {
        return Driver.Instance.getUtilReflect("GetPlayerData", new object[0]);
    }

    public static object GetPlayerIsPayFirst()
    {
        return Driver.Instance.getUtilReflect("GetPlayerIsPayFirst", new object[0]);
    }

    public static object GetPlayerBPayFirst()
    {
        return Driver.Instance.getUtilReflect("GetPlayerBPayFirst", new object[0]);
    }

    public static void RegisterMessageID(int id)
    {
        Driver.Instance.setUtilReflect("RegisterMessageID", new object[] { id });
    }

    public static void CreatTipsByLua(IntPtr L)
    {
        Driver.Instance.setUtilReflect("CreatTipsByLua", new object[] { L });
    }

    public static void ClearTipsByLua()
    {
        Driver.Instance.setUtilReflect("ClearTipsByLua", new object[0]);
    }

    /// <summary>
    /// GameObject arguments are passed as references alongside the boxed ints.
    /// </summary>
    public static void AddNPCAinmByLua(int id, int anim, UnityEngine.GameObject parent)
    {
        Driver.Instance.setUtilReflect("AddNPCAinmByLua", new object[] { id, anim, parent });
    }

    public static void LoadLuckRound(string name, string path, int id, UnityEngine.GameObject parent)
    {
        Driver.Instance.setUtilReflect("LoadLuckRound", new object[] { name, path, id, parent });
    }

    public static void EffectGoldFall()
    {
        Driver.Instance.setUtilReflect("EffectGoldFall", new object[0]);
    }

    public static void EffectGemFall()
    {
        Driver.Instance.setUtilReflect("EffectGemFall", new object[0]);
    }

    /// <summary>
    /// Mixed types, the floats included, are boxed in parameter order, and the returned object is
    /// passed on unchanged.
    /// </summary>
    public static object AddEffectToPanelByLua(string name, UnityEngine.GameObject parent, int depth, int layer, float x, float y)
    {
        return Driver.Instance.getUtilReflect("AddEffectToPanelByLua", new object[] { name, parent, depth, layer, x, y });
    }

    public static void ShowGetItemWin(int id, int count)
    {
        Driver.Instance.setUtilReflect("ShowGetItemWin", new object[] { id, count });
    }

    public static void ShowBookResult(int id, string result)
    {
        Driver.Instance.setUtilReflect("ShowBookResult", new object[] { id, result });
    }

    public static void PluginsLoadByLua(bool isLoad)
    {
        Driver.Instance.setUtilReflect("PluginsLoadByLua", new object[] { isLoad });
    }

    public static void ShowPackContentByLua(UnityEngine.GameObject parent, int id)
    {
        Driver.Instance.setUtilReflect("ShowPackContentByLua", new object[] { parent, id });
    }

    /// <summary>
    /// Eight positional ints, a through h.
    /// </summary>
    public static void ShowRobBuyByLua(int a, int b, int c, int d, int e, int f, int g, int h)
    {
        Driver.Instance.setUtilReflect("ShowRobBuyByLua", new object[] { a, b, c, d, e, f, g, h });
    }

    public static void ClearBookResultByLua()
    {
        Driver.Instance.setUtilReflect("ClearBookResultByLua", new object[0]);
    }

    public static void LoadingPlaySoundUIByLua(int id)
    {
        Driver.Instance.setUtilReflect("LoadingPlaySoundUIByLua", new object[] { id });
    }

    public static object GetProgressStrByLua(int id)
    {
        return Driver.Instance.getUtilReflect("GetProgressStrByLua", new object[] { id });
    }

    public static void LoadSourceDofunc(IntPtr L)
    {
        Driver.Instance.setUtilReflect("LoadSourceDofunc", new object[] { L });
    }

    public static void LoadOtherSourceDofunc(IntPtr L)
    {
        Driver.Instance.setUtilReflect("LoadOtherSourceDofunc", new object[] { L });
    }

    public static object LoadUIAtlat(string name)
    {
        return Driver.Instance.getUtilReflect("LoadUIAtlat", new object[] { name });
    }

    public static object GetUIObj(string name)
    {
        return Driver.Instance.getUtilReflect("GetUIObj", new object[] { name });
    }

    public static void ReleaseUnUseUIToLua(string name)
    {
        Driver.Instance.setUtilReflect("ReleaseUnUseUIToLua", new object[] { name });
    }

    /// <summary>
    /// Both strings are passed in order, and nothing is returned to Lua.
    /// </summary>
    public static void GetCurrentLuaUI(string name, string ui)
    {
        Driver.Instance.setUtilReflect("GetCurrentLuaUI", new object[] { name, ui });
    }

    public static void SetEffectData(UnityEngine.GameObject from, UnityEngine.GameObject to, int id, int type, float time)
    {
        Driver.Instance.setUtilReflect("SetEffectData", new object[] { from, to, id, type, time });
    }

    public static void CreatLightningEffect(UnityEngine.GameObject from, UnityEngine.GameObject to, int id, int type)
    {
        Driver.Instance.setUtilReflect("CreatLightningEffect", new object[] { from, to, id, type });
    }

    public static object isModelOpen(int id)
    {
        return Driver.Instance.getUtilReflect("isModelOpen", new object[] { id });
    }

    public static void ToDoSomethingByLua(int id)
    {
        Driver.Instance.setUtilReflect("ToDoSomethingByLua", new object[] { id });
    }

    /// <summary>
    /// The only forwarder that casts its result: the unboxing cast to bool throws
    /// InvalidCastException when the result is another type and NullReferenceException when it is
    /// null.
    /// </summary>
    public static bool CheckEnvironment()
    {
        return (bool)Driver.Instance.getUtilReflect("CheckEnvironment", new object[0]);
    }
}
