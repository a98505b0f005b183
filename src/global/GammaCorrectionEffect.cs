/*
 * Applies a brightness-scaling image effect to the camera output. Start picks the shader and
 * restores the saved brightness. OnRenderImage sends brightnessAmount to a lazily created material
 * and blits through it each frame, and OnDisable destroys that material. A value set by
 * SaveChanges shows on the next rendered frame.
 */
using UnityEngine;

[UnityEngine.AddComponentMenu("Image Effects/Gamma Correction"), ExecuteInEditMode]
public class GammaCorrectionEffect : MonoBehaviour
{

    public Shader curShader;
    private Material curMaterial;
    public float brightnessAmount = 1.0f;

    /// <summary>
    /// The raw value goes to PlayerPrefs, but only the live field is clamped to 0.25–1.5. For
    /// example, 2.0 is saved as 2.0 and used as 1.5, then clamped again when Start reads it back.
    /// </summary>
    public void SaveChanges(float _value)
    {
        PlayerPrefs.SetFloat("_Brightness", _value);
        brightnessAmount = Mathf.Clamp(_value, 0.25f, 1.5f);
    }

    // material
    Material material
    {
        get
        {
            if (curMaterial == null)
            {
                curMaterial = new Material(curShader);
                // HideAndDontSave keeps the material out of the scene and hierarchy, so OnDisable
                // has to destroy it explicitly.
                curMaterial.hideFlags = HideFlags.HideAndDontSave;
            }
            return curMaterial;
        }
    }

    // init shader
    void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;

        }

        // if shader is null, find shader and load it in
        if (curShader == null)
            curShader = Shader.Find("Hidden/GammaEffect");

        // values check
        if (PlayerPrefs.HasKey("_Brightness")) brightnessAmount = PlayerPrefs.GetFloat("_Brightness");
        brightnessAmount = Mathf.Clamp(brightnessAmount, 0.25f, 1.5f);
    }

    // render to screen
    void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
    {
        if (curShader != null)
        {
            material.SetFloat("_BrightnessAmount", brightnessAmount);
            Graphics.Blit(sourceTexture, destTexture, material);
        }
        else
        {
            Graphics.Blit(sourceTexture, destTexture);
        }
    }

    void OnDisable()
    {
        if (curMaterial)
        {
            DestroyImmediate(curMaterial);
        }
    }
}
