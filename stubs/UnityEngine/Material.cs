// Stand-in for Unity's Material, Texture, Texture2D and Bounds (Unity is not here): they keep
// their values; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine {
    public class Material : Object {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Material source) {
            name = source.name;
            mainTexture = source.mainTexture;
            foreach (var pair in source.floats) floats[pair.Key] = pair.Value;
            foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
        }

        public Material() {
        }

        public Texture mainTexture { get; set; }

        public void SetFloat(string name, float value) {
            floats[name] = value;
        }

        public float GetFloat(string name) {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0;
        }

        public void SetColor(string name, Color value) {
            colors[name] = value;
        }

        public Color GetColor(string name) {
            Color value;
            return colors.TryGetValue(name, out value) ? value : default(Color);
        }
    }

    public class Texture : Object {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture {
        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
        }

        // Takes the size from PNG bytes; other image data is not read.
        public bool LoadImage(byte[] data) {
            // Only the PNG header is checked, so JPG data that Unity would load gives false here,
            // and no pixels are stored.
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public struct Bounds {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size) {
            this.center = center;
            this.size = size;
        }

        public Vector3 min {
            get { return center - size * 0.5f; }
        }

        public Vector3 max {
            get { return center + size * 0.5f; }
        }
    }
}
