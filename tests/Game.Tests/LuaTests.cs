/*
 * Checks the Lua bridge. Bundle names given to the loader are lowered before the file is looked
 * up, and a bundle with no file is skipped. A module run through Util.CallMethod can call back
 * into C#, and calls return null for a missing function or once the manager is closed.
 */
using LuaFramework;
using LuaInterface;
using UnityEngine;
using Xunit;

public class LuaTests {
    [Fact]
    public void LuaLoaderRegistersBundlesByLowerCaseNameAndSkipsMissingFiles() {
        string data = TestData.NewDataPath();
        TestData.Bundle(data + "lua/lua_ui.res", "Panel.lua", "return 1");
        var loader = new LuaLoader();
        // Registered as Lua_UI.res but written to disk as lua_ui.res, so the lookup only succeeds
        // if the name is lowered.
        loader.AddBundle("lua/Lua_UI.res");
        loader.AddBundle("lua/Missing.res");
        // The shared LuaFileUtils finds Panel.lua in lua_ui.res under the UI/ prefix, while the
        // loader given only the bare name returns null.
        Assert.Equal("return 1", System.Text.Encoding.UTF8.GetString(LuaFileUtils.Instance.ReadFile("UI/Panel")));
        Assert.Null(loader.ReadFile("Panel"));
    }

    [Fact]
    public void CallMethodRunsALuaModuleThatCallsBackIntoCSharp() {
        GameObject app = TestData.StartApp("lua/lua.res/Calc.lua", @"
            local helper = require 'UI.Helper'
            Calc = {}
            function Calc.Add(a, b, go)
                local found = UnityEngine.GameObject.Find(go.name)
                return helper.twice(a + b), found.name, LuaFramework.Util.FormatSize(2048)
            end
            function Calc.Counter()
                local n = 0
                return function() n = n + 1; Calc.count = n end
            end",
            "lua/lua_ui.res/Helper.lua", "return { twice = function(x) return x * 2 end }");
        LuaManager lua = Facade.Instance.GetManager<LuaManager>();
        lua.DoFile("Calc");
        var go = new GameObject("luaProbe");

        object[] results = Util.CallMethod("Calc", "Add", 2, 3, go);
        // Lua numbers come back as doubles: twice(2 + 3) gives 10.0, and 2048 bytes format as
        // 2.00KB.
        Assert.Equal(new object[] { 10.0, "luaProbe", "2.00KB" }, results);
        Assert.Null(Util.CallMethod("Calc", "Missing"));

        var counter = (LuaFunction)Util.CallMethod("Calc", "Counter")[0];
        counter.CallOnce();
        counter.Call();     // disposed: reaches no Lua
        lua.Close();
        // After Close, the module's function can no longer be reached, so the call yields null
        // instead of results.
        Assert.Null(Util.CallMethod("Calc", "Add", 1, 1, go));
        Object.Destroy(go);
        TestData.StopApp(app);
    }
}
