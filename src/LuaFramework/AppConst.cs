/*
 * Build-wide settings: the prefix names both the packed zip and the data folder, and UserId and
 * the report addresses are filled in at run time.
 */
namespace LuaFramework {
    public static class AppConst {
        public const string AppPrefix = "Game";           //包名: StreamingAssets/<AppPrefix>.zip
        public const bool IsTrans = true;                 //是否翻译
        public static string UserId = string.Empty;       //运行时设置
        public static string ReportUrl = string.Empty;    //设置: 事件上报地址
        public static string ReportErrorUrl = string.Empty;
        public const string ReportKey = "YOUR_REPORT_KEY";
        public const string ReportErrorKey = "YOUR_REPORT_ERROR_KEY";
    }
}
