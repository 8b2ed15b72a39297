/*
 * Checks that the flow-light effect gives the widget it sits on a material of its own, filled from
 * the widget's place in its texture, and that each widget render moves the sweep on, fires the
 * callback when it ends and restarts it after timeInteval. Stop and Play control that restart.
 */
using UnityEngine;
using Xunit;

public class EffectFlowLightTests {
    /// <summary>
    /// The object is inactive while the component is added, so Awake runs only at SetActive(true),
    /// after flowLightMat, uvSpeed and timeInteval are set.
    /// </summary>
    static EffectFlowLight Effect(GameObject go, Material shared) {
        go.SetActive(false);
        EffectFlowLight fx = go.AddComponent<EffectFlowLight>();
        fx.flowLightMat = shared;
        fx.uvSpeed = 0.25f;
        fx.timeInteval = 0.1f;
        go.SetActive(true);     // Awake
        return fx;
    }

    [Fact]
    public void SpriteGetsItsOwnMaterialWithItsPlaceInTheAtlas() {
        var go = new GameObject("sprite");
        var atlas = go.AddComponent<UIAtlas>();
        atlas.spriteMaterial = new Material { mainTexture = new Texture2D(1024, 1024) };
        atlas.spriteList.Add(new UISpriteData { name = "card", x = 256, y = 0, width = 128, height = 64 });
        UISprite sprite = go.AddComponent<UISprite>();
        sprite.atlas = atlas;
        sprite.spriteName = "card";
        var shared = new Material();
        Effect(go, shared);

        Material mat = sprite.material;
        Assert.NotSame(shared, mat);
        Assert.Same(atlas.spriteMaterial.mainTexture, mat.mainTexture);
        // The rates and offsets are the sprite's rectangle over the 1024 by 1024 texture: 128/1024
        // = 0.125, 64/1024 = 0.0625, 256/1024 = 0.25, and the y offset counts from the bottom, 1 -
        // 64/1024 = 0.9375.
        Assert.Equal(0.125f, mat.GetFloat("_WidthRate"));
        Assert.Equal(0.0625f, mat.GetFloat("_HeightRate"));
        Assert.Equal(0.25f, mat.GetFloat("_XOffset"));
        Assert.Equal(0.9375f, mat.GetFloat("_YOffset"));
        Assert.Equal(10f, mat.GetFloat("_Angle"));
        Assert.Equal(1f, mat.GetFloat("_IsAdditive"));
        // The shared material handed in is left untouched; only the sprite's own copy is written.
        Assert.Equal(0f, shared.GetFloat("_WidthRate"));
        // A second effect whose Awake runs with no flowLightMat leaves the sprite's material as it
        // was, yet still adds its own render handler, giving two on onRender.
        go.AddComponent<EffectFlowLight>();     // Awake before its flowLightMat is set
        Assert.Same(mat, sprite.material);
        Assert.Equal(2, sprite.onRender.GetInvocationList().Length);
        Object.Destroy(go);
    }

    [Fact]
    public void RenderSweepsThenCallsBackAndLoopsUntilStopped() {
        var go = new GameObject("texture");
        UITexture tex = go.AddComponent<UITexture>();
        tex.mainTexture = new Texture2D(64, 64);
        EffectFlowLight fx = Effect(go, new Material());
        Material mat = tex.material;
        // A plain texture covers its whole image, so the width rate is 1 and the x offset 0.
        Assert.Equal(1f, mat.GetFloat("_WidthRate"));
        Assert.Equal(0f, mat.GetFloat("_XOffset"));
        int calls = 0;
        fx.flowLightCallback = () => calls++;

        UIWidget.RenderAll();
        Assert.Equal(0.85f, mat.GetFloat("_FlowLightOffset"), 4);
        Assert.Equal(1f, mat.GetFloat("_IsOpenFlowLight"));
        for (int i = 0; i < 3; i++) UIWidget.RenderAll();
        // By the fourth render the sweep is over: the callback has run once and the light is
        // closed.
        Assert.Equal(1, calls);
        Assert.Equal(0f, mat.GetFloat("_IsOpenFlowLight"));
        UIWidget.RenderAll();
        // 1.6 is 0.85 plus three steps of uvSpeed 0.25.
        Assert.Equal(1.6f, mat.GetFloat("_FlowLightOffset"), 4);

        // Six steps of 0.02 s are 0.12 s, just past timeInteval 0.1.
        Host.Step(6);   // timeInteval later it plays again
        UIWidget.RenderAll();
        Assert.Equal(1f, mat.GetFloat("_IsOpenFlowLight"));
        for (int i = 0; i < 3; i++) UIWidget.RenderAll();
        Assert.Equal(2, calls);
        fx.Stop();      // cancels the pending restart
        // Ten steps, 0.2 s, are well past the interval, yet the light stays closed.
        Host.Step(10);
        UIWidget.RenderAll();
        Assert.Equal(0f, mat.GetFloat("_IsOpenFlowLight"));
        // Play opens the light on the next render without waiting for the interval.
        fx.Play();
        UIWidget.RenderAll();
        Assert.Equal(1f, mat.GetFloat("_IsOpenFlowLight"));
        Object.Destroy(go);
    }
}
