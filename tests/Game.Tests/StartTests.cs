/*
 * Tests the startup run by Main. The first start unpacks the packaged files, runs the Lua version
 * check and adds ExternCall, and a later start with the pref key set goes straight to the update
 * check. The static constructor registers the progress, complete and failed commands once, writing
 * them as text into messages, and it copies every log line into logs. Both lists are static and
 * are cleared for each test. Restart destroys the app and builds a new GameManager with Main on
 * the same data path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LuaFramework;
using UnityEngine;
using Xunit;

public class StartTests : IDisposable {
    static readonly List<string> messages = new List<string>();
    static readonly List<string> logs = new List<string>();
    GameObject app;

    static StartTests() {
        // A progress note is stored as its title plus the percent times 100, rounded, so a percent
        // of 0.5 shows as "title 50".
        Facade.Instance.RegisterCommand("UpdateMessage", b => messages.Add(((NotiProgress)b).title + " " + Math.Round(((NotiProgress)b).percent * 100)));
        Facade.Instance.RegisterCommand("UpdateComplete", b => messages.Add("complete"));
        Facade.Instance.RegisterCommand("UpdateFailed", b => messages.Add("failed " + ((NotiProgress)b).title));
        Application.logMessageReceived += (text, stack, type) => logs.Add(text);
    }

    // The sample package with a view, a game, a pool prefab and a stray file among the Lua bundles.
    public StartTests() {
        messages.Clear();
        logs.Clear();
        app = TestData.StartApp("res/lobbyview.res/LobbyView.prefab", "", "res/gameview.res/GameView.prefab", "",
            "res/chip.res/Chip.prefab", "", "lua/notes.txt", "no bundle", "lua/lua.res/T.lua", LuaBehaviourTests.Probe + "\nLobbyView = { Awake = T.rec('awake'), Start = T.rec('start') }");
        // The last progress message reaching 100 marks the end of the version check; the tests
        // read messages only after that.
        TestData.StepUntil(() => messages[messages.Count - 1].EndsWith(" 100"));
    }

    void Restart() {
        TestData.StopApp(app);
        messages.Clear();
        app = new GameObject("GameManager");
        app.AddComponent<Main>();
        // Runs a fixed 200 frames instead of waiting for one message, because a restart can end in
        // complete or in a failure.
        Host.Step(200);
    }

    public void Dispose() {
        TestData.StopApp(app);
    }

    static string Log() {
        return (string)Util.CallMethod("T", "Log")[0];
    }

    [Fact]
    public void StartsUnpackOnceAndStopOnABrokenPackage() {
        Assert.Equal("正在解包文件...不消耗流量 0", messages[0]);
        Assert.Contains("解包完成 100", messages);
        Assert.Contains("AppVersion.OnVersion", logs);
        Assert.Equal("Checking for updates... 100", messages[messages.Count - 1]);
        Assert.NotNull(app.GetComponent<ExternCall>());
        Assert.Equal(190, PlayerPrefs.GetInt("com.superpoker.allarix"));

        // The key written by the first start makes this start skip unpacking: its first message is
        // the update check at 0, and it ends in complete.
        Restart();
        Assert.Equal("检测更新中... 0", messages[0]);
        Assert.Contains("complete", messages);

        // A corrupt Game.zip plus a deleted key force unpacking again, and this time it fails at
        // 50 percent.
        File.WriteAllText(Application.streamingAssetsPath + "/Game.zip", "broken");
        PlayerPrefs.DeleteKey("com.superpoker.allarix");
        Restart();
        Assert.Equal("游戏加载失败... 50", messages[messages.Count - 1]);
    }

    [Fact]
    public void KeysPauseAndDestroyReachAppGame() {
        // Escape reaches AppGame.OnKeyboard as key code 27.
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Host.Pause(true);
        Host.Pause(false);
        UnityEngine.Object.Destroy(app);
        // Pause and resume map to OnGamePause and OnGameResume, and destroying the app calls
        // OnDestroy, in exactly this order.
        Assert.Equal(new[] { "AppGame.OnKeyboard 27", "AppGame.OnGamePause", "AppGame.OnGameResume", "AppGame.OnDestroy" }, logs.FindAll(l => l.StartsWith("AppGame")));
        // After the app is destroyed, calls into its Lua modules return null.
        Assert.Null(Util.CallMethod("AppVersion", "OnVersion"));
    }

    [Fact]
    public void DownloadResourceUnpacksAndRunsTheVersionCheckAgain() {
        var bodies = new List<string>();
        string url, package = Util.DataPath + "../package/", version = package + "lua/lua.res/AppVersion.lua";
        // Changes the version script's log text so that the rerun after the download can be told
        // apart from the first run.
        File.WriteAllText(version, File.ReadAllText(version).Replace("OnVersion\")", "OnVersion v2\")"));
        Program.Pack(package, package + "../update");
        byte[] zip = File.ReadAllBytes(package + "../update/Game.zip");
        var server = TestData.Serve(zip, bodies, out url);
        // Game.txt is removed so the assert below proves that the download writes it again.
        File.Delete(Util.DataPath + "Game.txt");
        messages.Clear();
        logs.Clear();
        app.GetComponent<AppManager>().DownloadResource(url, zip.Length);
        TestData.StepUntil(() => messages.Contains("complete"));
        // Progress message index 11 shows the downloaded amount against the total size, formatted
        // by Util.FormatSize.
        Assert.Contains("/" + Util.FormatSize(zip.Length), messages[11]);
        Assert.True(File.Exists(Util.DataPath + "Game.txt"));
        Assert.Contains("AppVersion.OnVersion v2", logs);
        server.Stop();

        messages.Clear();
        // When the expected size of 10 bytes does not match the real zip, the download reports
        // failed and never complete.
        app.GetComponent<AppManager>().DownloadResource(url, 10);
        TestData.StepUntil(() => messages.Exists(m => m.StartsWith("failed")));
        Assert.DoesNotContain("complete", messages);
    }

    [Fact]
    public void ViewsGamesAndPoolsAreMadeFromTheirBundles() {
        Facade.Instance.GetManager<LuaManager>().DoFile("T");
        GameManager game = app.GetComponent<GameManager>();
        Transform camera = Camera.main.transform;
        game.CreateView("LobbyView", TestData.Fn("T", "rec", "view"));
        Host.Step(5);
        // A second CreateView with the same name leaves a single child under the camera, yet the
        // callback runs again, so the log holds view twice.
        game.CreateView("LobbyView", TestData.Fn("T", "rec", "view"));
        Host.Step(2);
        GameObject view = camera.Find("LobbyView").gameObject;
        Assert.Equal(1, camera.childCount);
        Assert.NotNull(view.GetComponent<LuaBehaviour>());
        // LobbyView's Awake and Start, taken from its Lua table, each run once, before the first
        // callback.
        Assert.Equal("awake,LobbyView;start;view,LobbyView;view,LobbyView", Log());

        game.IntoGame("GameView", TestData.Fn("T", "rec", "game"));
        Host.Step(5);
        Assert.Equal("game,GameView", Log());
        // IntoGame hides the open view and keeps the screen awake; QuitGame shows the view again
        // and restores the system sleep setting.
        Assert.False(view.activeSelf);
        Assert.True(camera.Find("GameView").gameObject.activeSelf);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        game.QuitGame();
        Assert.True(view.activeSelf);
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
        // CloseView with false only hides the view; with true it destroys it.
        game.CloseView(view, false);
        Assert.False(view.activeSelf);
        game.CloseView(view, true);
        Assert.True(view == null);
        UnityEngine.Object.Destroy(camera.Find("GameView").gameObject);

        game.CreatePool("chips", 1, 1, "Chip");
        GameObject first = game.GetPool("chips", view = new GameObject("table"));
        GameObject second = game.GetPool("chips", view);
        // Each GetPool hands out an active object parented to the given transform, and the two
        // calls give two objects.
        Assert.True(first.activeSelf && first.transform.parent == view.transform && first != second);
        game.ReleasePool("chips", first);
        game.ReleasePool("chips", second);
        Assert.False(first.activeSelf);
        // The pool keeps one released object: first is hidden and kept, second is destroyed, and
        // the next GetPool returns first.
        Assert.True(second == null);
        Assert.Same(first, game.GetPool("chips", view));
        UnityEngine.Object.Destroy(view);
    }
}
