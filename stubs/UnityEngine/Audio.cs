// Stand-in for Unity's audio (Unity is not here): clips, sources and the listener keep their
// state; no sound is played.
namespace UnityEngine {
    public enum AudioDataLoadState {
        Unloaded,
        Loading,
        Loaded,
        Failed
    }

    public class AudioClip : Object {
        internal bool unloaded;

        public AudioDataLoadState loadState {
            get { return unloaded || destroyed ? AudioDataLoadState.Unloaded : AudioDataLoadState.Loaded; }
        }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = clip != null;
        }

        public void Stop() {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip) {
            if (clip != null) isPlaying = true;
        }

        // As Unity does: a new object "One shot audio" at the point plays the clip.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
            GameObject go = new GameObject("One shot audio");
            go.transform.localPosition = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
        }
    }

    public class AudioListener : Behaviour {
    }

    public static class Resources {
        public static void UnloadAsset(Object assetToUnload) {
            AudioClip clip = assetToUnload as AudioClip;
            if (clip != null) clip.unloaded = true;
        }
    }
}
