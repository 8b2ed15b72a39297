/*
 * Tests ResourceManager and SoundManager on a packed sample app whose manifest chains a.res to
 * b.res and b.res to c.res. Free reports whether a bundle is held by the manager by loading its
 * file again: a null load means the bundle is still held. Each test gets a fresh app from the
 * constructor, and Dispose stops it. The tests cover the language pack, dependency counting,
 * prefab caching, preloading with a Lua callback, and music and effect playback.
 */
using System.Collections.Generic;
using LuaFramework;
using LuaInterface;
using UnityEngine;
using Xunit;

public class ResourceTests : System.IDisposable {
    readonly GameObject go;
    readonly string res;
    readonly ResourceManager resMgr;

    public ResourceTests() {
        // Language lines pair up as key then value. The second Hello pair is ignored because the
        // first key wins, and escaped \n in a key or a value becomes a real newline.
        go = TestData.StartApp("res/res/AssetBundleManifest", "a.res: b.res\nb.res: c.res\n",
            "res/language.english.res/language.English.txt", "Hello\r\nHola\r\nLine\\nTwo\r\nUno\\nDos\r\nHello\r\nAgain\r\n",
            "res/a.res/a.txt", "a", "res/b.res/b.txt", "b", "res/c.res/c.txt", "c",
            "res/storeview.res/StoreView.prefab", "", "res/bigsmallview.res/BigSmallView.prefab", "",
            "res/music.res/music.ogg", "", "res/theme.res/theme.ogg", "",
            "lua/lua.res/Probe.lua", "Probe = { count = 0 }\nfunction Probe.Callback() return function() Probe.count = Probe.count + 1 end end\nfunction Probe.Count() return Probe.count end");
        res = Util.DataPath + "res/";
        resMgr = go.GetComponent<ResourceManager>();
    }

    public void Dispose() {
        TestData.StopApp(go);
    }

    // True when the bundle file is free, i.e. not held loaded.
    bool Free(string bundle) {
        AssetBundle ab = AssetBundle.LoadFromFile(res + bundle);
        if (ab == null) return false;
        // Unloading releases the test's own copy, so probing does not leave the bundle held.
        ab.Unload(true);
        return true;
    }

    [Fact]
    public void InitializeLoadsTheLanguagePackFirstKeyWins() {
        Assert.Equal("Hola", resMgr.GetText("Hello"));
        Assert.Equal("Uno\nDos", resMgr.GetText("Line\nTwo"));
        Assert.Equal("Unknown", UIString.GetString("Unknown"));
        // Initialization reads the manifest and the language pack, then releases both bundles.
        Assert.True(Free("res") && Free("language.english.res"));
    }

    [Fact]
    public void BundlesLoadDependenciesFirstAndUnloadWhenNoLongerReferenced() {
        // "A" is lowered to a.res, and loading it also loads b.res and c.res, so c.res stays held.
        Assert.Equal("a", resMgr.LoadBundle("A").LoadAsset<TextAsset>("a").text);
        Assert.False(Free("c.res"));
        resMgr.LoadBundle("b");
        // b was also loaded directly, so unloading A frees only a.res while b.res and c.res keep a
        // reference.
        resMgr.UnloadBundle("A");
        Assert.True(Free("a.res"));
        Assert.False(Free("b.res") || Free("c.res"));
        // The last reference to b goes, so b.res and its dependency c.res are both released.
        resMgr.UnloadBundle("b");
        Assert.True(Free("b.res") && Free("c.res"));
        resMgr.UnloadBundle("b");   // not loaded: nothing happens
    }

    [Fact]
    public void PrefabsAreCachedUntilUnloadedWithTheirBundle() {
        GameObject prefab = resMgr.LoadPrefab("StoreView");
        Assert.Same(prefab, resMgr.LoadPrefab("StoreView"));
        // Unloading with true drops the cached prefab along with its bundle, so the next load
        // returns a new object.
        resMgr.UnloadAsset("StoreView", true);
        Assert.True(Free("storeview.res"));
        Assert.NotSame(prefab, resMgr.LoadPrefab("StoreView"));
        Assert.Equal(AudioDataLoadState.Loaded, resMgr.LoadAudioClip("music").loadState);
    }

    [Fact]
    public void PreloadLoadsBothViewsThenCallsBackOnce() {
        Facade.Instance.GetManager<LuaManager>().DoFile("Probe");
        // Probe.Callback returns a closure that adds one to Probe.count each time it runs.
        resMgr.Preload(TestData.Fn("Probe", "Callback"));
        Host.Step(5);
        Assert.Equal(1.0, Util.CallMethod("Probe", "Count")[0]);
        // Both view bundles stay loaded after the preload.
        Assert.False(Free("storeview.res") || Free("bigsmallview.res"));
        resMgr.Preload(TestData.Fn("Probe", "Callback"));   // the views are loaded already
        Host.Step(5);
        // With the views already loaded, the callback still runs exactly once more.
        Assert.Equal(2.0, Util.CallMethod("Probe", "Count")[0]);
        resMgr.UnloadAsset("StoreView", true);
        Assert.True(Free("storeview.res"));
    }

    [Fact]
    public void MusicLoopsOneClipAndSwitchesToAnother() {
        SoundManager sound = go.GetComponent<SoundManager>();
        AudioSource music = go.GetComponent<AudioSource>();
        sound.PlayMusic("music");
        AudioClip clip = music.clip;
        Assert.True(music.isPlaying && music.loop);
        sound.PlayMusic("music");
        Assert.Same(clip, music.clip);
        sound.PlayMusic("theme");
        Assert.Equal("theme", music.clip.name);
        // Switching clips unloads the previous clip's audio data.
        Assert.Equal(AudioDataLoadState.Unloaded, clip.loadState);
        sound.StopMusic();
        Assert.False(music.isPlaying);

        sound.isPlayMusic = false;
        // Turning music off is saved to the music_setting pref as 0, and later PlayMusic calls do
        // nothing.
        Assert.Equal(0, PlayerPrefs.GetInt("music_setting"));
        sound.PlayMusic("music");
        Assert.False(music.isPlaying);
        sound.isPlayMusic = true;
    }

    [Fact]
    public void EffectsPlayAsOneShotsAndReloadUnloadedClips() {
        SoundManager sound = go.GetComponent<SoundManager>();
        GameObject effect = GameObject.Find("SoundEffect");
        sound.PlayEffect("music");
        Assert.True(effect.GetComponent<AudioSource>().isPlaying);
        sound.StopEffect("music");
        Assert.False(effect.GetComponent<AudioSource>().isPlaying);

        sound.PlayOnce("music");
        GameObject shot = GameObject.Find("One shot audio");
        AudioClip cached = shot.GetComponent<AudioSource>().clip;
        Object.Destroy(shot);
        Resources.UnloadAsset(cached);
        sound.PlayOnce("music");
        shot = GameObject.Find("One shot audio");
        // A clip whose data was unloaded is loaded again before the one-shot plays.
        Assert.Equal(AudioDataLoadState.Loaded, shot.GetComponent<AudioSource>().clip.loadState);
        Object.Destroy(shot);

        sound.isPlayEffect = false;
        sound.PlayOnce("music");
        Assert.Null(GameObject.Find("One shot audio"));
        sound.isPlayEffect = true;
    }
}
