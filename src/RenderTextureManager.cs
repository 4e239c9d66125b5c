using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pictures of models for the interface (cards, announcements): one UIRenderTexture (a camera
/// filming a preview into its texture) per code and use, set apart from each other and kept until
/// CleanUpRenderTextures.
/// </summary>
public class RenderTextureManager : MonoBehaviour
{
	private const float SPACING = 1000f;

	private static RenderTextureManager _instance;

	public static RenderTextureManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("RenderTextureManager").AddComponent<RenderTextureManager>();
			}
			return _instance;
		}
	}

	private Dictionary<string, UIRenderTexture> renderTextures = new Dictionary<string, UIRenderTexture>();

	/// <summary>
	/// type_p: where the picture is shown ("CARD", "POPUP_UNLOCK", "SELECT_BOX"), which places the model.
	/// </summary>
	public RenderTexture GetRenderTexture(string id_p, string type_p)
	{
		string key = id_p + "@" + type_p;
		UIRenderTexture uiRenderTexture;
		if (renderTextures.TryGetValue(key, out uiRenderTexture) == false)
		{
			uiRenderTexture = ResourceManager.instance.LoadResource<UIRenderTexture>("UIRenderTexture");
			uiRenderTexture.name = key;
			uiRenderTexture.transform.parent = transform;
			uiRenderTexture.transform.localPosition = Vector3.right * SPACING * (renderTextures.Count + 1);
			renderTextures.Add(key, uiRenderTexture);
		}
		uiRenderTexture.RefreshData(id_p, false, type_p);
		return uiRenderTexture.GetRenderTexture();
	}

	public void CleanUpRenderTextures()
	{
		foreach (UIRenderTexture uiRenderTexture in renderTextures.Values)
		{
			Destroy(uiRenderTexture.gameObject);
		}
		renderTextures.Clear();
	}
}
