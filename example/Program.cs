/*
 * Runs the app without the engine's editor. It points Unity's data folders under the executable's
 * folder and packs the sample package into the StreamingAssets zip. It registers handlers for the
 * update commands, then builds the scene and steps frames until an end command arrives or 3000
 * frames pass. The handlers are registered before Main is added because AppManager's Awake starts
 * the app, and a command with no handler yet is dropped by the facade.
 */
using System;
using System.IO;
using LuaFramework;
using UnityEngine;

/// <summary>
/// The host: does Unity's part and no more. Packs the sample package as Unity's build would,
/// makes the scene, runs frames and prints what the loading screen would show.
/// </summary>
public static class Program {
    public static int Main() {
        string root = AppContext.BaseDirectory;
        Application.persistentDataPath = Path.Combine(root, "PersistentData");
        Application.streamingAssetsPath = Path.Combine(root, "StreamingAssets");
        Pack(Path.Combine(root, "package"), Application.streamingAssetsPath);

        string shown = null;
        string end = null;
        Facade.Instance.RegisterCommand("UpdateMessage", body => {
            NotiProgress msg = (NotiProgress)body;
            string line = string.Format("{0} {1:0}%", msg.title, msg.percent * 100);
            // A line is printed when the title changes or the rounded percent is a multiple of
            // ten. For example, after "Loading 40%", "Loading 43%" is skipped but "Loading 50%" is
            // printed.
            if (line != shown && (shown == null || !shown.StartsWith(msg.title) || Math.Round(msg.percent * 100) % 10 == 0)) {
                Console.WriteLine(line);
            }
            // shown is updated even for a skipped line, so an identical repeat of the last line
            // received is never printed.
            shown = line;
        });
        Facade.Instance.RegisterCommand("UpdateComplete", body => end = "UpdateComplete");
        Facade.Instance.RegisterCommand("UpdateFailed", body => end = "UpdateFailed: " + ((NotiProgress)body).title);

        new GameObject("Main Camera").AddComponent<Camera>();
        GameObject app = new GameObject("GameManager");
        app.AddComponent<Main>();
        for (int frame = 0; frame < 3000 && end == null; frame++) {
            Host.Step();
        }
        Console.WriteLine(end ?? "Frame limit reached");
        UnityEngine.Object.Destroy(app);
        // The exit code is 0 only for UpdateComplete; a failure or the frame limit gives 1.
        return end == "UpdateComplete" ? 0 : 1;
    }

    /// <summary>
    /// Each folder two levels down is packed into its bundle, and the whole into
    /// StreamingAssets/AppPrefix.zip.
    /// </summary>
    public static void Pack(string package, string streamingAssets) {
        string staging = Path.Combine(Path.GetTempPath(), "package" + Guid.NewGuid().ToString("N"));
        foreach (string file in Directory.GetFiles(package, "*", SearchOption.AllDirectories)) {
            string relative = Path.GetRelativePath(package, file);
            // Files at the top or one folder deep are copied as they are. A path such as
            // lua/core/a.lua has three parts, so it is left to the bundle packing below.
            if (relative.Split(Path.DirectorySeparatorChar).Length < 3) {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(staging, relative)));
                File.Copy(file, Path.Combine(staging, relative));
            }
        }
        foreach (string dir in Directory.GetDirectories(package)) {
            foreach (string bundle in Directory.GetDirectories(dir)) {
                // The bundle becomes one compressed file named after its folder, for example
                // staging/lua/core.
                string target = Path.Combine(staging, Path.GetFileName(dir), Path.GetFileName(bundle));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                FileUtility.Compress(bundle, target);
            }
        }
        Directory.CreateDirectory(streamingAssets);
        FileUtility.Compress(staging, Path.Combine(streamingAssets, AppConst.AppPrefix + ".zip"));
        Directory.Delete(staging, true);
    }
}
