namespace LuaFramework {
    /// <summary>
    /// 加载进度: what the loading screen shows.
    /// </summary>
    public class NotiProgress {
        public string title;
        public float percent;
    }
}
