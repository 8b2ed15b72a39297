/*
 * Loads asset bundles from the res folder of the data directory and counts how often each is in
 * use. Initialize must run first: it reads the AssetBundleManifest that LoadBundle and
 * UnloadBundle use to walk dependencies, and it loads the language table for the device language.
 * Prefabs are cached by name after their first load. Audio clips and language text come from
 * bundles that are released again at once, and GetText looks up translations in the table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Timers;
using LuaInterface;

namespace LuaFramework {
    public class ResourceManager : Manager {
        string ResPath;     //.res   //不完整游戏资源目录
        private AssetBundleManifest manifest;
        private Dictionary<string, AssetBundle> assets = new Dictionary<string, AssetBundle>();
        /// <summary>
        /// Outstanding loads per bundle name; a bundle is unloaded when its count reaches zero.
        /// </summary>
        private Dictionary<string, int> refCount = new Dictionary<string, int>();
        private Dictionary<string, string> language = new Dictionary<string, string>();
        // 为预加载界面及房间准备
        private Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        // Use this for initialization
        public void Initialize() {
            ResPath = Util.DataPath + "res/";
            
            string path = ResPath + "res";
            
            AssetBundle ab = AssetBundle.LoadFromFile(path);
            // Only the manifest object is kept, and Unload(false) releases the bundle without
            // destroying it.
            manifest = ab.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            
            ab.Unload(false);
            
            LoadLanguage(string.Format("language.{0}", DeviceUtil.GetLanguageName()));
        }

        public AssetBundle LoadBundle(string name) {
            // Names are lower-cased and given a .res suffix, so StoreView becomes storeview.res.
            string bundleName = name.ToLower();
            if (!bundleName.EndsWith(".res")) {
                bundleName += ".res";
            }

            LoadBundleRef(bundleName);

            return assets[bundleName];
        }

        void LoadBundleRef(string bundleName) {
            
            // Recurses into dependencies before the bundle itself, so one call adds a reference to
            // the bundle and to every dependency the recursion reaches; a dependency reached again
            // through another dependency is counted again.
            string[] dependences = manifest.GetAllDependencies(bundleName);
            
            foreach (string dependence in dependences) {
                LoadBundleRef(dependence);
            }
            
            //string[] dependences是这次加载的包所涉及所有的包,但只有包不存在时第一次加载
            if (!assets.ContainsKey(bundleName)) {
                string path = ResPath + bundleName;
                AssetBundle ab = AssetBundle.LoadFromFile(path);
                
                assets.Add(bundleName, ab);
                
                refCount.Add(bundleName, 1);
            } else {
                refCount[bundleName]++;
            }
        }
        
        public void UnloadBundle(string name)
        {
            string bundleName = name.ToLower();
            if (!bundleName.EndsWith(".res")) {
                bundleName += ".res";
            }

            if (refCount.ContainsKey(bundleName)) {
                UnloadBundleRef(bundleName);
            }
        }

        void UnloadBundleRef(string bundleName) {
            // Walks dependencies exactly as LoadBundleRef does, so each decrement matches an
            // earlier increment; at zero the bundle is unloaded along with its loaded assets.
            string[] dependences = manifest.GetAllDependencies(bundleName);
            foreach (string dependence in dependences)
            {
                UnloadBundleRef(dependence);
            }

            refCount[bundleName]--;
            if (refCount[bundleName] <= 0) {
                assets[bundleName].Unload(true);
                assets.Remove(bundleName);
                refCount.Remove(bundleName);
            }
        }

        /// <summary>
        /// 加载语言包
        /// </summary>
        public void LoadLanguage(string name) {

            
            string bundleName = name.ToLower();
            if (!bundleName.EndsWith(".res"))
            {
                bundleName += ".res";
            }

            string path = ResPath + bundleName;
            AssetBundle ab = AssetBundle.LoadFromFile(path);

            TextAsset txt = ab.LoadAsset<TextAsset>(name);
            string[] rawText =  System.Text.RegularExpressions.Regex.Split(txt.text, "\r\n");

            ab.Unload(false);
            
            //  清空前一个语言包的内容, 临时Dictionary
            language.Clear();
            // Lines alternate between key and translation. The bound Length - 1 drops an unpaired
            // last line, so 5 lines give pairs 0-1 and 2-3. Literal \n becomes a newline, empty
            // keys are skipped, and the first of duplicate keys wins.
            for (int i = 0, iMax = rawText.Length - 1; i < iMax; i += 2) {
                
                string key = rawText[i].Replace("\\n", "\n");       //Base Translation
                string value = rawText[i + 1].Replace("\\n", "\n"); // language string

                if (!string.IsNullOrEmpty(key) && !language.ContainsKey(key)) {
                    
                    language.Add(key, value);
                }
            }
        }
        
         
        public string GetText(string key) {
            string value;

            // Returns the key itself when translation is off or the key has no entry.
            if (AppConst.IsTrans && language.TryGetValue(key, out value)) {
                return value;
            }
           
            return key;
        }

        /// <summary>
        /// 载入声音
        /// </summary>
        public AudioClip LoadAudioClip(string name)
        {
            string bundleName = name.ToLower();
            if (!bundleName.EndsWith(".res"))
            {
                bundleName += ".res";
            }

            //载入并缓存AssetBundle
            string path = ResPath + bundleName;
            AssetBundle ab = AssetBundle.LoadFromFile(path);
            //加载数据
            AudioClip clip = ab.LoadAsset<AudioClip>(name);
            // The bundle is released right after loading, leaving the returned clip loaded.
            ab.Unload(false);
            return clip;
        }

        public GameObject LoadPrefab(string name) {
            GameObject go;
            // Only the first request for a name loads its bundle and adds a reference; later ones
            // get the cached prefab until UnloadAsset removes it.
            if (!prefabs.TryGetValue(name, out go))
            {
                AssetBundle ab = ResManager.LoadBundle(name);
                go = ab.LoadAsset<GameObject>(name);
                prefabs.Add(name, go);
            }

            return go;
        }

        public void UnloadAsset(string name, bool unloadAll = false) {
            // Does nothing unless unloadAll is true; then the cached prefab is dropped and one
            // bundle reference is released.
            if (unloadAll) {
                prefabs.Remove(name);
                UnloadBundle(name);
            }
        }

        /// <summary>
        /// 预加载内容
        /// </summary>
        public void Preload(LuaFunction func) {
            StartCoroutine(LoadPrefabs(func));
        }
        
        /// <summary>
        /// Waits a frame, loads the two named prefabs one after the other, then calls the Lua
        /// callback once.
        /// </summary>
        IEnumerator LoadPrefabs(LuaFunction func) {
            yield return 0;
            yield return LoadPrefabAsync("StoreView");
            yield return LoadPrefabAsync("BigSmallView");
            
            if (func != null) func.CallOnce();
        }
        
        IEnumerator LoadPrefabAsync(string name) {
            if (prefabs.ContainsKey(name)) yield break;
            AssetBundle bundle = ResManager.LoadBundle(name);
            AssetBundleRequest request = bundle.LoadAssetAsync(name, typeof(GameObject));
            yield return request;

            GameObject prefab = request.asset as GameObject;
            prefabs.Add(name, prefab);
        }
    }
}
