using UnityEngine;

/// <summary>
/// In a guild battle, a marker at a screen edge for a player of the top places out of view: on the
/// right for those ahead, on the left for those behind. The markers of one side stand in a row
/// inwards from the edge, one for each player out of view.
/// </summary>
public class UIGameGuildRankIcon : MonoBehaviour
{
	private const float ICON_SPACE = 40.0f;

	public UISprite sprIcon;

	public void Init(int index_p, bool isFront_p)
	{
		sprIcon.spriteName = isFront_p ? "Icon_Guild_Rank_Front" : "Icon_Guild_Rank_Back";
		transform.localPosition += Vector3.right * (isFront_p ? -ICON_SPACE : ICON_SPACE) * index_p;
		Hide();
	}

	public void Refresh(int index_p, int outCameraCount_p)
	{
		gameObject.SetActive(index_p < outCameraCount_p);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
