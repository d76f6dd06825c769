/*
 * Drives the wrapped C# types from Lua. A shared fixture starts the launcher once, so the game's
 * script assembly is loaded, and registers the four wrap classes on one LuaScriptMgr. Each test
 * then runs Lua source against that state and checks the returned values, C# side effects and the
 * launcher log. Lua numbers come back as doubles, so integer results are compared as 5.0, 2.0 and
 * so on.
 */
using System;
using System.IO;
using LuaInterface;
using MsgPack;
using UnityEngine;
using Xunit;

/// <summary>The launcher loads the game's scripts; Lua gets the four wraps as SourceProcess registers them.</summary>
public class LuaFixture
{
    public readonly LuaScriptMgr lua = new LuaScriptMgr();

    public LuaFixture()
    {
        // Registering the wraps needs the started launcher, because the wrapped component types
        // come from the scripts it loads.
        Launch.Start(Launch.NewWork(), RuntimePlatform.WindowsEditor);
        Assert.True(Launch.Run(() => Launch.Started));
        MsgPack_MsgPackReaderWrap.Register(lua.L);
        UtilWrap.Register(lua.L);
        SlotCtrlWrap.Register(lua.L);
        UITextureAnimWrap.Register(lua.L);
    }

    /// <summary>
    /// Asks Lua for the wrapped class's Type through GetClassType, then adds it as a component on a
    /// new GameObject named after it. This way the test never references the script assembly's
    /// types directly.
    /// </summary>
    public MonoBehaviour Add(string typeName)
    {
        Type type = (Type)lua.DoString("return " + typeName + ".GetClassType()")[0];
        return (MonoBehaviour)new GameObject(typeName).AddComponent(type);
    }
}

public class LuaTests : IClassFixture<LuaFixture>
{
    readonly LuaScriptMgr lua;
    readonly LuaFixture fixture;

    public LuaTests(LuaFixture fixture)
    {
        this.fixture = fixture;
        lua = fixture.lua;
    }

    [Fact]
    public void UtilFromLua()
    {
        // The two pcalls record the failures as values rather than aborting the chunk. Util.New
        // rejects the argument 1, and LuaPath called with no argument reports that one argument is
        // expected.
        object[] r = lua.DoString(@"
            Util.Prefs_SetInt('n', 5)
            Util.Prefs_SetString('s', 'v')
            local newOk, newErr = pcall(Util.New, 1)
            local countOk, countErr = pcall(Util.LuaPath)
            return Util.Prefs_GetInt('n', 0), Util.Prefs_GetString('s', 'd'), Util.LuaPath('main.lua'), Util.GetVersion(),
                Util.isApplePlatform, Util.GetItemByLua(7), Util.GetPlayerIsPayFirst(), newOk, newErr, countOk, countErr");
        // ShowTipsByLua returns nothing useful, so its effect is checked through the launcher log.
        lua.DoString("Util.ShowTipsByLua('hi')");

        Assert.Equal(5.0, r[0]);
        Assert.Equal("v", r[1]);
        Assert.Equal(SystemConfig.LuaPath + "main.lua", r[2]);
        Assert.Equal("4.0.0.7." + SystemConfig.VersionSource, r[3]);
        Assert.Equal(false, r[4]);
        Assert.Equal("GetItemByLua(7)", r[5]);
        Assert.Equal(0.0, r[6]);
        Assert.Equal(false, r[7]);
        Assert.Equal("invalid arguments to method: Util.New", r[8]);
        Assert.Equal(false, r[9]);
        Assert.Contains("1 expected", (string)r[10]);
        Assert.Contains("UtilReflect.ShowTipsByLua(hi)", Launch.Log);
    }

    [Fact]
    public void MsgPackReaderFromLua()
    {
        MemoryStream ms = new MemoryStream();
        MsgPackWriter writer = new MsgPackWriter(ms);
        writer.Write(300);
        writer.Write("text");
        writer.WriteArrayHeader(2);
        writer.Write(true);
        ms.Position = 0;
        // After ReadInt and ReadString, the first bare Read moves onto the array header, which
        // exposes its Type, IsArray and Length of 2. The second Read lands on the boolean, and the
        // last Read returns false because the stream is exhausted.
        lua.DoString(@"function read(stream)
            local r = MsgPack.MsgPackReader.New(stream)
            local n, s = r:ReadInt(), r:ReadString()
            r:Read()
            local t, isArray, len = r.Type, r:IsArray(), r.Length
            r:Read()
            return n, s, t, isArray, len, r:IsBoolean(), r.ValueBoolean, r:Read()
        end");
        object[] r = lua.CallLuaFunction("read", ms);

        Assert.Equal(new object[] { 300.0, "text", (double)TypePrefixes.FixArray, true, 2.0, true, true, false }, r);
    }

    [Fact]
    public void SlotCtrlFromLua()
    {
        MonoBehaviour slot = fixture.Add("SlotCtrl");
        // Both BeginMove calls fire the callback, so calls ends at 2, and the string argument is
        // logged. Assigning 7.9 to bNum stores 7 in the int field. SlotCtrl.New fails inside
        // pcall, and select(2, …) keeps only its message.
        lua.DoString(@"function slot(s)
            local calls = 0
            s:SetAnimover(function() calls = calls + 1 end)
            s:BeginMove(3)
            local n = s.bNum
            s:BeginMove('x')
            s.bNum = 7.9
            return n, calls, select(2, pcall(SlotCtrl.New)), s == s
        end");
        object[] r = lua.CallLuaFunction("slot", slot);

        Assert.Equal(new object[] { 3.0, 2.0, "SlotCtrl class does not have a constructor function", true }, r);
        Assert.Equal(7, slot.GetType().GetField("bNum").GetValue(slot));
        Assert.Contains("SlotCtrl.BeginMove x", Launch.Log);
    }

    [Fact]
    public void UITextureAnimFromLua()
    {
        MonoBehaviour anim = fixture.Add("UITextureAnim");
        // The six fields are set in one multiple assignment and read back. PlayAnim runs the end
        // callback at once, so ended is true on return. Reading a member that does not exist
        // raises an error, which pcall turns into false.
        lua.DoString(@"function anim(a)
            a.isAuto, a.TimeGap, a.countX, a.countY, a.loop, a.DestrySelf = true, 0.5, 4, 2, true, true
            local ended = false
            a:PlayAnim(function() ended = true end)
            return a.isAuto, a.TimeGap, a.countX, a.countY, a.loop, a.DestrySelf, ended, (pcall(function() return a.nothing end))
        end");

        Assert.Equal(new object[] { true, 0.5, 4.0, 2.0, true, true, true, false }, lua.CallLuaFunction("anim", anim));
    }
}
