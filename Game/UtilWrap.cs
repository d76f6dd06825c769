/*
 * Exposes the static Util_Lua helpers to Lua scripts as a library named Util. Register builds a
 * table of name-to-callback pairs plus one read-only field and passes them to
 * LuaScriptMgr.RegisterLib. Each callback follows the Lua C-function contract: it reads its
 * arguments from the Lua stack by 1-based index, converts them to C# types, calls the matching
 * Util_Lua member, pushes any result and returns how many values it pushed. Most callbacks check
 * the exact argument count first, while a few hand the raw state to Util_Lua, which then works
 * with the stack itself. Register must run on a state before scripts can call Util.
 */
using System;
using System.Text;

using LuaInterface;

public class UtilWrap
{
	/// <summary>
	/// Pushed by GetClassType so scripts can obtain the System.Type of Util_Lua; RegisterLib is
	/// given the same type.
	/// </summary>
	private static Type classType = typeof(Util_Lua);

	public static void Register(IntPtr L)
	{
		// Each string is the name scripts call as Util.Name, paired with the callback that runs.
		// The names mostly match the callbacks, but "New" maps to _CreateUtil.
		LuaMethod[] regs = new LuaMethod[]
		{
			
			new LuaMethod("Prefs_SetInt", Prefs_SetInt),
			new LuaMethod("Prefs_GetInt", Prefs_GetInt),
			new LuaMethod("Prefs_SetString", Prefs_SetString),
			new LuaMethod("Prefs_GetString", Prefs_GetString),
			new LuaMethod("isGuideModeExtraByLua", isGuideModeExtraByLua),
			new LuaMethod("GetGuideTipByLua", GetGuideTipByLua),
			new LuaMethod("LuaPath", LuaPath),
			new LuaMethod("RequestDataByLua", RequestDataByLua),
			new LuaMethod("GetVipPackItem", GetVipPackItem),
			new LuaMethod("CheckNoticeMenuByLua", CheckNoticeMenuByLua),
			new LuaMethod("ShowTipsByLua", ShowTipsByLua),
			new LuaMethod("SaveNoticeDataByLua", SaveNoticeDataByLua),
			new LuaMethod("isActiveOpenByLua", isActiveOpenByLua),
			new LuaMethod("GetBaseDataByID", GetBaseDataByID),
			new LuaMethod("GetItemByLua", GetItemByLua),
			new LuaMethod("GetVersion", GetVersion),
			new LuaMethod("HideMenuByLua", HideMenuByLua),
			new LuaMethod("GetPlayerData", GetPlayerData),
			new LuaMethod("GetPlayerIsPayFirst", GetPlayerIsPayFirst),
			new LuaMethod("GetPlayerBPayFirst", GetPlayerBPayFirst),
			new LuaMethod("RegisterMessageID", RegisterMessageID),
			new LuaMethod("CreatTipsByLua", CreatTipsByLua),
			new LuaMethod("ClearTipsByLua", ClearTipsByLua),
			new LuaMethod("AddNPCAinmByLua", AddNPCAinmByLua),
			new LuaMethod("LoadLuckRound", LoadLuckRound),
			new LuaMethod("EffectGoldFall", EffectGoldFall),
			new LuaMethod("EffectGemFall", EffectGemFall),
			new LuaMethod("AddEffectToPanelByLua", AddEffectToPanelByLua),
			new LuaMethod("ShowGetItemWin", ShowGetItemWin),
			new LuaMethod("ShowBookResult", ShowBookResult),
			new LuaMethod("PluginsLoadByLua", PluginsLoadByLua),
			new LuaMethod("ShowPackContentByLua", ShowPackContentByLua),
			new LuaMethod("ClearBookResultByLua", ClearBookResultByLua),
			new LuaMethod("LoadingPlaySoundUIByLua", LoadingPlaySoundUIByLua),
			new LuaMethod("LoadSourceDofunc", LoadSourceDofunc),
			new LuaMethod("LoadOtherSourceDofunc", LoadOtherSourceDofunc),
			new LuaMethod("LoadUIAtlat", LoadUIAtlat),
			new LuaMethod("GetUIObj", GetUIObj),
			new LuaMethod("ReleaseUnUseUIToLua", ReleaseUnUseUIToLua),
			new LuaMethod("GetCurrentLuaUI", GetCurrentLuaUI),
			new LuaMethod("SetEffectData", SetEffectData),
			new LuaMethod("CreatLightningEffect", CreatLightningEffect),
			new LuaMethod("isModelOpen", isModelOpen),
			new LuaMethod("ToDoSomethingByLua", ToDoSomethingByLua),
			new LuaMethod("ShowRobBuyByLua", ShowRobBuyByLua),
			new LuaMethod("Log", Log),
			new LuaMethod("LogWarning", LogWarning),
			new LuaMethod("LogError", LogError),
			new LuaMethod("ClearMemory", ClearMemory),
			new LuaMethod("CheckEnvironment", CheckEnvironment),
			new LuaMethod("GetProgressStrByLua", GetProgressStrByLua),
			new LuaMethod("New", _CreateUtil),
			new LuaMethod("GetClassType", GetClassType),
		};

		// The getter is given and the setter slot is null, so scripts can read
		// Util.isApplePlatform but no setter is registered for it.
		LuaField[] fields = new LuaField[]
		{
			new LuaField("isApplePlatform", get_isApplePlatform, null),
		};

		// Binds the method table and field table under the global name Util, with Util_Lua as the
		// described type and object as its base type.
		LuaScriptMgr.RegisterLib(L, "Util", typeof(Util_Lua), regs, fields, typeof(object));
	} 
 
