using UnityEngine;

/// <summary>
/// An object's or costume's card: the cover, or the info side with the picture, the name, the
/// level and how many of the cards the next step takes are held.
/// </summary>
public class UICard : MonoBehaviour
{
	public UISprite sprBackground;
	public UITexture uiTexture;
	public GameObject objCover;
	public GameObject objInfo;
	public UILabel lblName;
	public UILabel lblLevel;
	public GameObject objExp;
	public UISlider sldExp;
	public UILabel lblExp;
	public UILabel lblAcquireCount;

	private ObjectBaseData objData;

	private void OnDestroy()
	{
		objData = null;
	}

	public void RefreshData(ObjectBaseData data_p)
	{
		objData = data_p;
		uiTexture.mainTexture = RenderTextureManager.instance.GetRenderTexture(UIUtil.GetCardPreviewID(data_p.id), "CARD");
		lblName.text = UIUtil.GetObjectNameText(data_p.id);
		lblLevel.text = data_p.isOpen ? string.Format("Lv{0}", data_p.level) : string.Empty;
		lblAcquireCount.gameObject.SetActive(false);
		RefreshCardExp(data_p.cardCount);
	}

	public void RefreshDataForCostume(string costumeId_p)
	{
		objData = null;
		uiTexture.mainTexture = RenderTextureManager.instance.GetRenderTexture(costumeId_p, "CARD");
		lblName.text = UIUtil.GetCostumeNameText(costumeId_p);
		lblLevel.text = string.Empty;
		lblAcquireCount.gameObject.SetActive(false);
	}

	public void RefreshCardAcquireCount(int count_p)
	{
		lblAcquireCount.gameObject.SetActive(true);
		lblAcquireCount.text = string.Format("+{0}", count_p);
	}

	/// <summary>
	/// count_p cards held of what the next step (unlock, level up or awakening) takes.
	/// </summary>
	public void RefreshCardExp(int count_p)
	{
		int require = objData.GetRequireCardCount();
		sldExp.value = require > 0 ? (float)count_p / require : 1f;
		lblExp.text = string.Format("{0}/{1}", count_p, require);
	}

	public void SetCoverSide()
	{
		objCover.SetActive(true);
		objInfo.SetActive(false);
	}

	public void SetInfoSide(bool isCostume_p)
	{
		objCover.SetActive(false);
		objInfo.SetActive(true);
		objExp.SetActive(isCostume_p == false);
	}
}
