// Stand-in for uLua's LuaInterface, the binding layer between the game's C# and its Lua scripts. The
// Lua is real: Lua 5.4 through the NuGet package KeraLua. A C# function is entered through a
// trampoline: luaL_error throws, and any .NET exception is handed back to a small Lua guard that
// raises it as a Lua error from Lua code, so that no longjmp crosses .NET frames and pcall catches it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using KeraLua;

namespace LuaInterface
{
    public delegate int LuaCSFunction(IntPtr L);

    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }

    public enum LuaTypes { LUA_TNONE = -1, LUA_TNIL = 0, LUA_TBOOLEAN = 1, LUA_TLIGHTUSERDATA = 2, LUA_TNUMBER = 3, LUA_TSTRING = 4, LUA_TTABLE = 5, LUA_TFUNCTION = 6, LUA_TUSERDATA = 7, LUA_TTHREAD = 8 }

    public class LuaException : Exception
    {
        public LuaException(string message) : base(message) { }
    }

    public struct LuaMethod
    {
        public string name;
        public LuaCSFunction func;

        public LuaMethod(string str, LuaCSFunction f)
        {
            name = str;
            func = f;
        }
    }

    public struct LuaField
    {
        public string name;
        public LuaCSFunction getter;
        public LuaCSFunction setter;

        public LuaField(string str, LuaCSFunction g, LuaCSFunction s)
        {
            name = str;
            getter = g;
            setter = s;
        }
    }

    public static class LuaDLL
    {
        public static int lua_gettop(IntPtr L) { return Lua.FromIntPtr(L).GetTop(); }
        public static LuaTypes lua_type(IntPtr L, int index) { return (LuaTypes)(int)Lua.FromIntPtr(L).Type(index); }
        public static double lua_tonumber(IntPtr L, int index) { return Lua.FromIntPtr(L).ToNumber(index); }

        /// <summary>Raises a Lua error with the message: it throws, and the trampoline hands it to Lua.</summary>
        public static int luaL_error(IntPtr L, string message) { throw new LuaException(message); }
    }

    public class LuaFunction
    {
        readonly Lua lua;
        readonly int reference;

        internal LuaFunction(Lua lua, int reference)
        {
            this.lua = lua;
            this.reference = reference;
        }

        internal void Push(Lua l) { l.RawGetInteger(LuaRegistry.Index, reference); }

        public object[] Call(params object[] args)
        {
            Push(lua);
            return LuaScriptMgr.PCall(lua, args);
        }
    }

    /// <summary>Owns a Lua state for the host; its statics are the binding calls that the wraps use.</summary>
    public class LuaScriptMgr
    {
        const string Guard = @"
local S = {}
local function pass(...)
    if select('#', ...) == 2 and rawequal((...), S) then error(select(2, ...), 0) end
    return ...
end
local function guard(f) return function(...) return pass(f(...)) end end
local function lib(path, mt, M, Get, Set)
    local t = _G
    for part in string.gmatch(path, '[^%.]+') do
        t[part] = t[part] or {}
        t = t[part]
    end
    for k, f in pairs(M) do
        t[k] = f
        if k:sub(1, 2) == '__' then mt[k] = f end
    end
    mt.__index = function(o, k)
        if M[k] ~= nil then return M[k] end
        if Get[k] then return Get[k](o, k) end
        error('unknown member name ' .. tostring(k), 2)
    end
    mt.__newindex = function(o, k, v)
        if Set[k] then return Set[k](o, k, v) end
        error('field ' .. tostring(k) .. ' can not be set', 2)
    end
    setmetatable(t, { __index = function(c, k) if Get[k] then return Get[k](c, k) end end })
end
return S, guard, lib";

        static readonly Dictionary<int, object> objects = new Dictionary<int, object>();
        static readonly List<KeraLua.LuaFunction> keep = new List<KeraLua.LuaFunction>();
        static int nextId;
        static readonly KeraLua.LuaFunction collect = Keep(L =>
        {
            objects.Remove(Marshal.ReadInt32(Lua.FromIntPtr(L).ToUserData(1)));
            return 0;
        });

        readonly Lua lua;

        public LuaScriptMgr()
        {
            lua = new Lua();
            lua.DoString(Guard);
            lua.SetField((int)LuaRegistry.Index, "luaNet_lib");
            lua.SetField((int)LuaRegistry.Index, "luaNet_guard");
            lua.SetField((int)LuaRegistry.Index, "luaNet_error");
            NewMetaTable(lua, "luaNet_object");
            lua.Pop(1);
        }

        public IntPtr L { get { return lua.Handle; } }

        public object[] DoString(string chunk) { return Run(lua.LoadString(chunk, "chunk"), new object[0]); }
        public object[] DoFile(string fileName) { return Run(lua.LoadString(File.ReadAllText(fileName), "@" + fileName), new object[0]); }

        public object[] CallLuaFunction(string name, params object[] args)
        {
            lua.GetGlobal(name);
            return PCall(lua, args);
        }

        object[] Run(LuaStatus loaded, object[] args)
        {
            if (loaded != LuaStatus.OK) throw new LuaException(lua.ToString(-1));
            return PCall(lua, args);
        }

        /// <summary>Calls the function on top of the stack with the arguments; a Lua error becomes a LuaException.</summary>
        internal static object[] PCall(Lua lua, object[] args)
        {
            int baseTop = lua.GetTop() - 1;
            foreach (object a in args) PushVarObject(lua.Handle, a);
            if (lua.PCall(args.Length, -1, 0) != LuaStatus.OK)
            {
                string message = lua.ToString(-1);
                lua.SetTop(baseTop);
                throw new LuaException(message);
            }
            object[] results = new object[lua.GetTop() - baseTop];
            for (int i = 0; i < results.Length; i++) results[i] = ToObject(lua, baseTop + 1 + i);
            lua.SetTop(baseTop);
            return results;
        }

        static object ToObject(Lua lua, int index)
        {
            switch (lua.Type(index))
            {
                case LuaType.Boolean: return lua.ToBoolean(index);
                case LuaType.Number: return lua.ToNumber(index);
                case LuaType.String: return lua.ToString(index);
                case LuaType.UserData: return GetLuaObject(lua.Handle, index);
                case LuaType.Function:
                    lua.PushCopy(index);
                    return new LuaFunction(lua, lua.Ref(LuaRegistry.Index));
                default: return null;
            }
        }

        static KeraLua.LuaFunction Keep(KeraLua.LuaFunction f)
        {
            keep.Add(f);
            return f;
        }

        static void NewMetaTable(Lua lua, string name)
        {
            if (lua.NewMetaTable(name))
            {
                lua.PushCFunction(collect);
                lua.SetField(-2, "__gc");
            }
        }

        /// <summary>Pushes the C# function behind the trampoline and the Lua guard.</summary>
        static void PushFunction(Lua lua, LuaCSFunction func)
        {
            lua.GetField(LuaRegistry.Index, "luaNet_guard");
            lua.PushCFunction(Keep(L =>
            {
                try { return func(L); }
                catch (Exception e)
                {
                    if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                    Lua l = Lua.FromIntPtr(L);
                    l.GetField(LuaRegistry.Index, "luaNet_error");
                    l.PushString(e.Message);
                    return 2;
                }
            }));
            lua.Call(1, 1);
        }

        static string MetaName(Type type) { return "luaNet." + type.FullName; }

        /// <summary>A global table at the dotted path with the methods; a metatable for the type's objects.</summary>
        public static void RegisterLib(IntPtr L, string libName, Type t, LuaMethod[] regs, LuaField[] fields, Type baseType)
        {
            // The baseType argument is ignored here, unlike uLua, which makes the base type's
            // metatable the metatable of this type's metatable so that derived objects reach
            // inherited members. Here an object finds only its own type's members, or, through
            // PushObject, those of its nearest registered base when its own type has none.
            Lua lua = Lua.FromIntPtr(L);
            lua.GetField(LuaRegistry.Index, "luaNet_lib");
            lua.PushString(libName);
            NewMetaTable(lua, MetaName(t));
            lua.NewTable();
            foreach (LuaMethod m in regs)
            {
                PushFunction(lua, m.func);
                lua.SetField(-2, m.name);
            }
            lua.NewTable();
            lua.NewTable();
            foreach (LuaField f in fields)
            {
                if (f.getter != null)
                {
                    PushFunction(lua, f.getter);
                    lua.SetField(-3, f.name);
                }
                if (f.setter != null)
                {
                    PushFunction(lua, f.setter);
                    lua.SetField(-2, f.name);
                }
            }
            lua.Call(5, 0);
        }

        /// <summary>A userdata with the metatable of the object's type, or of its nearest registered base.</summary>
        public static void PushObject(IntPtr L, object o)
        {
            // Each push makes a new userdata with a new id, even for an object already in Lua, so
            // two pushes of the same object are not rawequal and count as different table keys.
            // uLua instead pushes again the userdata it already holds for that object.
            Lua lua = Lua.FromIntPtr(L);
            int id = ++nextId;
            objects[id] = o;
            Marshal.WriteInt32(lua.NewUserData(4), id);
            Type t = o.GetType();
            while (t != null && lua.GetMetaTable(MetaName(t)) == LuaType.Nil)
            {
                lua.Pop(1);
                t = t.BaseType;
            }
            if (t == null) lua.GetMetaTable("luaNet_object");
            lua.SetMetaTable(-2);
        }

        public static void Push(IntPtr L, object o) { PushVarObject(L, o); }

        /// <summary>Picks the Lua type from the value: numbers, enums as their number, strings, booleans, functions, objects.</summary>
        public static void PushVarObject(IntPtr L, object o)
        {
            // Integral values and enums arrive as Lua 5.4 integers, so math.type reports integer
            // for them, where uLua's Lua 5.1 has only floating-point numbers. A ulong above
            // long.MaxValue goes as a float.
            Lua lua = Lua.FromIntPtr(L);
            if (o == null) lua.PushNil();
            else if (o is bool) lua.PushBoolean((bool)o);
            else if (o is string) lua.PushString((string)o);
            else if (o is LuaFunction) ((LuaFunction)o).Push(lua);
            else if (o is float || o is double || o is decimal) lua.PushNumber(Convert.ToDouble(o));
            else if (o is ulong && (ulong)o > long.MaxValue) lua.PushNumber((ulong)o);
            else if (o is Enum || o is IConvertible && o.GetType().IsPrimitive) lua.PushInteger(Convert.ToInt64(o));
            else PushObject(L, o);
        }

        public static object GetLuaObject(IntPtr L, int index)
        {
            Lua lua = Lua.FromIntPtr(L);
            object o;
            if (lua.Type(index) != LuaType.UserData) return null;
            return objects.TryGetValue(Marshal.ReadInt32(lua.ToUserData(index)), out o) ? o : null;
        }

        public static object GetNetObject(IntPtr L, int index, Type t)
        {
            if (LuaDLL.lua_type(L, index) == LuaTypes.LUA_TNIL) return null;
            object o = GetLuaObject(L, index);
            if (o == null || !t.IsInstanceOfType(o)) LuaDLL.luaL_error(L, "argument #" + index + ": " + t.Name + " expected");
            return o;
        }

        public static object GetUnityObject(IntPtr L, int index, Type t) { return GetNetObject(L, index, t); }

        public static object GetNetObjectSelf(IntPtr L, int index, string typeName)
        {
            object o = GetLuaObject(L, index);
            if (o == null) LuaDLL.luaL_error(L, "object is nil: call " + typeName + " methods with ':'");
            return o;
        }

        public static object GetUnityObjectSelf(IntPtr L, int index, string typeName) { return GetNetObjectSelf(L, index, typeName); }

        public static double GetNumber(IntPtr L, int index)
        {
            Lua lua = Lua.FromIntPtr(L);
            if (!lua.IsNumber(index)) LuaDLL.luaL_error(L, "argument #" + index + ": number expected, got " + lua.TypeName(index));
            return lua.ToNumber(index);
        }

        public static string GetString(IntPtr L, int index)
        {
            Lua lua = Lua.FromIntPtr(L);
            if (lua.IsNil(index)) return null;
            if (!lua.IsStringOrNumber(index)) LuaDLL.luaL_error(L, "argument #" + index + ": string expected, got " + lua.TypeName(index));
            return lua.ToString(index);
        }

        public static string GetLuaString(IntPtr L, int index) { return GetString(L, index); }

        public static bool GetBoolean(IntPtr L, int index) { return Lua.FromIntPtr(L).ToBoolean(index); }

        /// <summary>A new array from the numbers of a Lua table.</summary>
        public static T[] GetArrayNumber<T>(IntPtr L, int index)
        {
            Lua lua = Lua.FromIntPtr(L);
            if (!lua.IsTable(index)) LuaDLL.luaL_error(L, "argument #" + index + ": table expected, got " + lua.TypeName(index));
            T[] array = new T[lua.RawLen(index)];
            for (int i = 0; i < array.Length; i++)
            {
                lua.RawGetInteger(index, i + 1);
                array[i] = (T)Convert.ChangeType(lua.ToNumber(-1), typeof(T));
                lua.Pop(1);
            }
            return array;
        }

        public static LuaFunction GetLuaFunction(IntPtr L, int index)
        {
            Lua lua = Lua.FromIntPtr(L);
            if (!lua.IsFunction(index)) LuaDLL.luaL_error(L, "argument #" + index + ": function expected, got " + lua.TypeName(index));
            lua.PushCopy(index);
            return new LuaFunction(lua.MainThread, lua.Ref(LuaRegistry.Index));
        }

        public static void CheckArgsCount(IntPtr L, int count)
        {
            int n = LuaDLL.lua_gettop(L);
            if (n != count) LuaDLL.luaL_error(L, "no overload takes " + n + " arguments: " + count + " expected");
        }
    }
}
