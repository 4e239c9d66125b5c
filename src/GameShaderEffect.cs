/*
 * Camera post-process: each rendered frame is blitted through the effect material, whose float and
 * color properties other code can set or read by name.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GameShaderEffect : MonoBehaviour
{
	public Material effectMaterial;

    void OnRenderImage(RenderTexture src_p, RenderTexture dest_p)
    {
        Graphics.Blit(src_p, dest_p, effectMaterial);
    }

    public void SetShaderValue(string valueName_p, float value_p)
    {
        if (effectMaterial != null)
        {
            effectMaterial.SetFloat(valueName_p, value_p);
        }
    }

    public float GetShaderValue(string valueName_p)
    {
        if (effectMaterial != null)
        {
            return effectMaterial.GetFloat(valueName_p);
        }

        // With no material assigned, reads yield 0 and writes are ignored.
        return 0f;
    }

    public void SetShaderColor(string valueName_p, Color value_p)
    {
        if (effectMaterial != null)
        {
            effectMaterial.SetColor(valueName_p, value_p);
        }
    }
}
