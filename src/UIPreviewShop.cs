using UnityEngine;

/// <summary>
/// The shop keeper beside the shop: the model of the npc asked for (Preview/ID) stands under this
/// object, loaded once per npc.
/// </summary>
public class UIPreviewShop : MonoBehaviour
{
	private GameObject objPreview;
	private string previewId;

	public void LoadPreview(string previewId_p)
	{
		if (objPreview != null && previewId == previewId_p)
			return;

		if (objPreview != null)
			Destroy(objPreview);

		previewId = previewId_p;
		objPreview = Instantiate(Resources.Load<GameObject>("Preview/" + previewId_p));
		objPreview.name = previewId_p;
		objPreview.transform.parent = transform;
		objPreview.transform.localPosition = Vector3.zero;
		objPreview.transform.localScale = Vector3.one;
	}
}
