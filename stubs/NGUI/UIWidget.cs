// Stand-in for NGUI's widgets (NGUI, a UI and rendering layer, is not here): UIWidget, UISprite,
// UITexture, UILabel, UIAtlas and its sprite data keep their values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour {
    public enum Pivot {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    public delegate void OnRenderCallback(Material mat);

    public OnRenderCallback onRender;
    public int width = 100;
    public int height = 100;
    public Pivot pivot = Pivot.Center;
    protected Material customMaterial;
    protected Texture customTexture;

    public static Vector2 GetPivotOffset(Pivot pv) {
        int column = (int)pv % 3;
        int row = (int)pv / 3;
        return new Vector2(column * 0.5f, 1 - row * 0.5f);
    }

    public Vector2 pivotOffset {
        get { return GetPivotOffset(pivot); }
    }

    public virtual Material material {
        get { return customMaterial; }
        set { customMaterial = value; }
    }

    public virtual Texture mainTexture {
        get { return customTexture != null ? customTexture : (material != null ? material.mainTexture : null); }
        set { customTexture = value; }
    }

    // Host only: raises onRender for every shown widget, as NGUI's draw call does each frame.
    public static void RenderAll() {
        foreach (GameObject go in Host.objects.ToArray()) {
            if (!go.activeInHierarchy) continue;
            foreach (UIWidget w in go.GetComponents<UIWidget>()) {
                if (w.enabled && w.onRender != null) w.onRender(w.material);
            }
        }
    }
}

public class UISpriteData {
    public string name;
    public int x;
    public int y;
    public int width;
    public int height;
}

public class UIAtlas : MonoBehaviour {
    public Material spriteMaterial;
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name) {
        return spriteList.Find(s => s.name == name);
    }
}

public class UISprite : UIWidget {
    public UIAtlas atlas;
    public string spriteName;
    public float fillAmount = 1;

    public override Material material {
        get { return customMaterial != null ? customMaterial : (atlas != null ? atlas.spriteMaterial : null); }
        set { customMaterial = value; }
    }

    public override Texture mainTexture {
        get { return atlas != null && atlas.spriteMaterial != null ? atlas.spriteMaterial.mainTexture : null; }
    }

    public UISpriteData GetAtlasSprite() {
        return atlas != null ? atlas.GetSprite(spriteName) : null;
    }
}

public class UITexture : UIWidget {
}

public class UILabel : UIWidget {
    // What the host sets: the size the text takes when printed.
    public Vector2 printedSize { get; set; }
}
