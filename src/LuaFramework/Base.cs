/*
 * Base type for the framework's behaviours. Each property looks its manager up in the facade on
 * every read, so it is null until Main has registered that manager. A later registration of the
 * same type changes what it returns.
 */
using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// Gives each behaviour the facade and the managers it holds.
    /// </summary>
    public class Base : MonoBehaviour {
        protected Facade facade {
            get { return Facade.Instance; }
        }

        protected ResourceManager ResManager {
            get { return facade.GetManager<ResourceManager>(); }
        }

        protected LuaManager LuaManager {
            get { return facade.GetManager<LuaManager>(); }
        }

        protected ViewManager ViewManager {
            get { return facade.GetManager<ViewManager>(); }
        }

        protected ObjectPoolManager ObjPoolManager {
            get { return facade.GetManager<ObjectPoolManager>(); }
        }
    }
}
