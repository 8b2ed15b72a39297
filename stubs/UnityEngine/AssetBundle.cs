// Stand-in for Unity's AssetBundle and the assets made from it (Unity is not here). A bundle file
// is, in this stand-in's own plain format, a zip whose entries are its assets; an asset is found
// by its entry name, with or without the extension, ignoring case. As in Unity, loading a bundle
// reads only its header (the zip's entry list); an asset is read from the file when it is loaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
    public class AssetBundle : Object {
        static readonly HashSet<string> open = new HashSet<string>();
        readonly List<Object> loaded = new List<Object>();
        string path;

        public static AssetBundle LoadFromFile(string path) {
            string full = Path.GetFullPath(path);
            if (!File.Exists(full)) {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            if (open.Contains(full)) {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            try {
                ZipFile.OpenRead(full).Dispose();
            } catch (InvalidDataException) {
                Debug.LogError("Unable to read header from archive file: " + path);
                return null;
            }
            AssetBundle bundle = new AssetBundle();
            bundle.path = full;
            bundle.name = Path.GetFileName(full);
            open.Add(full);
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object {
            return LoadAsset(name, typeof(T)) as T;
        }

        public Object LoadAsset(string name, Type type) {
            if (destroyed) return null;
            using (ZipArchive zip = ZipFile.OpenRead(path)) {
                foreach (ZipArchiveEntry e in zip.Entries) {
                    string bare = Path.GetFileNameWithoutExtension(e.FullName);
                    if (!string.Equals(e.FullName, name, StringComparison.OrdinalIgnoreCase) && !string.Equals(bare, name, StringComparison.OrdinalIgnoreCase)) continue;
                    var ms = new MemoryStream();
                    using (Stream s = e.Open()) s.CopyTo(ms);
                    Object asset = Make(bare, ms.ToArray(), type);
                    if ((object)asset != null) loaded.Add(asset);
                    return asset;
                }
            }
            return null;
        }

        static Object Make(string name, byte[] bytes, Type type) {
            Object asset;
            if (type == typeof(GameObject)) {
                // A GameObject of that name stands for the prefab; it is not in the scene.
                GameObject prefab = new GameObject(name);
                Host.objects.Remove(prefab);
                return prefab;
            } else if (type == typeof(AudioClip)) {
                asset = new AudioClip();
            } else if (type == typeof(AssetBundleManifest)) {
                asset = new AssetBundleManifest(new TextAsset(bytes).text);
            } else if (type == typeof(TextAsset)) {
                asset = new TextAsset(bytes);
            } else {
                // Unity can load an asset of any type; this stub makes only GameObject, AudioClip,
                // AssetBundleManifest and TextAsset assets, and gives null for any other type.
                return null;
            }
            asset.name = name;
            return asset;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type) {
            AssetBundleRequest request = new AssetBundleRequest();
            // Unlike Unity, which loads in the background, the asset is loaded synchronously here,
            // before the request is returned.
            request.asset = LoadAsset(name, type);
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects) {
            open.Remove(path);
            destroyed = true;
            if (unloadAllLoadedObjects) {
                foreach (Object asset in loaded) Destroy(asset);
            }
            loaded.Clear();
        }
    }

    public class AssetBundleManifest : Object {
        readonly Dictionary<string, string[]> direct = new Dictionary<string, string[]>();

        // One line a bundle: "name.res: dep1.res dep2.res".
        internal AssetBundleManifest(string text) {
            foreach (string line in text.Split('\n')) {
                int colon = line.IndexOf(':');
                if (colon < 0) continue;
                direct[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        // Every bundle the given one needs, directly or through others.
        public string[] GetAllDependencies(string assetBundleName) {
            var all = new List<string>();
            var todo = new Queue<string>();
            todo.Enqueue(assetBundleName);
            while (todo.Count > 0) {
                string[] deps;
                if (!direct.TryGetValue(todo.Dequeue(), out deps)) continue;
                foreach (string d in deps) {
                    if (all.Contains(d) || d == assetBundleName) continue;
                    all.Add(d);
                    todo.Enqueue(d);
                }
            }
            return all.ToArray();
        }
    }

    public class TextAsset : Object {
        readonly byte[] data;

        internal TextAsset(byte[] data) {
            this.data = data;
        }

        public byte[] bytes {
            get { return data; }
        }

        public string text {
            get { return new StreamReader(new MemoryStream(data)).ReadToEnd(); }
        }
    }

    public class AsyncOperation : YieldInstruction, IPending {
        internal int readyFrame;

        public bool isDone {
            get { return Host.frame >= readyFrame; }
        }

        public float progress {
            // Unity reports a fraction between 0 and 1 while loading; this stub gives only 0 or 1.
            get { return isDone ? 1 : 0; }
        }
    }

    public class AssetBundleRequest : AsyncOperation {
        public Object asset { get; internal set; }
    }
}
