using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// 启动: the scene's GameObject holds this; it adds the managers and registers them with the
    /// facade, AppManager last, whose Awake starts the app.
    /// </summary>
    public class Main : MonoBehaviour {
        void Awake() {
            Add<ResourceManager>();
            Add<LuaManager>();
            Add<SoundManager>();
            Add<GameManager>();
            Add<ViewManager>();
            Add<ObjectPoolManager>();
            Add<AppManager>();
        }

        void Add<T>() where T : Manager {
            Facade.Instance.AddManager(gameObject.AddComponent<T>());
        }
    }
}
