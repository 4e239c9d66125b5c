/*
 * Pushes two perspective values and two skew values to a sprite's shader through a per-renderer
 * material property block, so sprites that share one material can each show their own values.
 * OnValidate runs in the editor: it finds the sprite renderer if none is assigned, swaps in a
 * material built from the skew shader when the current shader differs, and then writes all four
 * values. Awake writes the same four values again at runtime. Each Set method pushes one field,
 * and each Get method reads back what the renderer currently holds, so a caller changes a public
 * field and then calls the matching Set.
 */
using UnityEngine;

public class SkewController : MonoBehaviour {
	[SerializeField]
	private static Material skewMaterial;

	[SerializeField]
	private SpriteRenderer spriteRenderer;

	[SerializeField]
	private float horizontalPerspective;

	[SerializeField]
	private float verticalPerspective;

	[SerializeField]
	public float horizontalSkew;

	[SerializeField]
	public float verticalSkew;

	[SerializeField]
	private MaterialPropertyBlock mb = new MaterialPropertyBlock ();

	void Awake(){
		if (spriteRenderer != null) {
			spriteRenderer.GetPropertyBlock (mb);
			mb.SetFloat ("_XPerspective",		horizontalPerspective);
			mb.SetFloat ("_YPerspective",		verticalPerspective);
			mb.SetFloat ("_HorizontalSkew",		horizontalSkew);
			mb.SetFloat ("_VerticalSkew",		verticalSkew);
			spriteRenderer.SetPropertyBlock (mb);
		}
	}

	void OnValidate(){
		// The field is static, so the material is created once and shared by every instance; later
		// calls reuse it.
		if (skewMaterial == null) {
			skewMaterial = new Material(Shader.Find("Sprites/SpriteSkewShader"));
		}

		if (mb == null) {
			mb = new MaterialPropertyBlock ();
		}

		// The lookup and the material swap happen only when no renderer was assigned, so an
		// assigned renderer keeps its own material.
		if (spriteRenderer == null) {
			spriteRenderer = GetComponent<SpriteRenderer> ();

			if (spriteRenderer.sharedMaterial.shader.name != "Sprites/SpriteSkewShader") {
				spriteRenderer.sharedMaterial = skewMaterial;
			}
		}

		spriteRenderer.GetPropertyBlock (mb);
		mb.SetFloat ("_XPerspective",			horizontalPerspective);
		mb.SetFloat ("_YPerspective",			verticalPerspective);
		mb.SetFloat ("_HorizontalSkew",			horizontalSkew);
		mb.SetFloat ("_VerticalSkew",			verticalSkew);
		spriteRenderer.SetPropertyBlock (mb);
	}

	/// <summary>
	/// Each setter pushes only its own property; editing the field without calling the matching
	/// setter leaves the renderer unchanged.
	/// </summary>
	public void SetHorizontalPerspective(){
		spriteRenderer.GetPropertyBlock (mb);
		mb.SetFloat ("_XPerspective", horizontalPerspective);
		spriteRenderer.SetPropertyBlock (mb);
	}

	public void SetVerticalPerspective(){
		spriteRenderer.GetPropertyBlock (mb);
		mb.SetFloat ("_YPerspective", verticalPerspective);
		spriteRenderer.SetPropertyBlock (mb);
	}

	public void SetHorizontalSkew(){
		spriteRenderer.GetPropertyBlock (mb);
		mb.SetFloat ("_HorizontalSkew", horizontalSkew);
		spriteRenderer.SetPropertyBlock (mb);
	}
	public void SetVerticalSkew(){
		spriteRenderer.GetPropertyBlock (mb);
		mb.SetFloat ("_VerticalSkew", verticalSkew);
		spriteRenderer.SetPropertyBlock (mb);
	}


	/// <summary>
	/// Returns the value held in the renderer's block, which can differ from the field until the
	/// matching Set call runs.
	/// </summary>
	public float GetHorizontalPerspective(){
		spriteRenderer.GetPropertyBlock (mb);
		return mb.GetFloat ("_XPerspective");
	}

	public float GetVerticalPerspective(){
		spriteRenderer.GetPropertyBlock (mb);
		return mb.GetFloat ("_YPerspective");
	}

	public float GetHorizontalSkew(){
		spriteRenderer.GetPropertyBlock (mb);
		return mb.GetFloat ("_HorizontalSkew");
	}
	public float GetVerticalSkew(){
		spriteRenderer.GetPropertyBlock (mb);
		return mb.GetFloat ("_VerticalSkew");
	}
}
