/*
 * Exposes the UITextureAnim component to Lua. Register builds tables of Lua-visible methods and
 * fields and passes them to LuaScriptMgr.RegisterLib, with MonoBehaviour as the base type. The
 * component's type is found once, by name, in Driver.Instance.AScript. Every accessor and method
 * then reaches the component through reflection on that type. Getters push a field value, setters
 * convert stack slot 3 to the field's type and store it, and methods check their argument count
 * before invoking the member by name.
 */
using System;
using LuaInterface;

public class UITextureAnimWrap
{
	/// <summary>
	/// Resolved when this wrapper type is initialized, so Driver.Instance and its AScript must be
	/// ready before Register or any accessor first runs; every reflective lookup below depends on
	/// this value.
	/// </summary>
	private static System.Type classType = Driver.Instance.AScript.GetType("UITextureAnim");

	public static void Register(System.IntPtr L)
	{
		// The string keys are the names Lua code calls. "New" is bound to a function that only
		// raises an error, and "__eq" supplies the == metamethod.
		LuaMethod[] fncs = new LuaMethod[]
		{
			new LuaMethod("InitData", InitData),
			new LuaMethod("PlayAnim", PlayAnim),
			new LuaMethod("New", _CreateUITextureAnim),
			new LuaMethod("GetClassType", GetClassType),
			new LuaMethod("__eq", Lua_Eq),
		};

		// Each name here must match a public field on the component exactly, because the getters
		// and setters look fields up with GetField using the same strings.
		LuaField[] flds = new LuaField[]
		{
			new LuaField("isAuto", get_isAuto, set_isAuto),
			new LuaField("TimeGap", get_TimeGap, set_TimeGap),
			new LuaField("countX", get_countX, set_countX),
			new LuaField("countY", get_countY, set_countY),
			new LuaField("loop", get_loop, set_loop),
			new LuaField("DestrySelf", get_DestrySelf, set_DestrySelf),
		};

		LuaScriptMgr.RegisterLib(L, "UITextureAnim", classType, fncs, flds, typeof(UnityEngine.MonoBehaviour));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateUITextureAnim(IntPtr L)
	{
		// luaL_error raises a Lua error and does not return normally, so the return value is never
		// seen by Lua.
		LuaDLL.luaL_error(L, "UITextureAnim class does not have a constructor function");
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		// Returns one value, the resolved System.Type itself.
		LuaScriptMgr.Push(L, classType);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_isAuto(IntPtr L)
	{
		// Slot 1 holds the object being indexed. When it resolves to null, the message tells a
		// plain Lua table (no such member) apart from any other value, such as nil.
		object obj = LuaScriptMgr.GetLuaObject(L, 1);

        if (obj == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
            {
                LuaDLL.luaL_error(L, "unknown member name isAuto");
            }
            else
            {
                LuaDLL.luaL_error(L, "attempt to index isAuto on a nil value");
            }
        }

		// The field is looked up by name on every call, and its boxed value is handed to Push as
		// an object.
		object ret = classType.GetField("isAuto").GetValue(obj);
		LuaScriptMgr.Push(L, ret);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_TimeGap(IntPtr L)
	{
		object obj = LuaScriptMgr.GetLuaObject(L, 1);

        if (obj == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
            {
                LuaDLL.luaL_error(L, "unknown member name TimeGap");
            }
            else
            {
                LuaDLL.luaL_error(L, "attempt to index TimeGap on a nil value");
            }
        }

		// TimeGap comes back as whatever the component stores; setting it narrows a Lua number to
		// float.
		object ret = classType.GetField("TimeGap").GetValue(obj);
		LuaScriptMgr.Push(L, ret);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_countX(IntPtr L)
	{
		object obj = LuaScriptMgr.GetLuaObject(L, 1);

        if (obj == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
            {
                LuaDLL.luaL_error(L, "unknown member name countX");
            }
            else
            {
                LuaDLL.luaL_error(L, "attempt to index countX on a nil value");
            }
        }

		object ret = classType.GetField("countX").GetValue(obj);
		LuaScriptMgr.Push(L, ret);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_countY(IntPtr L)
	{
		object obj = LuaScriptMgr.GetLuaObject(L, 1);

        if (obj == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
            {
                LuaDLL.luaL_error(L, "unknown member name countY");
            }
            else
            {
                LuaDLL.luaL_error(L, "attempt to index countY on a nil value");
            }
        }

		object ret = classType.GetField("countY").GetValue(obj);
		LuaScriptMgr.Push(L, ret);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_loop(IntPtr L)
	{
		object obj = LuaScriptMgr.GetLuaObject(L, 1);

        if (obj == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
            {
                LuaDLL.luaL_error(L, "unknown member name loop");
            }
            else
            {
                LuaDLL.luaL_error(L, "attempt to index loop on a nil value");
            }
        }

		object ret = classType.GetField("loop").GetValue(obj);
		LuaScriptMgr.Push(L, ret);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_DestrySelf(IntPtr L)
	{
		object obj = LuaScriptMgr.GetLuaObject(L, 1);

        if (obj == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
            {
                LuaDLL.luaL_error(L, "unknown member name DestrySelf");
            }
            else
            {
                LuaDLL.luaL_error(L, "attempt to index DestrySelf on a nil value");
            }
        }

		object ret = classType.GetField("DestrySelf").GetValue(obj);
		LuaScriptMgr.Push(L, ret);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_isAuto(IntPtr L)
	{
		// Setters share the getters' null handling on slot 1; the new value is read from slot 3.
		object obj = LuaScriptMgr.GetLuaObject(L, 1);

        if (obj == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
            {
                LuaDLL.luaL_error(L, "unknown member name isAuto");
            }
            else
            {
                LuaDLL.luaL_error(L, "attempt to index isAuto on a nil value");
            }
        }

		// GetBoolean supplies the bool stored into the field.
		classType.GetField("isAuto").SetValue(obj, LuaScriptMgr.GetBoolean(L, 3));
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_TimeGap(IntPtr L)
	{
		object obj = LuaScriptMgr.GetLuaObject(L, 1);

        if (obj == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
            {
                LuaDLL.luaL_error(L, "unknown member name TimeGap");
            }
            else
            {
                LuaDLL.luaL_error(L, "attempt to index TimeGap on a nil value");
            }
        }

		// Lua numbers arrive as double and are narrowed to float before SetValue, since the boxed
		// type must match the field's type.
		classType.GetField("TimeGap").SetValue(obj, (float)LuaScriptMgr.GetNumber(L, 3));
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_countX(IntPtr L)
	{
		object obj = LuaScriptMgr.GetLuaObject(L, 1);

        if (obj == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
            {
                LuaDLL.luaL_error(L, "unknown member name countX");
            }
            else
            {
                LuaDLL.luaL_error(L, "attempt to index countX on a nil value");
            }
        }

		// The int cast truncates toward zero, so 2.9 stores 2 and -1.5 stores -1.
		classType.GetField("countX").SetValue(obj, (int)LuaScriptMgr.GetNumber(L, 3));
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_countY(IntPtr L)
	{
		object obj = LuaScriptMgr.GetLuaObject(L, 1);

        if (obj == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
            {
                LuaDLL.luaL_error(L, "unknown member name countY");
            }
            else
            {
                LuaDLL.luaL_error(L, "attempt to index countY on a nil value");
            }
        }

		// Same truncation as countX; fractional grid counts are silently dropped.
		classType.GetField("countY").SetValue(obj, (int)LuaScriptMgr.GetNumber(L, 3));
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_loop(IntPtr L)
	{
		object obj = LuaScriptMgr.GetLuaObject(L, 1);

        if (obj == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
            {
                LuaDLL.luaL_error(L, "unknown member name loop");
            }
            else
            {
                LuaDLL.luaL_error(L, "attempt to index loop on a nil value");
            }
        }

		// The value in slot 3 is read with GetBoolean.
		classType.GetField("loop").SetValue(obj, LuaScriptMgr.GetBoolean(L, 3));
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_DestrySelf(IntPtr L)
	{
		object obj = LuaScriptMgr.GetLuaObject(L, 1);

        if (obj == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
            {
                LuaDLL.luaL_error(L, "unknown member name DestrySelf");
            }
            else
            {
                LuaDLL.luaL_error(L, "attempt to index DestrySelf on a nil value");
            }
        }

		// The value in slot 3 is read with GetBoolean.
		classType.GetField("DestrySelf").SetValue(obj, LuaScriptMgr.GetBoolean(L, 3));
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int InitData(IntPtr L)
	{
		// Exactly one argument, the component itself; GetUnityObjectSelf fetches it from slot 1
		// against the name "UITextureAnim".
		LuaScriptMgr.CheckArgsCount(L, 1);

		object obj = LuaScriptMgr.GetUnityObjectSelf(L, 1, "UITextureAnim");
		// Invoked with a null argument array, so the component's InitData must take no parameters;
		// GetMethod by name alone also requires it not to be overloaded.
		System.Reflection.MethodInfo func = classType.GetMethod("InitData");
		func.Invoke(obj, null);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int PlayAnim(IntPtr L)
	{
		// Expects self plus one callback argument.
		LuaScriptMgr.CheckArgsCount(L, 2);

		object obj = LuaScriptMgr.GetUnityObjectSelf(L, 1, "UITextureAnim");
		System.Action arg0 = null;
		LuaTypes funcType = LuaDLL.lua_type(L, 2);

        // Anything other than a Lua function is converted as a .NET object of type Action, for
        // example a delegate already pushed from C#.
        if (funcType != LuaTypes.LUA_TFUNCTION)
        {
			arg0 = (System.Action)LuaScriptMgr.GetNetObject(L, 2, typeof(System.Action));
		}
		else
		{
			LuaFunction func = LuaScriptMgr.GetLuaFunction(L, 2);
			// The Lua function is wrapped in a parameterless closure, and the closure keeps the
			// LuaFunction reference for as long as the component holds the delegate.
			arg0 = () => { func.Call(); };
		}

		System.Reflection.MethodInfo func0 = classType.GetMethod("PlayAnim");
		// The delegate is the sole argument, so the component's PlayAnim must take one parameter
		// that accepts an Action.
		object[] o = new object[]{ arg0 };
		func0.Invoke(obj, o);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Lua_Eq(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		
		// Each operand is cast with as, so any value that is not a UnityEngine.Object becomes null
		// before comparing.
		UnityEngine.Object obj1 = LuaScriptMgr.GetLuaObject(L, 1) as UnityEngine.Object;
		UnityEngine.Object obj2 = LuaScriptMgr.GetLuaObject(L, 2) as UnityEngine.Object;
		// This uses UnityEngine.Object's overloaded ==. A destroyed component therefore equals
		// null, and two non-Unity operands both become null and compare true.
		bool o = obj1 == obj2;
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
