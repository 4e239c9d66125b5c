using UnityEngine;

/// <summary>
/// The special mode screen's battle card: today's battle.
/// </summary>
public class UISpecialButtonBattle : UISpecialButtonBase
{
	public UILabel lblTitle;
	public UILabel lblBattle;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		lblTitle = null;
		lblBattle = null;
	}

	public override void RefreshData()
	{
		lblTitle.text = TextDataManager.instance.GetText("UI_SPECIAL_BATTLE");
		lblBattle.text = GameData.todayBattleList.Count > 0 ? TextDataManager.instance.GetText("TEXT_BATTLE_TYPE_" + GameData.todayBattleList[0].battleType) : string.Empty;
	}

	protected override void OpenMode()
	{
		Lobby.instance.GoBattle();
	}
}
