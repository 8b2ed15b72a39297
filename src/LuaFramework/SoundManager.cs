/*
 * Plays looping music on this object's AudioSource and sound effects on a second AudioSource,
 * loading clips through ResManager. The music and effect switches are stored in PlayerPrefs and
 * read once. Start creates the clip cache and both sources, so the play methods need it to have
 * run.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LuaFramework {
    public class SoundManager : Manager {
        Dictionary<string, AudioClip> clips;

        AudioSource musicSound;

        AudioSource effectSound;

        /// <summary>
        /// -1 means not yet read; the getter then loads music_setting, which defaults to 1, meaning
        /// on.
        /// </summary>
        int _musicSetting = -1;
        public bool isPlayMusic {
            get {
                if (_musicSetting == -1) {
                    _musicSetting = PlayerPrefs.GetInt("music_setting", 1);
                }
                return _musicSetting == 1;
            }
            set {
                _musicSetting = value ? 1 : 0;
                PlayerPrefs.SetInt("music_setting", _musicSetting);
            }
        }

        int _effectSetting = -1;
        public bool isPlayEffect {
            get {
                if (_effectSetting == -1) {
                    _effectSetting = PlayerPrefs.GetInt("effect_setting", 1);
                }
                return _effectSetting == 1;
            }
            set {
                _effectSetting = value ? 1 : 0;
                PlayerPrefs.SetInt("effect_setting", _effectSetting);
            }
        }

        void Start() {
            clips = new Dictionary<string, AudioClip>();

            gameObject.AddComponent<AudioListener>();

            musicSound = gameObject.AddComponent<AudioSource>();
            musicSound.loop = true;

            // The effect source sits on a new GameObject named SoundEffect, not on this one.
            effectSound = new GameObject().AddComponent<AudioSource>();
            effectSound.name = "SoundEffect";
        }

        public void PlayMusic(string name) {
            if (!isPlayMusic)
            {
                return;
            }
            
            AudioClip clip = musicSound.clip;
            // A different name unloads the old clip and loads the new one; the same name just
            // restarts the current clip.
            if (clip != null && clip.name != name)
            {
                Resources.UnloadAsset(clip);
            }

            if (clip == null || clip.name != name)
            {
                clip = ResManager.LoadAudioClip(name);
                musicSound.clip = clip;
            }

            musicSound.Play();
        }

        public void StopMusic() {
            if (musicSound.isPlaying) {
                musicSound.Stop();
            }
        }

        public void PlayEffect(string name) {
            if (!isPlayEffect) {
                return;
            }

            AudioClip clip;
            if (!clips.TryGetValue(name, out clip)) {
                clip = ResManager.LoadAudioClip(name);
                clips.Add(name, clip);
            }
            // A cached clip whose audio data is not loaded is loaded again and replaces the cache
            // entry.
            if (clip.loadState != AudioDataLoadState.Loaded) {
                clips.Remove(name);
                clip = ResManager.LoadAudioClip(name);
                clips.Add(name, clip);
            }

            effectSound.PlayOneShot(clip);
        }

        /// <summary>
        /// If name is cached, this stops whatever the effect source is playing, not only that clip.
        /// </summary>
        public void StopEffect(string name) {
            AudioClip clip;
            if (clips.TryGetValue(name, out clip)) {
                effectSound.Stop();
            }
        }

        public void StopEffect() {
            effectSound.Stop();
        }

        public void PlayOnce(string name) {
            if (!isPlayEffect) {
                return;
            }

            AudioClip clip;
            if (!clips.TryGetValue(name, out clip)) {
                clip = ResManager.LoadAudioClip(name);
                clips.Add(name, clip);
            }
            if (clip.loadState != AudioDataLoadState.Loaded) {
                clips.Remove(name);
                clip = ResManager.LoadAudioClip(name);
                clips.Add(name, clip);
            }
            // PlayClipAtPoint plays at the world origin instead of on the shared effect source, so
            // StopEffect does not stop it.
            AudioSource.PlayClipAtPoint(clip, Vector3.zero);
        }
    }
}
