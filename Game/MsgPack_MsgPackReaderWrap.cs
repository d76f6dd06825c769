/*
 * Exposes MsgPack.MsgPackReader to Lua scripts through LuaInterface. Register builds a table of
 * method callbacks and a table of read-only field getters, then hands both to
 * LuaScriptMgr.RegisterLib under the Lua name "MsgPack.MsgPackReader". Each callback is a static
 * function over the Lua state: it takes the reader instance from stack slot 1 and any arguments
 * from the slots after it, calls the matching reader member, pushes one result and returns how
 * many values it pushed. Lua builds a reader with New(stream), then calls the Read* methods and
 * Is* predicates and reads the Value* fields on that object. The wrapper keeps no per-reader
 * state; all of it lives in the MsgPackReader instance.
 */
using System;
using LuaInterface;

public class MsgPack_MsgPackReaderWrap {
	public MsgPack_MsgPackReaderWrap() { }
	/// <summary>
	/// Cached Type handed back to Lua by GetClassType, so each call does not need a fresh typeof.
	/// </summary>
	static Type classType = typeof(MsgPack.MsgPackReader);
	public static void Register(System.IntPtr L) {
		// Each entry pairs the name Lua code uses with its static callback; "New" maps to the
		// constructor wrapper rather than to a reader method.
		LuaMethod[] methods = new LuaMethod[]{
			new LuaMethod("IsSigned", IsSigned),
			new LuaMethod("IsBoolean", IsBoolean),
			new LuaMethod("IsSigned64", IsSigned64),
			new LuaMethod("IsUnsigned", IsUnsigned),
			new LuaMethod("IsUnsigned64", IsUnsigned64),
			new LuaMethod("IsRaw", IsRaw),
			new LuaMethod("IsArray", IsArray),
			new LuaMethod("IsMap", IsMap),
			new LuaMethod("Read", Read),
			new LuaMethod("ReadValueRaw", ReadValueRaw),
			new LuaMethod("ReadByte", ReadByte),
			new LuaMethod("ReadShort", ReadShort),
			new LuaMethod("ReadInt", ReadInt),
			new LuaMethod("ReadString", ReadString),
			new LuaMethod("ReadRawString", ReadRawString),
			new LuaMethod("New", _CreateMsgPack_MsgPackReader),
			new LuaMethod("GetClassType", GetClassType),
		};

		// Every field gets a getter and a null setter, so no setter is supplied for any of these
		// reader properties.
		LuaField[] fields = new LuaField[]{
			new LuaField("Type", get_Type, null),
			new LuaField("ValueBoolean", get_ValueBoolean, null),
			new LuaField("Length", get_Length, null),
			new LuaField("ValueUnsigned", get_ValueUnsigned, null),
			new LuaField("ValueUnsigned64", get_ValueUnsigned64, null),
			new LuaField("ValueSigned", get_ValueSigned, null),
			new LuaField("ValueSigned64", get_ValueSigned64, null),
			new LuaField("ValueFloat", get_ValueFloat, null),
			new LuaField("ValueDouble", get_ValueDouble, null),
		};

		// Registers the library with System.Object as the base type, so members not listed above
		// resolve through the Object registration.
		LuaScriptMgr.RegisterLib(L, "MsgPack.MsgPackReader", typeof(MsgPack.MsgPackReader), methods, fields, typeof(System.Object));
	}

	/// <summary>
	/// MonoPInvokeCallback marks the method as callable from native Lua code when the runtime
	/// compiles ahead of time.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int _CreateMsgPack_MsgPackReader(IntPtr L) {
		// lua_gettop gives the number of values on the stack, which here is the number of
		// arguments passed to New.
		int count = LuaDLL.lua_gettop(L);

		// Only the one-argument form New(stream) is handled; zero or two or more arguments fall
		// through to the error below.
		if (count == 1) {
			// GetNetObject fetches the wrapped .NET object in slot 1 as a Stream; the reader is
			// then built over that stream.
			System.IO.Stream arg0 = (System.IO.Stream)LuaScriptMgr.GetNetObject(L, 1, typeof(System.IO.Stream));
			MsgPack.MsgPackReader obj = new MsgPack.MsgPackReader(arg0);
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}

