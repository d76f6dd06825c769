// Stand-in for the game's script assembly TankUILayOut (downloaded content, not part of this
// program): the two components that the Lua wraps reach by name.
using System;
using LuaInterface;
using UnityEngine;

public class SlotCtrl : MonoBehaviour
{
    public int bNum;
    public GameObject animover;
    private LuaFunction onMove;

    public void InitData() { Debug.Log("SlotCtrl.InitData"); }

    /// <summary>Keeps the Lua function at index 2, called by each BeginMove.</summary>
    public void SetAnimover(IntPtr L) { onMove = LuaScriptMgr.GetLuaFunction(L, 2); }

    public void BeginMove(int n)
    {
        bNum = n;
        Moved();
    }

    public void BeginMove(string s)
    {
        Debug.Log("SlotCtrl.BeginMove " + s);
        Moved();
    }

    public void ReleaseUI() { Debug.Log("SlotCtrl.ReleaseUI"); }

    private void Moved()
    {
        if (onMove != null) onMove.Call();
    }
}

public class UITextureAnim : MonoBehaviour
{
    public bool isAuto;
    public float TimeGap;
    public int countX;
    public int countY;
    public bool loop;
    public bool DestrySelf;

    public void InitData() { Debug.Log("UITextureAnim.InitData"); }

    public void PlayAnim(Action end)
    {
        Debug.Log("UITextureAnim.PlayAnim");
        if (end != null) end();
    }
}
