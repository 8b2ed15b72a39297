namespace LuaFramework {
    public static class UIString {
        /// <summary>
        /// The translation of key from the language pack, or the key itself.
        /// </summary>
        public static string GetString(string key) {
            ResourceManager resMgr = Facade.Instance.GetManager<ResourceManager>();
            return resMgr == null ? key : resMgr.GetText(key);
        }
    }
}
