/*
 * Places Lua-driven views and game objects under the main camera. IntoGame loads scene 1
 * additively and instantiates the named prefab, and QuitGame undoes it. CreateView reuses a child
 * with the same name or instantiates a new one. Each new object gets a LuaBehaviour and is passed
 * to an optional Lua callback. The pool methods get prefabs through ResManager and move objects in
 * and out of ObjPoolManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LuaInterface;
using DG.Tweening;
using System.Runtime.CompilerServices;

/// <summary>
/// 游戏管理器
/// </summary>
namespace LuaFramework {
    public class GameManager : Manager {
        Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// Resolves the main camera's transform on first use and caches it in parent.
        /// </summary>
        Transform Parent {
            get {
                if (parent == null) {
                    GameObject go = Camera.main.gameObject;
                    if (go != null) {
                        parent = go.transform;
                    }
                }
                return parent;
            }
        }

        Transform parent;

        /// <summary>
        /// 载入游戏界面
        /// </summary>
        public void IntoGame(string name, LuaFunction func = null) {
            // The screen is kept awake while in the game; QuitGame restores the system setting.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            StartCoroutine(WaitGame(name, func));
            Util.ClearMemory();
        }
        
        IEnumerator WaitGame(string name, LuaFunction func) {
            // Scene build index 1 is added to the loaded scenes. If the prefab cannot be loaded,
            // the coroutine stops after the scene loads and the callback never runs.
            AsyncOperation operation = SceneManager.LoadSceneAsync(1, LoadSceneMode.Additive);
            yield return operation;

            GameObject prefab = ResManager.LoadPrefab(name);
            if (prefab == null) {
                yield break;
            }
            yield return new WaitForEndOfFrame();

            GameObject go = Instantiate(prefab);
            go.name = name;
            go.transform.parent = Parent;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.AddComponent<LuaBehaviour>();

            if (func != null) {
                func.Call(go);
            }
            // Other views are hidden only after the game object exists and the callback has run.
            ViewManager.SetViewActive(false);
        }

        /// <summary>
        /// 退出游戏
        /// </summary>
        public void QuitGame() {
            ViewManager.SetViewActive(true);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            SceneManager.UnloadSceneAsync(1);
            Util.ClearMemory();
        }

        /// <summary>
        /// 创建面板
        /// </summary>
        public void CreateView(string name, LuaFunction func = null) {
            StartCoroutine(StartCreateView(name, func));
        }
        
        IEnumerator StartCreateView(string name, LuaFunction func = null) {
    
            // A child already named name is reused: the callback gets it and nothing is loaded.
            Transform child = Parent.Find(name);
            if (child != null) {
                if (func != null) {
                    func.Call(child.gameObject);
                }
                yield break;
            }
            
            yield return new WaitForEndOfFrame();

            GameObject prefab = ResManager.LoadPrefab(name);

            yield return new WaitForEndOfFrame();
            if (prefab == null) {
                yield break;
            }

            GameObject go = GameObject.Instantiate(prefab);
            go.name = name;
            // Uses the field directly; the Parent call above has already filled it when a main
            // camera exists.
            go.transform.parent = parent;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.AddComponent<LuaBehaviour>();
            
            yield return new WaitForEndOfFrame();
            
            if (func != null) func.Call(go);

            Util.Log("StartCreateView------>>>>" + name);
        }

        /// <summary>
        /// 关闭面板
        /// </summary>
        public void CloseView(GameObject go, bool isDestroy) {
            if (go == null) {
                return;
            }
            // Deactivating instead of destroying keeps the object under its parent, where
            // CreateView's name lookup still finds it.
            if (isDestroy) {
                GameObject.Destroy(go);
            } else {
                go.SetActive(false);
            }
        }

        /// <summary>
        /// 创建对象池
        /// </summary>
        public void CreatePool(string poolName, int initSize, int maxSize, string assetName) {
            // The bundle and the asset inside it share assetName.
            AssetBundle ab = ResManager.LoadBundle(assetName);
            GameObject prefab = ab.LoadAsset(assetName, typeof(GameObject)) as GameObject;

            ObjPoolManager.CreatePool(poolName, initSize, maxSize, prefab);
        }

        /// <summary>
        /// 获取对象池Object
        /// </summary>
        public GameObject GetPool(string poolName, GameObject parent) {
            // Parent, position, scale and rotation are reset and the object activated, so nothing
            // from its previous use carries over.
            GameObject go = ObjPoolManager.Get(poolName);
            go.transform.SetParent(parent.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localEulerAngles = Vector3.zero;
            go.SetActive(true);

            return go;
        }

        /// <summary>
        /// 释放对象池
        /// </summary>
        public void ReleasePool(string poolName, GameObject go) {
            // Tweens on the transform are killed without completing before the object returns to
            // the pool.
            go.transform.DOKill(false);
            ObjPoolManager.Release(poolName, go);
        }
    }
}
