/*
 * Exposes a Unity component type named SlotCtrl to Lua scripts, resolving the type by name from a
 * separately loaded assembly rather than referencing it directly. Register publishes the method
 * callbacks and the bNum field under the Lua name SlotCtrl, with MonoBehaviour as its base. Each
 * callback reads its target object and arguments from the Lua stack, finds the member by
 * reflection on classType, and invokes it. Returns give the number of values pushed back to Lua.
 */
using System;
using LuaInterface;

public class SlotCtrlWrap
{
	public SlotCtrlWrap() { }
	/// <summary>
	/// Resolved once, when the wrapper type is first used; every callback below depends on this
	/// lookup.
	/// </summary>
	static System.Type classType = Driver.Instance.AScript.GetType("SlotCtrl");
	
	public static void Register(System.IntPtr L)
	{
		// The Lua names here are what scripts call; "New" maps to a callback that only raises an
		// error, and "__eq" makes == in Lua use Lua_Eq.
		LuaMethod[] regs = new LuaMethod[]{new LuaMethod("InitData", InitData),new LuaMethod("SetAnimover", SetAnimover),new LuaMethod("BeginMove", BeginMove),new LuaMethod("ReleaseUI", ReleaseUI),new LuaMethod("New", _CreateSlotCtrl),new LuaMethod("GetClassType", GetClassType),new LuaMethod("__eq", Lua_Eq)};
		
		LuaField[] fields = new LuaField[]{new LuaField("bNum", get_bNum, set_bNum)};
		
		LuaScriptMgr.RegisterLib(L, "SlotCtrl", classType, regs, fields, typeof(UnityEngine.MonoBehaviour));
	}
	
	/// <summary>
	/// SlotCtrl has no constructor; reports an error
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int _CreateSlotCtrl(System.IntPtr L)
	{
		LuaDLL.luaL_error(L, "SlotCtrl class does not have a constructor function");
		return 0;
	}

    
    /// <summary>
    /// Get the runtime type of SlotCtrl.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int GetClassType(System.IntPtr L)
    {
		LuaScriptMgr.Push(L, classType);
        return 1;
    }
	
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_animover(System.IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);
        UnityEngine.Object v = null;
		
        // Stack slot 1 is the object being indexed; a table there means the key is not a known
        // member, while anything else is treated as indexing nil.
        if (o == null)
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
			
			if (types == LuaTypes.LUA_TTABLE)
				LuaDLL.luaL_error(L, "unknown member name animover");
			else
				LuaDLL.luaL_error(L, "attempt to index animover on a nil value");
		}
		
        v = (UnityEngine.Object)classType.GetField("animover").GetValue(o);
		
		LuaScriptMgr.Push(L, v);
        return 1;
    }
    
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_bNum(System.IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);
        object v = null;
		
        if (o == null)
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
			
			if (types == LuaTypes.LUA_TTABLE)
				LuaDLL.luaL_error(L, "unknown member name bNum");
			else
				LuaDLL.luaL_error(L, "attempt to index bNum on a nil value");
		}
		
        // The field is looked up by name on every read, and its boxed value is pushed as is.
        v = classType.GetField("bNum").GetValue(o);
		
		LuaScriptMgr.Push(L, v);
        return 1;
    }
	
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_bNum(System.IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);
		
        if (o == null)
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
			
			if (types == LuaTypes.LUA_TTABLE)
				LuaDLL.luaL_error(L, "unknown member name bNum");
			else
				LuaDLL.luaL_error(L, "attempt to index bNum on a nil value");
		}
				
		// Slot 3 holds the assigned value, after the object and key; the cast truncates toward
		// zero, so 2.9 stores 2 and -2.9 stores -2.
		classType.GetField("bNum").SetValue(o, (int)LuaScriptMgr.GetNumber(L, 3));
        return 0;
    }
    
	
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int InitData(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		object obj = LuaScriptMgr.GetUnityObjectSelf(L, 1, "SlotCtrl");
		// GetMethod with no parameter types is used, so a lookup is done on each call.
		System.Reflection.MethodInfo func = SlotCtrlWrap.classType.GetMethod("InitData");
		func.Invoke(obj, null);
		
		return 0;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int SetAnimover(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		object obj = LuaScriptMgr.GetUnityObjectSelf(L, 1, "SlotCtrl");
		System.Reflection.MethodInfo func = SlotCtrlWrap.classType.GetMethod("SetAnimover");
		// The raw Lua state is passed as the only argument, so the target method reads its own
		// arguments from the stack.
		object[] objs = new object[]{L};
		func.Invoke(obj, objs);
		
		return 0;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int BeginMove(System.IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);
		LuaTypes argType = LuaDLL.lua_type(L, 2);
		
		// The overload is chosen by the Lua type of argument 2. A numeric string such as "5" is
		// still a Lua string and goes to BeginMove(string).
		if (count == 2 && argType == LuaTypes.LUA_TSTRING)
		{
			string objStr = LuaScriptMgr.GetString(L, 2);
			object obj = LuaScriptMgr.GetUnityObjectSelf(L, 1, "SlotCtrl");
			System.Reflection.MethodInfo func = SlotCtrlWrap.classType.GetMethod("BeginMove", new Type[]{typeof(string)});
			object[] objs = new object[]{objStr};
			func.Invoke(obj, objs);
			
			return 0;
		}
		else if (count == 2 && argType == LuaTypes.LUA_TNUMBER)
		{
			// Fractions are truncated, so 3.7 calls BeginMove(3).
			int objInt = (int)LuaDLL.lua_tonumber(L, 2);
			object obj = LuaScriptMgr.GetUnityObjectSelf(L, 1, "SlotCtrl");
			System.Reflection.MethodInfo func = SlotCtrlWrap.classType.GetMethod("BeginMove", new Type[]{typeof(int)});
			object[] objs = new object[]{objInt};
			func.Invoke(obj, objs);
			
			return 0;
		}
		
		// Reached for any argument count other than two, or for a second argument that is neither
		// a string nor a number.
		LuaDLL.luaL_error(L, "invalid arguments to method: SlotCtrl.BeginMove");
		return 0;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int ReleaseUI(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		object obj = LuaScriptMgr.GetUnityObjectSelf(L, 1, "SlotCtrl");
		System.Reflection.MethodInfo func = SlotCtrlWrap.classType.GetMethod("ReleaseUI");
		func.Invoke(obj, null);
		
		return 0;
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int Lua_Eq(System.IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		UnityEngine.Object obj1 = LuaScriptMgr.GetLuaObject(L, 1) as UnityEngine.Object;
		UnityEngine.Object obj2 = LuaScriptMgr.GetLuaObject(L, 2) as UnityEngine.Object;
		// Uses UnityEngine.Object equality. A value that is not a UnityEngine.Object casts to
		// null, so two such values compare as true.
		bool o = obj1 == obj2;
		LuaScriptMgr.Push(L, o);

		return 1;
	}
}
