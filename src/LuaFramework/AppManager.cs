/*
 * Prepares the game's resources at startup and hands control to Lua scripts. Awake runs Init,
 * which compares the bundled resource version with the one saved in PlayerPrefs. It then either
 * extracts the packaged zip into the data directory or goes straight to OnResourceInited, which
 * initializes resources and Lua and runs the AppVersion script's OnVersion. Progress goes out as
 * NotiProgress messages through facade commands. DownloadResource later fetches and unpacks an
 * extra zip, and once the static initialize flag is set, pause, resume, Escape and destroy events
 * go to the AppGame Lua module.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using LuaInterface;

/// <summary>
/// 游戏管理器
/// </summary>
namespace LuaFramework {
    public class AppManager : Manager {
        private const string AppVersion = "AppVersion";
        private const string AppGame = "AppGame";
        private string filesName;
        /// <summary>
        /// versionCode is the resource version shipped in the package, and currentCode is the
        /// version saved by the last finished extraction, or 0 if none has finished.
        /// </summary>
        private int versionCode;
        private int currentCode;
        /// <summary>
        /// Static, so every AppManager shares it; it becomes true only after OnVersion has run, and
        /// until then OnApplicationPause forwards nothing.
        /// </summary>
        protected static bool initialize = false;
        void Awake() {
            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        void Init() {
            DontDestroyOnLoad(gameObject);  //防止销毁自己
                  
                  //预留当前包的版本服务器拉取更新用
            filesName = string.Format("{0}.txt", AppConst.AppPrefix);
            
                  //包内资源的版本
            versionCode = 190;
            
                  //玩家本地存取的资源版本,用于对比是否需要解压资源
            currentCode = PlayerPrefs.GetInt("com.superpoker.allarix", 0);
            
            Application.targetFrameRate = 45;

            CheckExtractResource(); //释放资源
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        void CheckExtractResource() {
                  //判断资源是否已经解压
            bool isExists = currentCode >= versionCode && File.Exists(Util.DataPath + filesName);
            // Extraction is skipped only when both hold: the saved version has reached the bundled
            // one and the files list exists in the data directory. On a first launch the saved
            // value is 0, so 0 >= 190 fails and extraction runs.
            if (isExists) {
                StartCoroutine(OnResourceInited());
            } else {
                StartCoroutine(OnExtractResource());    //启动释放协成 
            }
        }

        /// <summary>
        /// The saved version is deleted first and written again only after decompression succeeds,
        /// so an interrupted or failed extraction is repeated on the next launch.
        /// </summary>
        IEnumerator OnExtractResource() {
                  //重新检查资源版本
            PlayerPrefs.DeleteKey("com.superpoker.allarix");
            
                  //外包路径
            string dataPath = Util.DataPath;  //数据目录
                  //内置资源包路径
            string resPath = Util.AppContentPath(); //游戏包资源目录
            
            if(Directory.Exists(dataPath)) {
                Directory.Delete(dataPath, true);
            }
            
            Directory.CreateDirectory(dataPath);

            string infile = string.Format("{0}{1}.zip", resPath, AppConst.AppPrefix);
            string outfile = string.Format("{0}{1}.zip", dataPath, AppConst.AppPrefix);

            if (File.Exists(outfile)) {
                File.Delete(outfile);
            }
            
            string notiMsg = UIString.GetString("正在解包文件...不消耗流量");
            NotiProgress message = new NotiProgress();
            // Each phase moves the bar over consecutive integer percents: 0 to 10 before copying,
            // 10 to 50 after it, 50 to 80 after decompression, and 80 to 100 at the end.
            yield return SendProgress(message, 0, 10, notiMsg);

            // On Android the packaged zip is read through WWW and its bytes are written out; other
            // platforms copy the file, overwriting any old copy.
            if (Application.platform == RuntimePlatform.Android) {
                WWW www = new WWW(infile);
                yield return www;
                
                if (www.isDone) {
                    File.WriteAllBytes(outfile, www.bytes);
                }

            } else {
                File.Copy(infile, outfile, true);
            }
            yield return SendProgress(message, 10, 50, notiMsg);
            
            bool isDone = FileUtility.Decompress(outfile, dataPath);
            if (isDone) {
                yield return SendProgress(message, 50, 80, notiMsg);
            } else {
                // On failure the bar stays at 50 with an error title, and the coroutine ends
                // without saving the version or reaching OnResourceInited.
                yield return SendProgress(message, 50, 50, UIString.GetString("游戏加载失败..."));
                yield break;
            }
            
            File.Delete(outfile);
            yield return SendProgress(message, 80, 100, UIString.GetString("解包完成"));
            
            message = null;
            PlayerPrefs.SetInt("com.superpoker.allarix", versionCode);
            yield return OnResourceInited();
        }
        
        /// <summary>
        /// Sends one UpdateMessage for each integer from from to to inclusive, reusing the same
        /// NotiProgress and waiting for the end of a frame each time; 0 to 10 sends eleven
        /// messages, percent 0.00 to 0.10.
        /// </summary>
        IEnumerator SendProgress(NotiProgress msg, int from, int to, string title) {
            for (int i = from; i <= to; i++) {
                msg.title = title;
                msg.percent =  i * 0.01f;
                facade.SendMessageCommand("UpdateMessage", msg);
                yield return new WaitForEndOfFrame();
            }
        }

        void SendProgress(string name, string title, float percent) {
            NotiProgress message = new NotiProgress();
            message.title = title;
            message.percent = percent;
            facade.SendMessageCommand(name, message);
        }

        /// <summary>
        /// Resources must be initialized and Lua started before the AppVersion script runs;
        /// initialize is set only after OnVersion is called.
        /// </summary>
        IEnumerator OnResourceInited() {
            NotiProgress message = new NotiProgress();
            yield return SendProgress(message, 0, 20, UIString.GetString("检测更新中..."));
                  //资源目录
            ResManager.Initialize();
            yield return new WaitForEndOfFrame();
            
            LuaManager.InitStart();
//                  LuaState调用的文件
            LuaManager.DoFile(AppVersion);
            CallMethod(AppVersion, "OnVersion");
            initialize = true;
            ExternCall.Create(gameObject);
            yield return SendProgress(message, 20, 100, UIString.GetString("检测更新中..."));
        }

        public void OnGameInited() {
            SendProgress("UpdateComplete", string.Empty, 1);
        }
        
        public void DownloadResource(string url, float size) {
            StartCoroutine(OnDownloadResource(url, size));
        }

        /// <summary>
        /// Download progress maps onto 0.1 to 0.9 of the bar, so progress 0.5 shows 0.5 * 0.8 + 0.1
        /// = 0.5; size is used only to print the downloaded and total sizes.
        /// </summary>
        IEnumerator OnDownloadResource(string url, float size = 1000000) {
            NotiProgress message = new NotiProgress();
            yield return SendProgress(message, 0, 10, UIString.GetString("下载资源中..."));
            
            string dataPath = Util.DataPath;
            string outfile = string.Format("{0}{1}_res.zip", dataPath, AppConst.AppPrefix);
            
            WWW www = new WWW(url);
            while (!www.isDone) {
                yield return 0;
                if (string.IsNullOrEmpty(www.error)) {
                    SendProgress("UpdateMessage", string.Format("{0}/{1}", Util.FormatSize(size * www.progress), Util.FormatSize(size)), www.progress * 0.8f + 0.1f);
                } else {
                    SendProgress("UpdateFailed", UIString.GetString("Download error!"), www.progress * 0.8f + 0.1f);
                    Util.LogError("Download error:" + www.error + ", progress:" + www.progress);
                    yield break;
                }
            }
            yield return 0;
            
            if (www.isDone && string.IsNullOrEmpty(www.error)) {
                if (File.Exists(outfile)) {
                    File.Delete(outfile);
                }
                File.WriteAllBytes(outfile, www.bytes);

                // The archive is unpacked over the data directory, then resources are
                // reinitialized and AppVersion is rerun so both see the new files.
                bool isDone = FileUtility.Decompress(outfile, dataPath);
                if (isDone) {
                    yield return SendProgress(message, 90, 100, UIString.GetString("Loading..."));
                    ResManager.Initialize();
                    LuaManager.DoFile(AppVersion);
                    CallMethod(AppVersion, "OnVersion");
                } else {
                    SendProgress("UpdateFailed", UIString.GetString("Loading error!"), 1);
                    Util.LogError("Decompress file error:" + outfile);
                    yield break;
                }

                File.Delete(outfile);
            } else {
                SendProgress("UpdateFailed", UIString.GetString("Loading error!"), 1);
            }
        }

        void OnApplicationPause(bool pause) {
            if (initialize) {
                if(pause) {
                    CallMethod(AppGame, "OnGamePause");
                }else {
                    CallMethod(AppGame, "OnGameResume");
                }
            }
        }
        /// <summary>
        /// Only Escape is checked, and only on frames where some key went down; its key code goes
        /// to Lua as an int.
        /// </summary>
        void Update() {
            if (Input.anyKeyDown) {
                CheckKey(KeyCode.Escape);
            }
        }
        void CheckKey(KeyCode key) {
            if (Input.GetKeyDown(key)) {
                CallMethod(AppGame, "OnKeyboard", (int)key);
            }
        }

        /// <summary>
        /// The Lua OnDestroy handler runs before the Lua manager is closed.
        /// </summary>
        void OnDestroy() {
            CallMethod(AppGame, "OnDestroy");
            if(LuaManager != null){
                LuaManager.Close();
            }
            Util.Log("~AppManager was destroyed");
        }
        
        object[] CallMethod(string module, string func, params object[] args) {
            return Util.CallMethod(module, func, args);
        }
    }
}
