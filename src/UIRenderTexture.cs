/*
 * Renders a card preview through the camera on the same object into a 512x512 texture. RefreshData
 * activates the object, creates the texture through Init when the camera has no target, loads the
 * preview by id, and applies a position and scale for the given type when transform data exists.
 * OnDestroy detaches the texture from the camera and releases it.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UIRenderTexture : MonoBehaviour
{
	public UIPreviewCard uiPreview;
	public RenderTexture GetRenderTexture()
	{
		return this.renderTexture;
	}

	#region Attribute
	private Camera textureCamera;
	private RenderTexture renderTexture;
	#endregion

	private void OnDestroy()
	{
		uiPreview = null;
		if(renderTexture != null)
		{
			// The camera is detached first so it does not keep a target that is about to be
			// destroyed.
			if(textureCamera != null && textureCamera.targetTexture == renderTexture)
			{
				textureCamera.targetTexture = null;
			}
			renderTexture.Release();
			Destroy(renderTexture);
		}
		textureCamera = null;
		renderTexture = null;
	}

	private void Init()
	{
		if(textureCamera == null)
		{
			textureCamera = this.GetComponent<Camera>();
		}
		// If the camera already has a target, no texture is created and GetRenderTexture returns
		// null.
		if(textureCamera.targetTexture == null)
		{
			renderTexture = new RenderTexture(512, 512, 0, RenderTextureFormat.ARGB32);
			renderTexture.Create();
			textureCamera.targetTexture = renderTexture;
		}
	}

	public void RefreshData(string id_p, bool isGray_p, string type_p)
	{
		this.gameObject.SetActive(true);

		Init();

		uiPreview.LoadPreview(id_p);
		uiPreview.SetSaturation(isGray_p, 1f);
		var uiCardTransData = ResourceManager.instance.GetUICardTransData(id_p);
		// Without transform data the preview keeps its previous position and scale.
		if(uiCardTransData != null)
		{
			uiPreview.transform.localPosition = uiCardTransData.GetPosition(type_p);
			uiPreview.transform.localScale = uiCardTransData.GetScale(type_p);
		}
	}

	public void Disable()
	{
		this.gameObject.SetActive(false);
	}
}
