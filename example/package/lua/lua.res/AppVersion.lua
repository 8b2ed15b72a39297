-- 版本检查: the package is up to date, so the game starts.
AppVersion = {}

function AppVersion.OnVersion()
    LuaFramework.Util.Log("AppVersion.OnVersion")
    require "AppGame"
    UnityEngine.GameObject.Find("GameManager"):GetComponent("AppManager"):OnGameInited()
end
