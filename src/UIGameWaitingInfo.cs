using UnityEngine;

/// <summary>
/// Shown over a multiplayer run while the other players are still coming in.
/// </summary>
public class UIGameWaitingInfo : MonoBehaviour
{
	public UILabel lblWaiting;

	void OnDestroy()
	{
		lblWaiting = null;
	}

	public void Init()
	{
		lblWaiting.text = TextDataManager.instance.GetText("TEXT_INGAME_WAITING");
		gameObject.SetActive(true);
	}
}
