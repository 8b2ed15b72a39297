// Stand-in for ToLua's LuaState (ToLua, a Unity plug-in, is not here): the Lua work is handed on
// to MoonSharp. As ToLua's generated binder does, Lua reaches C# types by their full names
// (LuaFramework.Util, UnityEngine.GameObject, UIVideoAds) and the public members of the objects
// passed to it; files and require are read through LuaFileUtils.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;
using MoonSharp.Interpreter.Loaders;

namespace LuaInterface {
    public class LuaState : IDisposable {
        internal static readonly HashSet<Script> live = new HashSet<Script>();
        Script script;
        Dictionary<string, Type> types;

        static LuaState() {
            // MoonSharp takes the UnityEngine stand-in for Unity and tries Unity's own script
            // loader, which is not here; its complaint is not shown (a loader is set at Start).
            System.IO.TextWriter output = Console.Out;
            Console.SetOut(System.IO.TextWriter.Null);
            Script.WarmUp();
            Console.SetOut(output);
            UserData.RegistrationPolicy = InteropRegistrationPolicy.Automatic;
            Script.GlobalOptions.CustomConverters.SetScriptToClrCustomConversion(DataType.Function, typeof(LuaFunction), v => new LuaFunction(v.Function));
        }

        public void Start() {
            script = new Script(CoreModules.Preset_Complete);
            script.Options.ScriptLoader = new FileUtilsLoader();
            script.Globals.MetaTable = Namespace(null);
            live.Add(script);
        }

        public void DoFile(string fileName) {
            byte[] bytes = LuaFileUtils.Instance.ReadFile(fileName);
            if (bytes == null) throw new ScriptRuntimeException("cannot open " + fileName);
            script.DoString(Encoding.UTF8.GetString(bytes), null, fileName);
        }

        // A function by its dotted name ("AppVersion.OnVersion"); null when there is none.
        public LuaFunction GetFunction(string funcName) {
            DynValue v = DynValue.NewTable(script.Globals);
            foreach (string part in funcName.Split('.')) {
                if (v.Type != DataType.Table) return null;
                v = v.Table.Get(part);
            }
            return v.Type == DataType.Function ? new LuaFunction(v.Function) : null;
        }

        public void Dispose() {
            live.Remove(script);
            script = null;
            LuaFileUtils.Instance.Dispose();
        }

        // The metatable of a namespace: an unknown name is a type or a nested namespace.
        Table Namespace(string prefix) {
            Table meta = new Table(script);
            meta["__index"] = DynValue.NewCallback((ctx, args) => {
                string full = prefix == null ? args[1].String : prefix + "." + args[1].String;
                DynValue found = Resolve(full);
                if (!found.IsNil()) args[0].Table.Set(args[1], found);
                return found;
            });
            return meta;
        }

        DynValue Resolve(string fullName) {
            if (types == null) types = BoundTypes();
            Type type;
            if (types.TryGetValue(fullName, out type)) {
                UserData.RegisterType(type);
                return UserData.CreateStatic(type);
            }
            foreach (string name in types.Keys) {
                if (name.StartsWith(fullName + ".", StringComparison.Ordinal)) {
                    Table ns = new Table(script);
                    ns.MetaTable = Namespace(fullName);
                    return DynValue.NewTable(ns);
                }
            }
            return DynValue.Nil;
        }

        // The engine's types and those of the assemblies written against it.
        static Dictionary<string, Type> BoundTypes() {
            var found = new Dictionary<string, Type>();
            Assembly engine = typeof(LuaState).Assembly;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies()) {
                bool bound = asm == engine;
                foreach (AssemblyName r in asm.GetReferencedAssemblies()) bound |= r.Name == engine.GetName().Name;
                if (!bound) continue;
                foreach (Type t in asm.GetExportedTypes()) {
                    if (!t.IsNested) found[t.FullName] = t;
                }
            }
            return found;
        }

        internal static object[] ToObjects(DynValue result) {
            DynValue[] values = result.Type == DataType.Tuple ? result.Tuple : new[] { result };
            object[] objects = new object[values.Length];
            for (int i = 0; i < values.Length; i++) {
                objects[i] = values[i].Type == DataType.Function ? new LuaFunction(values[i].Function) : values[i].ToObject();
            }
            return objects;
        }

        class FileUtilsLoader : ScriptLoaderBase {
            public override bool ScriptFileExists(string name) {
                return LuaFileUtils.Instance.ReadFile(name) != null;
            }

            public override object LoadFile(string file, Table globalContext) {
                return Encoding.UTF8.GetString(LuaFileUtils.Instance.ReadFile(file));
            }

            public override string ResolveModuleName(string modname, Table globalContext) {
                string file = modname.Replace('.', '/');
                return ScriptFileExists(file) ? file : null;
            }
        }
    }

    // Stand-in for ToLua's LuaFunction: a Lua function held by C#. Once disposed, or once its
    // LuaState is disposed, a call reaches no Lua code.
    public class LuaFunction : IDisposable {
        Closure closure;

        internal LuaFunction(Closure closure) {
            this.closure = closure;
        }

        bool alive {
            get { return closure != null && LuaState.live.Contains(closure.OwnerScript); }
        }

        public void Call() {
            if (alive) closure.Call();
        }

        public object[] Call(params object[] args) {
            if (!alive) return null;
            return LuaState.ToObjects(closure.Call(args ?? new object[0]));
        }

        public void CallOnce() {
            Call();
            Dispose();
        }

        public void Dispose() {
            closure = null;
        }
    }
}
