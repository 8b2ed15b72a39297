/*
 * Animates a flow-light sweep across an NGUI UISprite or UITexture by updating shader parameters
 * each time the widget renders. Awake gives the widget its material and sets the fixed parameters:
 * the atlas sub-rectangle for a sprite, or the full rectangle for a texture. UpdateMaterial is
 * hooked to the widget's onRender and advances the sweep offset on every call. Once the offset
 * reaches uvXMax, the sweep switches off and the callback fires; with isLoop set, Play is
 * scheduled after timeInteval seconds. Play and Stop restart or halt the sweep, and both cancel
 * any pending scheduled Play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EffectFlowLight : MonoBehaviour
{

	/// <summary>
	/// Sweep progress added to uvStart. It grows by uvSpeed on each render call, so the speed
	/// follows the render rate, not elapsed time.
	/// </summary>
	float mUvAdd = 0;

	public Material flowLightMat;

    public float uvStart = 0.6f;
    public float uvSpeed = 0.02f;
    public float uvXMax = 1.0f;
    public float timeInteval = 3;
    public float angle = 10;

    public float flowLightPower = 1.0f;
    public Color flowLightColor = new Color(1,1,1,1);

    public bool isPlaying = true;
    public bool isLoop = true;
    public bool isAdditive = true;

    public FlowLightCallback flowLightCallback;

    void Awake()
    {
		// Copied so that each widget's parameters don't change the shared flowLightMat asset.
		Material mat = flowLightMat != null ? new Material (flowLightMat) : null;
        UISprite sprite = gameObject.GetComponent<UISprite>();
        if (sprite != null)
        {
            if (mat != null)
            {
                mat.mainTexture = sprite.mainTexture;
                sprite.material = mat;
            }
            // For a sprite, the hook and parameters are set even without flowLightMat; they then
            // go to the sprite's existing material.
            sprite.onRender += UpdateMaterial;

            // Turns the sprite's pixel rectangle into 0..1 UVs of the atlas texture. Example: a
            // 128-wide sprite at x=256 in a 1024-wide atlas gives widthRate 0.125 and offsetX
            // 0.25.
            float widthRate = sprite.GetAtlasSprite().width * 1.0f / sprite.atlas.spriteMaterial.mainTexture.width;
            float heightRate = sprite.GetAtlasSprite().height * 1.0f / sprite.atlas.spriteMaterial.mainTexture.height;
            float offsetX = sprite.GetAtlasSprite().x * 1.0f / sprite.atlas.spriteMaterial.mainTexture.width;
            // Y is flipped because atlas y counts from the top. Example: y=0 and height 128 in a
            // 1024-high atlas give (1024-128)/1024 = 0.875.
            float offsetY = (sprite.atlas.spriteMaterial.mainTexture.height -
                         (sprite.GetAtlasSprite().y + sprite.GetAtlasSprite().height)) * 1.0f / sprite.atlas.spriteMaterial.mainTexture.height;

            sprite.material.SetFloat("_WidthRate", widthRate);
            sprite.material.SetFloat("_HeightRate", heightRate);
            sprite.material.SetFloat("_XOffset", offsetX);
            sprite.material.SetFloat("_YOffset", offsetY);

            sprite.material.SetColor("_FlowLightColor", flowLightColor);
            sprite.material.SetFloat("_Angle", angle);
            sprite.material.SetFloat("_FlowLightPower", flowLightPower);
            sprite.material.SetFloat("_IsAdditive", isAdditive ? 1 : 0);
        }
        else
        {
            UITexture texture = gameObject.GetComponent<UITexture>();
            // A UITexture gets the effect only when a material is given, since its hook is set
            // inside this branch. It covers its whole texture, so rates are 1 and offsets 0.
            if (texture != null && mat != null)
            {
                mat.mainTexture = texture.mainTexture;
                texture.material = mat;
                texture.onRender += UpdateMaterial;

				texture.material.SetColor("_FlowLightColor", flowLightColor);
                texture.material.SetFloat("_Angle", angle);
                texture.material.SetFloat("_WidthRate", 1);
                texture.material.SetFloat("_HeightRate", 1);
                texture.material.SetFloat("_XOffset", 0);
                texture.material.SetFloat("_YOffset", 0);
                texture.material.SetFloat("_FlowLightPower", flowLightPower);
                texture.material.SetFloat("_IsAdditive", isAdditive ? 1 : 0);
            }
        }
        mUvAdd = 0;
	}

	void UpdateMaterial(Material mat) {
        if (isPlaying)
        {
            mUvAdd += uvSpeed;

            mat.SetFloat("_FlowLightOffset", uvStart + mUvAdd);
            mat.SetFloat("_IsOpenFlowLight", 1);

            // Example: with uvSpeed 0.02 and uvXMax 1.0 the sweep ends after about 50 render
            // calls, at a shader offset near uvStart + 1.0.
            if (mUvAdd >= uvXMax)
            {
                isPlaying = false;
                mat.SetFloat("_IsOpenFlowLight", 0);

                if (flowLightCallback != null)
                {
                    flowLightCallback();
                }

                if (isLoop)
                {
                    // Invoke finds Play by its name string, so renaming Play would stop looping
                    // without any error.
                    Invoke("Play", timeInteval);
                }
            }
        }else
        {
            // While stopped, every render keeps the effect off in the shader.
            mat.SetFloat("_IsOpenFlowLight", 0);
        }
    }

    public void Play()
    {
        mUvAdd = 0;
        isPlaying = true;
        // Cancelling the pending Play keeps a manual restart from being followed by a scheduled
        // one partway through the sweep.
        CancelInvoke("Play");
    }

    public void Stop()
    {
        isPlaying = false;
        CancelInvoke("Play");
    }

    public delegate void FlowLightCallback();
}
