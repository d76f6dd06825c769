// Stand-in for the game's script assembly TankUILayOut (downloaded content, not part of this
// program): the first script that the launcher starts. It sets up Lua with the project's four wraps
// and runs lua/main.lua where there is one.
using System.IO;
using LuaInterface;
using UnityEngine;

public class SourceProcess : MonoBehaviour
{
    public LuaScriptMgr lua;

    void Start()
    {
        Debug.Log("SourceProcess started");
        lua = new LuaScriptMgr();
        MsgPack_MsgPackReaderWrap.Register(lua.L);
        UtilWrap.Register(lua.L);
        SlotCtrlWrap.Register(lua.L);
        UITextureAnimWrap.Register(lua.L);
        string main = SystemConfig.LuaPath + "main.lua";
        if (File.Exists(main))
        {
            lua.DoFile(main);
        }
    }
}
