-- 游戏: what the app tells the game.
AppGame = {}

function AppGame.OnKeyboard(key)
    LuaFramework.Util.Log("AppGame.OnKeyboard " .. key)
end

function AppGame.OnGamePause()
    LuaFramework.Util.Log("AppGame.OnGamePause")
end

function AppGame.OnGameResume()
    LuaFramework.Util.Log("AppGame.OnGameResume")
end

function AppGame.OnDestroy()
    LuaFramework.Util.Log("AppGame.OnDestroy")
end

return AppGame
