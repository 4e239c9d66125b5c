using UnityEngine;

/// <summary>
/// The camp's shown object: its card (name, level, cards held of those the next step takes) and the
/// card trade.
/// </summary>
public class UICampDetail : MonoBehaviour
{
	public UICard uiCard;
	public GameObject objCardIcon;
	public UICustomButton btnCardTrade;
	public UIEffect uiEffectAbility3;

	private ObjectBaseData objData;

	private void OnDestroy()
	{
		uiCard = null;
		objCardIcon = null;
		btnCardTrade = null;
		uiEffectAbility3 = null;
		objData = null;
	}

	private void Start()
	{
		btnCardTrade.SetDelegateOnClick(OnClickCardTrade);
		uiEffectAbility3.Init();
	}

	private void OnClickCardTrade(GameObject go)
	{
		UIPopupCardTrade.instance.Open(objData);
	}

	public void RefreshData(ObjectBaseData data_p)
	{
		objData = data_p;
		uiCard.RefreshData(data_p);
		uiCard.SetInfoSide(false);
	}

	public void StartAbility3Effect()
	{
		uiEffectAbility3.StartEffect();
	}
}