		// luaL_error raises a Lua error and does not return to this code, so the return 0 after it
		// only satisfies the compiler.
		LuaDLL.luaL_error(L, "invalid arguments to method: MsgPack.MsgPackReader.New");
		return 0;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L) {
		LuaScriptMgr.Push(L, classType);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_Type(IntPtr L) {
		// GetLuaObject yields the .NET object behind slot 1; the cast gives null when slot 1 holds
		// nothing that maps to a reader.
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)o;

		// On a null reader the message depends on slot 1: a plain Lua table means the member name
		// was not found, anything else is treated as indexing nil. luaL_error does not return, so
		// obj.Type is never read on a null reader.
		if (obj == null) {
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE) {
				LuaDLL.luaL_error(L, "unknown member name Type");
			} else {
				LuaDLL.luaL_error(L, "attempt to index Type on a nil value");
			}
		}

		// The cast to Enum selects the Push overload for enum values rather than one for a
		// specific type.
		LuaScriptMgr.Push(L, (Enum)obj.Type);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_ValueBoolean(IntPtr L) {
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)o;

		if (obj == null) {
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE) {
				LuaDLL.luaL_error(L, "unknown member name ValueBoolean");
			} else {
				LuaDLL.luaL_error(L, "attempt to index ValueBoolean on a nil value");
			}
		}

		// Same null guard as get_Type; the boolean is pushed as a Lua boolean.
		LuaScriptMgr.Push(L, obj.ValueBoolean);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_Length(IntPtr L) {
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)o;

		if (obj == null) {
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE) {
				LuaDLL.luaL_error(L, "unknown member name Length");
			} else {
				LuaDLL.luaL_error(L, "attempt to index Length on a nil value");
			}
		}

		// Length is read from the reader after the same null check and pushed as one Lua value.
		LuaScriptMgr.Push(L, obj.Length);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_ValueUnsigned(IntPtr L) {
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)o;

		if (obj == null) {
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE) {
				LuaDLL.luaL_error(L, "unknown member name ValueUnsigned");
			} else {
				LuaDLL.luaL_error(L, "attempt to index ValueUnsigned on a nil value");
			}
		}

		// Pushes the unsigned value as stored on the reader; the wrapper does no range check.
		LuaScriptMgr.Push(L, obj.ValueUnsigned);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_ValueUnsigned64(IntPtr L) {
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)o;

		if (obj == null) {
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE) {
				LuaDLL.luaL_error(L, "unknown member name ValueUnsigned64");
			} else {
				LuaDLL.luaL_error(L, "attempt to index ValueUnsigned64 on a nil value");
			}
		}

		// Pushes the 64-bit unsigned value as stored on the reader; how Push converts it for Lua
		// is left to LuaScriptMgr.
		LuaScriptMgr.Push(L, obj.ValueUnsigned64);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_ValueSigned(IntPtr L) {
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)o;

		if (obj == null) {
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE) {
				LuaDLL.luaL_error(L, "unknown member name ValueSigned");
			} else {
				LuaDLL.luaL_error(L, "attempt to index ValueSigned on a nil value");
			}
		}

		// Same pattern as the other getters: guard against a missing reader, then push the signed
		// value.
		LuaScriptMgr.Push(L, obj.ValueSigned);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_ValueSigned64(IntPtr L) {
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)o;

		if (obj == null) {
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE) {
				LuaDLL.luaL_error(L, "unknown member name ValueSigned64");
			} else {
				LuaDLL.luaL_error(L, "attempt to index ValueSigned64 on a nil value");
			}
		}

		// Pushes the 64-bit signed value as stored on the reader; the wrapper adds no conversion
		// of its own.
		LuaScriptMgr.Push(L, obj.ValueSigned64);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_ValueFloat(IntPtr L) {
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)o;

		if (obj == null) {
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE) {
				LuaDLL.luaL_error(L, "unknown member name ValueFloat");
			} else {
				LuaDLL.luaL_error(L, "attempt to index ValueFloat on a nil value");
			}
		}

		// Pushes the float value after the usual null check.
		LuaScriptMgr.Push(L, obj.ValueFloat);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_ValueDouble(IntPtr L) {
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)o;

		if (obj == null) {
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE) {
				LuaDLL.luaL_error(L, "unknown member name ValueDouble");
			} else {
				LuaDLL.luaL_error(L, "attempt to index ValueDouble on a nil value");
			}
		}

		// Pushes the double value after the usual null check.
		LuaScriptMgr.Push(L, obj.ValueDouble);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int IsSigned(IntPtr L) {
		// CheckArgsCount requires exactly one argument, the reader itself, as when Lua calls
		// reader:IsSigned().
		LuaScriptMgr.CheckArgsCount(L, 1);
		// GetNetObjectSelf checks slot 1 against the named type; the name is passed so that a
		// failed check can name the expected type.
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)LuaScriptMgr.GetNetObjectSelf(L, 1, "MsgPack.MsgPackReader");
		bool o = obj.IsSigned();
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int IsBoolean(IntPtr L) {
		LuaScriptMgr.CheckArgsCount(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)LuaScriptMgr.GetNetObjectSelf(L, 1, "MsgPack.MsgPackReader");
		bool o = obj.IsBoolean();
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int IsSigned64(IntPtr L) {
		LuaScriptMgr.CheckArgsCount(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)LuaScriptMgr.GetNetObjectSelf(L, 1, "MsgPack.MsgPackReader");
		// As with IsSigned, the predicate's bool result is pushed straight to Lua.
		bool o = obj.IsSigned64();
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int IsUnsigned(IntPtr L) {
		LuaScriptMgr.CheckArgsCount(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)LuaScriptMgr.GetNetObjectSelf(L, 1, "MsgPack.MsgPackReader");
		bool o = obj.IsUnsigned();
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int IsUnsigned64(IntPtr L) {
		LuaScriptMgr.CheckArgsCount(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)LuaScriptMgr.GetNetObjectSelf(L, 1, "MsgPack.MsgPackReader");
		bool o = obj.IsUnsigned64();
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int IsRaw(IntPtr L) {
		LuaScriptMgr.CheckArgsCount(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)LuaScriptMgr.GetNetObjectSelf(L, 1, "MsgPack.MsgPackReader");
		bool o = obj.IsRaw();
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int IsArray(IntPtr L) {
		LuaScriptMgr.CheckArgsCount(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)LuaScriptMgr.GetNetObjectSelf(L, 1, "MsgPack.MsgPackReader");
		// Same single-argument shape as the other Is* predicates.
		bool o = obj.IsArray();
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int IsMap(IntPtr L) {
		LuaScriptMgr.CheckArgsCount(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)LuaScriptMgr.GetNetObjectSelf(L, 1, "MsgPack.MsgPackReader");
		bool o = obj.IsMap();
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int Read(IntPtr L) {
		LuaScriptMgr.CheckArgsCount(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)LuaScriptMgr.GetNetObjectSelf(L, 1, "MsgPack.MsgPackReader");
		// Read takes no arguments beyond self, and its bool result is passed straight back to Lua.
		bool o = obj.Read();
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ReadValueRaw(IntPtr L) {
		// Four stack values are required: the reader, a byte array, and two integers, in that
		// order.
		LuaScriptMgr.CheckArgsCount(L, 4);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)LuaScriptMgr.GetNetObjectSelf(L, 1, "MsgPack.MsgPackReader");
		// GetArrayNumber<byte> builds a byte array from the Lua value in slot 2.
		byte[] arg0 = LuaScriptMgr.GetArrayNumber<byte>(L, 2);
		// The (int) cast drops any fractional part of the Lua number, for example 3.7 becomes 3.
		int arg1 = (int)LuaScriptMgr.GetNumber(L, 3);
		int arg2 = (int)LuaScriptMgr.GetNumber(L, 4);
		// The int returned by ReadValueRaw is pushed back to Lua as the single result.
		int o = obj.ReadValueRaw(arg0, arg1, arg2);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ReadByte(IntPtr L) {
		LuaScriptMgr.CheckArgsCount(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)LuaScriptMgr.GetNetObjectSelf(L, 1, "MsgPack.MsgPackReader");
		// The byte result reaches Lua as an ordinary number.
		byte o = obj.ReadByte();
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ReadShort(IntPtr L) {
		LuaScriptMgr.CheckArgsCount(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)LuaScriptMgr.GetNetObjectSelf(L, 1, "MsgPack.MsgPackReader");
		// The short is widened on push, so Lua sees an ordinary number.
		short o = obj.ReadShort();
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ReadInt(IntPtr L) {
		LuaScriptMgr.CheckArgsCount(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)LuaScriptMgr.GetNetObjectSelf(L, 1, "MsgPack.MsgPackReader");
		int o = obj.ReadInt();
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ReadString(IntPtr L) {
		LuaScriptMgr.CheckArgsCount(L, 1);
		MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)LuaScriptMgr.GetNetObjectSelf(L, 1, "MsgPack.MsgPackReader");
		// Pushes the string from ReadString as the single result.
		string o = obj.ReadString();
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ReadRawString(IntPtr L) {
		// ReadRawString has two overloads, so the argument count picks which one to call.
		int count = LuaDLL.lua_gettop(L);

		// One value means only the reader was passed, so the parameterless overload is used.
		if (count == 1) {
			MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)LuaScriptMgr.GetNetObjectSelf(L, 1, "MsgPack.MsgPackReader");
			string o = obj.ReadRawString();
			LuaScriptMgr.Push(L, o);
			return 1;
		} else if (count == 2) {
			MsgPack.MsgPackReader obj = (MsgPack.MsgPackReader)LuaScriptMgr.GetNetObjectSelf(L, 1, "MsgPack.MsgPackReader");
			byte[] arg0 = LuaScriptMgr.GetArrayNumber<byte>(L, 2);
			string o = obj.ReadRawString(arg0);
			LuaScriptMgr.Push(L, o);
			return 1;
		}

		// Any other argument count raises a Lua error naming this method.
		LuaDLL.luaL_error(L, "invalid arguments to method: MsgPack.MsgPackReader.ReadRawString");
		return 0;
	}
}
