using UnityEngine;
using WR3.Protocol;

/// <summary>
/// One ready-made chat line of the championship room; a click says it in the room.
/// </summary>
public class UIContentChampionshipSpeech : MonoBehaviour
{
	public UICustomButton btnSpeech;
	public UILabel lblSpeech;

	void OnDestroy()
	{
		btnSpeech = null;
		lblSpeech = null;
	}

	void Start()
	{
		btnSpeech.SetDelegateOnClick(OnClickSpeech);
	}

	public void RefreshData(string text_p)
	{
		lblSpeech.text = text_p;
	}

	private void OnClickSpeech(GameObject go)
	{
		SocketManager.instance.RequestChat(ChatType.ChatType_Normal, lblSpeech.text);
	}
}
