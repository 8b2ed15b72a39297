using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.IO;
using System.IO.Compression;
using System.Text;
using LuaFramework;
using UnityEngine;

// Test data made in temporary folders: bundles are zips of named text entries.
static class TestData {
    public static string NewDataPath() {
        string root = Path.Combine(Path.GetTempPath(), "game" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = Path.Combine(root, "persistent");
        Application.streamingAssetsPath = Path.Combine(root, "streaming");
        Directory.CreateDirectory(Util.DataPath);
        return Util.DataPath;
    }

    // Entries given as name, content, name, content ...
    public static void Bundle(string file, params string[] entries) {
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create)) {
            for (int i = 0; i < entries.Length; i += 2) {
                using (Stream s = zip.CreateEntry(entries[i]).Open()) {
                    byte[] bytes = Encoding.UTF8.GetBytes(entries[i + 1]);
                    s.Write(bytes, 0, bytes.Length);
                }
            }
        }
    }

    // The first result of a Lua call, as a function.
    public static LuaInterface.LuaFunction Fn(string module, string func, params object[] args) {
        return (LuaInterface.LuaFunction)Util.CallMethod(module, func, args)[0];
    }

    // Runs frames until the condition holds (loads run on other threads), for ten seconds at most.
    public static void StepUntil(Func<bool> condition) {
        for (int i = 0; i < 10000 && !condition(); i++) {
            Host.Step();
            System.Threading.Thread.Sleep(1);
        }
    }

    // A listener on 127.0.0.1 answering every request with answer (or status); bodies get the
    // request bodies.
    public static HttpListener Serve(byte[] answer, List<string> bodies, out string url, int status = 200) {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        Task.Run(async () => {
            while (listener.IsListening) {
                HttpListenerContext ctx = await listener.GetContextAsync();
                lock (bodies) bodies.Add(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                ctx.Response.StatusCode = status;
                ctx.Response.ContentLength64 = answer.Length;
                ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                ctx.Response.Close();
            }
        });
        return listener;
    }

    // The sample package with files added (path in the package, content ...), packed and started
    // through the start, as the scene does; it returns once Lua has run the version check.
    public static GameObject StartApp(params string[] files) {
        string package = Path.Combine(NewDataPath(), "../package");
        string sample = Path.Combine(AppContext.BaseDirectory, "package");
        foreach (string file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories)) {
            Write(Path.Combine(package, Path.GetRelativePath(sample, file)), File.ReadAllText(file));
        }
        for (int i = 0; i < files.Length; i += 2) Write(Path.Combine(package, files[i]), files[i + 1]);
        Program.Pack(package, Application.streamingAssetsPath);
        PlayerPrefs.DeleteKey("com.superpoker.allarix");
        if (Camera.main == null) new GameObject("Main Camera").AddComponent<Camera>();
        GameObject app = new GameObject("GameManager");
        app.AddComponent<Main>();
        StepUntil(() => app.GetComponent<ExternCall>() != null);
        return app;
    }

    static void Write(string file, string text) {
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    public static void StopApp(GameObject app) {
        UnityEngine.Object.Destroy(app);
        for (GameObject go; (go = GameObject.Find("SoundEffect")) != null;) UnityEngine.Object.Destroy(go);
    }
}
