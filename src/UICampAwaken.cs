using UnityEngine;

/// <summary>
/// Awakening the shown object, due before it levels up further: it takes cards and may bring a
/// costume. The button works once the cards are held.
/// </summary>
public class UICampAwaken : MonoBehaviour
{
	public UILabel lblDesc;
	public UILabel lblAwaken;
	public UICustomButton btnAwaken;

	private ObjectBaseData objData;

	private void OnDestroy()
	{
		lblDesc = null;
		lblAwaken = null;
		btnAwaken = null;
		objData = null;
	}

	private void Start()
	{
		btnAwaken.SetDelegateOnClick(OnClickAwaken);
	}

	private void OnClickAwaken(GameObject go)
	{
		WebServer.instance.SendObjectAwaken(objData.id, OnCompleteAwaken);
	}

	private void OnCompleteAwaken()
	{
		Lobby.instance.RefreshMenuDatas();
		Lobby.instance.uiCampPanel.RefreshDatasAfterAwaken();
	}

	public void RefreshData(ObjectBaseData data_p)
	{
		objData = data_p;
		gameObject.SetActive(true);

		lblDesc.text = TextDataManager.instance.GetText("UI_CAMP_AWAKEN_DESC", data_p.GetAwakenRequireCardCount());
		lblAwaken.text = TextDataManager.instance.GetText("UI_CAMP_AWAKEN");
		btnAwaken.isEnabled = data_p.cardCount >= data_p.GetAwakenRequireCardCount();
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
