using UnityEngine;

/// <summary>
/// The special mode screen's theme run card: the running theme and the time it has left.
/// </summary>
public class UISpecialButtonThema : UISpecialButtonBase
{
	public UILabel lblTitle;
	public UISprite sprIcon;
	public UITimer uiTimer;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		lblTitle = null;
		sprIcon = null;
		uiTimer = null;
	}

	public override void RefreshData()
	{
		ThemaRunInfoData info = GameData.themaRunInfoData;
		lblTitle.text = info != null ? info.GetTitle() : TextDataManager.instance.GetText("UI_SPECIAL_THEMA");
		sprIcon.spriteName = info != null ? info.GetThemaIconSpriteName() : string.Empty;
		uiTimer.Init(info != null ? info.leftSec - (int)Time.realtimeSinceStartup : 0, null);
	}

	protected override void OpenMode()
	{
		Lobby.instance.GoThema();
	}
}
