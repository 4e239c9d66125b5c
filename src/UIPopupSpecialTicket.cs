/*
 * Singleton popup, loaded from a resource path on first access, that confirms a special-mode
 * start. Open fills the labels using the current special-mode play count. Confirming starts a game
 * in whichever lobby panel matches the menu state and then closes. Cancel and the inherited close
 * button only close.
 */
using UnityEngine;

public class UIPopupSpecialTicket : UIPopupBase
{
	
	private static UIPopupSpecialTicket _instance;

	public UICustomButton btnOk;
	public UICustomButton btnCancel;
	public UILabel lblText1;
	public UILabel lblText2;
	public UILabel lblText3;

	public static UIPopupSpecialTicket instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = ResourceManager.instance.LoadResource<UIPopupSpecialTicket>("UIPopup/UIPopupSpecialTicket" );
			}
			return _instance;
		}
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		_instance = null;

		btnOk = null;
		btnCancel = null;
		// btnClose is inherited from the base popup and is cleared here along with this class's
		// own references.
		btnClose = null;

		lblText1 = null;
		lblText2 = null;
		lblText3 = null;
	}	

	protected override void Start ()
	{
		base.Start();

		btnOk.SetDelegateOnClick(OnClickOK);
		btnCancel.SetDelegateOnClick(OnClickCancel);
		// The close button reuses the cancel handler, so both paths behave the same.
		btnClose.SetDelegateOnClick(OnClickCancel);
	}
	
	public void Open()
	{
		base.Open();
		RefreshTextDatas ();
	}

	void RefreshTextDatas()
	{
		// The play count is shifted by one and scaled by ten before formatting; for example, a
		// count of 2 gives (2+1)*10 = 30.
		lblText1.text = string.Format(TextDataManager.instance.GetText("POPUP_SPECIAL_TICKET_INFO_1"), (GameData.specialModePlayCount+1)*10);
		lblText2.text = TextDataManager.instance.GetText("POPUP_SPECIAL_TICKET_INFO_2");
		lblText3.text = string.Format(TextDataManager.instance.GetText("POPUP_SPECIAL_TICKET_INFO_3"), GameData.specialModePlayCount);
		btnOk.SetBtnText (TextDataManager.instance.GetText ("TEXT_COMMON_OK"));
		btnCancel.SetBtnText (TextDataManager.instance.GetText ("TEXT_COMMON_CANCEL"));
	}

	void OnClickOK( GameObject go )
	{
		// In any other menu state no game starts, but the popup still closes.
		if (Lobby.instance.GetMenuState () == Lobby.MenuState.Battle) {
			Lobby.instance.uiBattlePanel.StartGame();
		} else if (Lobby.instance.GetMenuState () == Lobby.MenuState.Thema) {
			Lobby.instance.uiThemaPanel.StartSingleGame ();
		}
		Close();
	}
	
	void OnClickCancel( GameObject go )
	{
		Close();
	}
}