	/// <summary>
	/// Backs Util.New and accepts only a call with no arguments. It then pushes one new Util_Lua
	/// instance as its single result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateUtil(IntPtr L)
	{
		// At entry, lua_gettop gives the number of values on this call's stack, which is the
		// number of arguments Lua passed.
		int count = LuaDLL.lua_gettop(L);

		if (count == 0)
		{
			Util_Lua obj = new Util_Lua();
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}
		else			
		{
			// luaL_error raises a Lua error and does not return normally, so the return that
			// follows only completes the C# method.
			LuaDLL.luaL_error(L, "invalid arguments to method: Util.New");
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		// Returns one value, the Type stored in classType, whatever arguments were passed, since
		// none are read.
		LuaScriptMgr.Push(L, classType);
		return 1;
	} 

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_isApplePlatform(IntPtr L)
	{
		// Reads the static member on every access, so scripts see its current value rather than
		// one taken at registration.
		LuaScriptMgr.Push(L, Util_Lua.isApplePlatform); 
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LuaPath(IntPtr L)
	{
		// The count is checked before any argument is read, so a call with the wrong number of
		// arguments fails before Util_Lua runs.
		LuaScriptMgr.CheckArgsCount(L, 1);
		string arg0 = LuaScriptMgr.GetLuaString(L, 1);
		string o = Util_Lua.LuaPath(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Prefs_SetInt(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		string arg0 = LuaScriptMgr.GetString(L, 1);
		// GetNumber yields the Lua number as a double; the int cast truncates toward zero, so 3.9
		// is stored as 3 and -2.5 as -2.
		int arg1 = (int)LuaScriptMgr.GetNumber(L, 2);
		Util_Lua.Prefs_SetInt(arg0, arg1);
		// Returns 0, so the Lua call produces no values.
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Prefs_SetString(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		string arg0 = LuaScriptMgr.GetString(L, 1);
		string arg1 = LuaScriptMgr.GetString(L, 2);
		Util_Lua.Prefs_SetString(arg0, arg1);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Prefs_GetInt(IntPtr L)
	{
		// Index 1 is the key and index 2 a number, truncated to int, that goes to
		// Util_Lua.Prefs_GetInt with it; the int result comes back as one Lua number.
		LuaScriptMgr.CheckArgsCount(L, 2);
		string arg0 = LuaScriptMgr.GetString(L, 1);
		int arg1 = (int)LuaScriptMgr.GetNumber(L, 2);
		int o = Util_Lua.Prefs_GetInt(arg0, arg1);
		LuaScriptMgr.Push(L, o);
		return 1;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Prefs_GetString(IntPtr L)
	{
		// Same shape as Prefs_GetInt, but both the key and the second argument are read as strings
		// and a string is pushed back.
		LuaScriptMgr.CheckArgsCount(L, 2);
		string arg0 = LuaScriptMgr.GetString(L, 1);
		string arg1 = LuaScriptMgr.GetString(L, 2);
		string o = Util_Lua.Prefs_GetString(arg0, arg1);
		LuaScriptMgr.Push(L, o);
		return 1;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int isGuideModeExtraByLua(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
		// Util_Lua returns object here, so the value goes through PushVarObject rather than a
		// typed Push overload.
		object o = Util_Lua.isGuideModeExtraByLua(arg0);
		LuaScriptMgr.PushVarObject(L, o);
		return 1;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetGuideTipByLua(IntPtr L)
	{
		// Hands over the raw state with no count check, so Util_Lua.GetGuideTipByLua reads the
		// stack itself. Returning 1 makes the top stack value the single result, so that method
		// must leave its result on top.
		Util_Lua.GetGuideTipByLua(L);
		return 1;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RequestDataByLua(IntPtr L)
	{
		// Reads six numbers in stack order, index 1 into arg0 through index 6 into arg5, each
		// truncated to int; nothing is returned.
		LuaScriptMgr.CheckArgsCount(L, 6);
		int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
		int arg1 = (int)LuaScriptMgr.GetNumber(L, 2);
		int arg2 = (int)LuaScriptMgr.GetNumber(L, 3);
		int arg3 = (int)LuaScriptMgr.GetNumber(L, 4);
		int arg4 = (int)LuaScriptMgr.GetNumber(L, 5);
		int arg5 = (int)LuaScriptMgr.GetNumber(L, 6);
		Util_Lua.RequestDataByLua(arg0, arg1, arg2, arg3, arg4, arg5);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetVipPackItem(IntPtr L)
	{
		// Like the other single-id getters below, it takes one number truncated to int and returns
		// whatever object Util_Lua gives for it.
		LuaScriptMgr.CheckArgsCount(L, 1);
		int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
		object o = Util_Lua.GetVipPackItem(arg0);
		LuaScriptMgr.PushVarObject(L, o);
		return 1;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CheckNoticeMenuByLua(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
		int arg1 = (int)LuaScriptMgr.GetNumber(L, 2);
		Util_Lua.CheckNoticeMenuByLua(arg0, arg1);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ShowTipsByLua(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// Reads its one argument with GetLuaString, while the Prefs callbacks use GetString.
		string arg0 = LuaScriptMgr.GetLuaString(L, 1);
		Util_Lua.ShowTipsByLua(arg0);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SaveNoticeDataByLua(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
		Util_Lua.SaveNoticeDataByLua(arg0);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetBaseDataByID(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
		object o = Util_Lua.GetBaseDataByID(arg0);
		LuaScriptMgr.PushVarObject(L, o);
		return 1;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int isActiveOpenByLua(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
		object o = Util_Lua.isActiveOpenByLua(arg0);
		LuaScriptMgr.PushVarObject(L, o);
		return 1;
	}
	
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetItemByLua(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
		object o = Util_Lua.GetItemByLua(arg0);
		LuaScriptMgr.PushVarObject(L, o);
		return 1;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetPlayerData(IntPtr L)
	{
		// Requires zero arguments, so passing any fails the count check.
		LuaScriptMgr.CheckArgsCount(L, 0);
		object o = Util_Lua.GetPlayerData();
		LuaScriptMgr.PushVarObject(L, o);
		return 1;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetVersion(IntPtr L)
	{
		// Unlike GetPlayerData, no count is checked, so any arguments are left unread.
		object o = Util_Lua.GetVersion();
		LuaScriptMgr.PushVarObject(L, o);
		return 1;
	}
	
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int HideMenuByLua(IntPtr L)
	{
		// Reads no arguments and pushes nothing.
		Util_Lua.HideMenuByLua();
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetPlayerBPayFirst(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		// Same zero-argument contract as GetPlayerData.
		object o = Util_Lua.GetPlayerBPayFirst();
		LuaScriptMgr.PushVarObject(L, o);
		return 1;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetPlayerIsPayFirst(IntPtr L)
	{
		// No argument count is checked, so whatever Lua passes is ignored.
		object o = Util_Lua.GetPlayerIsPayFirst();
		LuaScriptMgr.PushVarObject(L, o);
		return 1;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RegisterMessageID(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
		Util_Lua.RegisterMessageID(arg0);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CreatTipsByLua(IntPtr L)
	{
		// Passes the raw state with no count check so Util_Lua reads the arguments itself. Because
		// it returns 0, anything Util_Lua pushes is not handed back to the script.
		Util_Lua.CreatTipsByLua(L);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ClearTipsByLua(IntPtr L)
	{
		// The zero-argument clear callbacks and effect triggers all follow this pattern: check for
		// zero arguments, call Util_Lua and push nothing.
		LuaScriptMgr.CheckArgsCount(L, 0);
		Util_Lua.ClearTipsByLua();
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddNPCAinmByLua(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 3);
		int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
		int arg1 = (int)LuaScriptMgr.GetNumber(L, 2);
		// GetUnityObject fetches index 3 as a UnityEngine.GameObject, and the cast narrows the
		// returned value to that type.
		UnityEngine.GameObject arg2 = (UnityEngine.GameObject)LuaScriptMgr.GetUnityObject(L, 3, typeof(UnityEngine.GameObject));
		Util_Lua.AddNPCAinmByLua(arg0, arg1, arg2);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LoadLuckRound(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 4);
		// Two strings, then a number truncated to int, then a GameObject at index 4; order must
		// match what scripts pass.
		string arg0 = LuaScriptMgr.GetLuaString(L, 1);
		string arg1 = LuaScriptMgr.GetLuaString(L, 2);
		int arg2 = (int)LuaScriptMgr.GetNumber(L, 3);
		UnityEngine.GameObject arg3 = (UnityEngine.GameObject)LuaScriptMgr.GetUnityObject(L, 4, typeof(UnityEngine.GameObject));
		Util_Lua.LoadLuckRound(arg0, arg1, arg2, arg3);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int EffectGoldFall(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		Util_Lua.EffectGoldFall();
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int EffectGemFall(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		Util_Lua.EffectGemFall();
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddEffectToPanelByLua(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 6);
		string arg0 = LuaScriptMgr.GetLuaString(L, 1);
		UnityEngine.GameObject arg1 = (UnityEngine.GameObject)LuaScriptMgr.GetUnityObject(L, 2, typeof(UnityEngine.GameObject));
		int arg2 = (int)LuaScriptMgr.GetNumber(L, 3);
		int arg3 = (int)LuaScriptMgr.GetNumber(L, 4);
		// Indices 5 and 6 become float and keep fractions, unlike the int arguments at 3 and 4;
		// for example 0.5 at index 5 stays 0.5, while 2.7 at index 3 becomes 2.
		float arg4 = (float)LuaScriptMgr.GetNumber(L, 5);
		float arg5 = (float)LuaScriptMgr.GetNumber(L, 6);
		// This is the one effect call that returns a value to Lua, pushed as a single result.
		object o = Util_Lua.AddEffectToPanelByLua(arg0, arg1, arg2, arg3, arg4, arg5);
		LuaScriptMgr.PushVarObject(L, o);
		return 1;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ShowGetItemWin(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
		int arg1 = (int)LuaScriptMgr.GetNumber(L, 2);
		Util_Lua.ShowGetItemWin(arg0, arg1);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ShowBookResult(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
		string arg1 = LuaScriptMgr.GetLuaString(L, 2);
		Util_Lua.ShowBookResult(arg0, arg1);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int PluginsLoadByLua(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// GetBoolean converts index 1 to a C# bool for Util_Lua.PluginsLoadByLua.
		bool arg0 = LuaScriptMgr.GetBoolean(L, 1);
		Util_Lua.PluginsLoadByLua(arg0);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ShowPackContentByLua(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		// Here the GameObject is the first argument and the number the second, the reverse of
		// AddNPCAinmByLua's order.
		UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(UnityEngine.GameObject));
		int arg1 = (int)LuaScriptMgr.GetNumber(L, 2);
		Util_Lua.ShowPackContentByLua(arg0, arg1);
		return 0;
	}
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int ShowRobBuyByLua(IntPtr L)
    {
        // Takes eight numbers, each truncated to int and passed in stack order; a call with any
        // other count fails before conversion.
        LuaScriptMgr.CheckArgsCount(L, 8);
        int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
        int arg1 = (int)LuaScriptMgr.GetNumber(L, 2);
        int arg2 = (int)LuaScriptMgr.GetNumber(L, 3);
        int arg3 = (int)LuaScriptMgr.GetNumber(L, 4);
        int arg4 = (int)LuaScriptMgr.GetNumber(L, 5);
        int arg5 = (int)LuaScriptMgr.GetNumber(L, 6);
        int arg6 = (int)LuaScriptMgr.GetNumber(L, 7);
        int arg7 = (int)LuaScriptMgr.GetNumber(L, 8);
        Util_Lua.ShowRobBuyByLua(arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7);
        return 0;
    }
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ClearBookResultByLua(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		Util_Lua.ClearBookResultByLua();
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LoadingPlaySoundUIByLua(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// One number truncated to int; nothing is returned.
		int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
		Util_Lua.LoadingPlaySoundUIByLua(arg0);
		return 0;
	}
	
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetProgressStrByLua(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
		// The int argument is passed on and the object result is pushed as one value.
		object o = Util_Lua.GetProgressStrByLua(arg0);
		LuaScriptMgr.PushVarObject(L, o);
		return 1;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LoadSourceDofunc(IntPtr L)
	{
		// Raw state with no count check; returning 0 means any values Util_Lua pushes are not
		// returned to the script.
		Util_Lua.LoadSourceDofunc(L);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LoadOtherSourceDofunc(IntPtr L)
	{
		// Same contract as LoadSourceDofunc: Util_Lua reads the stack and the call returns nothing
		// to Lua.
		Util_Lua.LoadOtherSourceDofunc(L);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LoadUIAtlat(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// The single string argument is passed on and whatever object Util_Lua returns is pushed
		// as one result.
		string arg0 = LuaScriptMgr.GetLuaString(L, 1);
		object o = Util_Lua.LoadUIAtlat(arg0);
		LuaScriptMgr.PushVarObject(L, o);
		return 1;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetUIObj(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		string arg0 = LuaScriptMgr.GetLuaString(L, 1);
		// Same pattern as LoadUIAtlat: one string in, one object result out.
		object o = Util_Lua.GetUIObj(arg0);
		LuaScriptMgr.PushVarObject(L, o);
		return 1;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ReleaseUnUseUIToLua(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// Takes one string and returns nothing.
		string arg0 = LuaScriptMgr.GetLuaString(L, 1);
		Util_Lua.ReleaseUnUseUIToLua(arg0);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetCurrentLuaUI(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		string arg0 = LuaScriptMgr.GetLuaString(L, 1);
		string arg1 = LuaScriptMgr.GetLuaString(L, 2);
		// Despite the Get prefix in the name, this callback pushes nothing and returns 0, so the
		// Lua call yields no value.
		Util_Lua.GetCurrentLuaUI(arg0, arg1);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetEffectData(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 5);
		// Two GameObjects at indices 1 and 2, two numbers truncated to int at 3 and 4, and a float
		// at 5 that keeps its fraction.
		UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(UnityEngine.GameObject));
		UnityEngine.GameObject arg1 = (UnityEngine.GameObject)LuaScriptMgr.GetUnityObject(L, 2, typeof(UnityEngine.GameObject));
		int arg2 = (int)LuaScriptMgr.GetNumber(L, 3);
		int arg3 = (int)LuaScriptMgr.GetNumber(L, 4);
		float arg4 = (float)LuaScriptMgr.GetNumber(L, 5);
		Util_Lua.SetEffectData(arg0,arg1,arg2,arg3,arg4);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CreatLightningEffect(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 4);
		// Same leading layout as SetEffectData but without the float, so exactly four arguments
		// are required.
		UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaScriptMgr.GetUnityObject(L, 1, typeof(UnityEngine.GameObject));
		UnityEngine.GameObject arg1 = (UnityEngine.GameObject)LuaScriptMgr.GetUnityObject(L, 2, typeof(UnityEngine.GameObject));
		int arg2 = (int)LuaScriptMgr.GetNumber(L, 3);
		int arg3 = (int)LuaScriptMgr.GetNumber(L, 4);
		Util_Lua.CreatLightningEffect(arg0, arg1, arg2, arg3);
		return 0;
	}
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int isModelOpen(IntPtr L)
    {
        LuaScriptMgr.CheckArgsCount(L, 1);
        // One number truncated to int; the object result is pushed as one value.
        int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
        object o = Util_Lua.isModelOpen(arg0);
        LuaScriptMgr.PushVarObject(L, o);
        return 1;
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int ToDoSomethingByLua(IntPtr L)
    {
        LuaScriptMgr.CheckArgsCount(L, 1);
        // Takes one number truncated to int and returns nothing.
        int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
        Util_Lua.ToDoSomethingByLua(arg0);
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int Log(IntPtr L)
    {
        LuaScriptMgr.CheckArgsCount(L, 1);
        // Each of the three log callbacks takes exactly one string argument and returns nothing.
        string arg0 = LuaScriptMgr.GetLuaString(L, 1);
        Util_Lua.Log(arg0);
        return 0;
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int LogWarning(IntPtr L)
    {
        LuaScriptMgr.CheckArgsCount(L, 1);
        // Same contract as Log, differing only in the Util_Lua method it calls.
        string arg0 = LuaScriptMgr.GetLuaString(L, 1);
        Util_Lua.LogWarning(arg0);
        return 0;
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int LogError(IntPtr L)
    {
        LuaScriptMgr.CheckArgsCount(L, 1);
        // Same contract as Log, differing only in the Util_Lua method it calls.
        string arg0 = LuaScriptMgr.GetLuaString(L, 1);
        Util_Lua.LogError(arg0);
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int ClearMemory(IntPtr L)
    {
        LuaScriptMgr.CheckArgsCount(L, 0);
        // Zero arguments and no results; Util_Lua does all the work.
        Util_Lua.ClearMemory();
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int CheckEnvironment(IntPtr L)
    {
        LuaScriptMgr.CheckArgsCount(L, 0);
        // The result is a bool, so the typed Push overload is used and Lua receives a boolean.
        bool o = Util_Lua.CheckEnvironment();
        LuaScriptMgr.Push(L, o);
        return 1;
    }
}
