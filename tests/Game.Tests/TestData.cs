using System;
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

    public static T Join<T>(GameObject go) where T : Manager {
        T manager = go.AddComponent<T>();
        Facade.Instance.AddManager(manager);
        return manager;
    }
}
