// Stand-in for the game's script assembly TankUILayOut (downloaded content, not part of this
// program): UtilReflect, where Util_Lua hands on the calls that the game itself answers. Each method
// logs its call and returns a plain value made from its arguments.
using System;
using LuaInterface;
using UnityEngine;

public class UtilReflect
{
    /// <summary>The player has not paid: only a test's own call may set otherwise.</summary>
    public static int PayFirst = 0;

    static string Called(string name, params object[] args)
    {
        string call = name + "(" + string.Join(",", args) + ")";
        Debug.Log("UtilReflect." + call);
        return call;
    }

    public object isGuideModeExtraByLua(int id) { return Called("isGuideModeExtraByLua", id); }
    public void GetGuideTipByLua(IntPtr L) { LuaScriptMgr.Push(L, Called("GetGuideTipByLua", LuaDLL.lua_gettop(L))); }
    public void RequestDataByLua(int a, int b, int c, int d, int e, int f) { Called("RequestDataByLua", a, b, c, d, e, f); }
    public object GetVipPackItem(int id) { return Called("GetVipPackItem", id); }
    public void CheckNoticeMenuByLua(int id, int state) { Called("CheckNoticeMenuByLua", id, state); }
    public void ShowTipsByLua(string tips) { Called("ShowTipsByLua", tips); }
    public void SaveNoticeDataByLua(int id) { Called("SaveNoticeDataByLua", id); }
    public object isActiveOpenByLua(int id) { return Called("isActiveOpenByLua", id); }
    public object GetBaseDataByID(int id) { return Called("GetBaseDataByID", id); }
    public object GetItemByLua(int id) { return Called("GetItemByLua", id); }
    public void HideMenuByLua() { Called("HideMenuByLua"); }
    public object GetPlayerData() { return Called("GetPlayerData"); }
    public object GetPlayerIsPayFirst() { Called("GetPlayerIsPayFirst"); return PayFirst; }
    public object GetPlayerBPayFirst() { Called("GetPlayerBPayFirst"); return PayFirst; }
    public void RegisterMessageID(int id) { Called("RegisterMessageID", id); }
    public void CreatTipsByLua(IntPtr L) { Called("CreatTipsByLua", LuaDLL.lua_gettop(L)); }
    public void ClearTipsByLua() { Called("ClearTipsByLua"); }
    public void AddNPCAinmByLua(int id, int anim, GameObject parent) { Called("AddNPCAinmByLua", id, anim, parent); }
    public void LoadLuckRound(string name, string path, int id, GameObject parent) { Called("LoadLuckRound", name, path, id, parent); }
    public void EffectGoldFall() { Called("EffectGoldFall"); }
    public void EffectGemFall() { Called("EffectGemFall"); }
    public object AddEffectToPanelByLua(string name, GameObject parent, int depth, int layer, float x, float y) { return Called("AddEffectToPanelByLua", name, parent, depth, layer, x, y); }
    public void ShowGetItemWin(int id, int count) { Called("ShowGetItemWin", id, count); }
    public void ShowBookResult(int id, string result) { Called("ShowBookResult", id, result); }
    public void PluginsLoadByLua(bool isLoad) { Called("PluginsLoadByLua", isLoad); }
    public void ShowPackContentByLua(GameObject parent, int id) { Called("ShowPackContentByLua", parent, id); }
    public void ShowRobBuyByLua(int a, int b, int c, int d, int e, int f, int g, int h) { Called("ShowRobBuyByLua", a, b, c, d, e, f, g, h); }
    public void ClearBookResultByLua() { Called("ClearBookResultByLua"); }
    public void LoadingPlaySoundUIByLua(int id) { Called("LoadingPlaySoundUIByLua", id); }
    public object GetProgressStrByLua(int id) { return Called("GetProgressStrByLua", id); }
    public void LoadSourceDofunc(IntPtr L) { Called("LoadSourceDofunc", LuaDLL.lua_gettop(L)); }
    public void LoadOtherSourceDofunc(IntPtr L) { Called("LoadOtherSourceDofunc", LuaDLL.lua_gettop(L)); }
    public object LoadUIAtlat(string name) { return Called("LoadUIAtlat", name); }
    public object GetUIObj(string name) { return Called("GetUIObj", name); }
    public void ReleaseUnUseUIToLua(string name) { Called("ReleaseUnUseUIToLua", name); }
    public void GetCurrentLuaUI(string name, string ui) { Called("GetCurrentLuaUI", name, ui); }
    public void SetEffectData(GameObject from, GameObject to, int id, int type, float time) { Called("SetEffectData", from, to, id, type, time); }
    public void CreatLightningEffect(GameObject from, GameObject to, int id, int type) { Called("CreatLightningEffect", from, to, id, type); }
    public object isModelOpen(int id) { return Called("isModelOpen", id); }
    public void ToDoSomethingByLua(int id) { Called("ToDoSomethingByLua", id); }
    public bool CheckEnvironment() { Called("CheckEnvironment"); return true; }
}
