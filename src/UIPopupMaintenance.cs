/*
 * Shows a maintenance notice popup filled from a popup data object: a title, body text, an
 * optional countdown and link buttons. Open activates the popup and loads localized labels. It
 * starts the countdown when a non-empty LEFTSEC option is present and picks a button layout by
 * whether a non-empty MARKET option is given. ResizingContents then positions the title, icon and
 * buttons around the description label's height. When the countdown completes, the title scene is
 * loaded. Button clicks open the stored link strings and do nothing when the relevant string is
 * empty.
 */
using UnityEngine;

public class UIPopupMaintenance : MonoBehaviour {

	public				UIPanel					pnlPopup;
	public				UILabel					lblMaintenanceText;
	public				UISplitTimer			timerMaintenance;
	public				UILabel					lblMaintenanceTitle;
	public				UISprite				sprMaintenance;
	public				UILabel					lblMaintenanceDesc;
	public				UICustomButton			btnMaintenance1;
	public				UILabel					lblMaintenance1Text;
	public				UICustomButton			btnMaintenance2;
	public				UILabel					lblMaintenance2Text;
	public				UICustomButton			btnMaintenance3;
	public				UILabel					lblMaintenance3Text;

	/// <summary>
	/// Both links start empty, so a click before Open sets them does nothing.
	/// </summary>
	private				string					cafeURI						= string.Empty;
	private				string					marketURI					= string.Empty;

//================================================================================
// Unity 
//================================================================================

	void				OnDestroy						()														{
		this.pnlPopup							= null;
		this.lblMaintenanceText					= null;
		this.timerMaintenance					= null;
		this.lblMaintenanceTitle				= null;
		this.lblMaintenanceDesc					= null;
		this.btnMaintenance1					= null;
		this.lblMaintenance1Text				= null;
		this.btnMaintenance2					= null;
		this.lblMaintenance2Text				= null;
		this.btnMaintenance3					= null;
		this.lblMaintenance3Text				= null;
	}

	void				Start							()														{
		// Each button is bound to its own handler; button 3 opens the same link as button 1.
		btnMaintenance1.SetDelegateOnClick						(OnClickMaintenance1);
		btnMaintenance2.SetDelegateOnClick						(OnClickMaintenance2);
		btnMaintenance3.SetDelegateOnClick						(OnClickMaintenance3);
	}
//--------------------------------------------------------------------------------

	#region Event Listener

	void				OnClickMaintenance1				(GameObject go)											{
		// cafeURI is copied from popup_p.link in Open and can be null or empty, in which case the
		// click is ignored.
		if (string.IsNullOrEmpty(this.cafeURI)) return;

		Application.OpenURL					(this.cafeURI);
	}

	void				OnClickMaintenance2				(GameObject go)											{
		if (string.IsNullOrEmpty(this.marketURI)) return;

		Application.OpenURL					(this.marketURI);
	}

	void				OnClickMaintenance3				(GameObject go)											{
		if (string.IsNullOrEmpty(this.cafeURI)) return;

		Application.OpenURL					(this.cafeURI);
	}
	#endregion

	public 	void 		Open							(P_Popup popup_p)										{
		this.gameObject.SetActive			(true);

		RefreshTextDatas						();

		// The countdown appears only when options exist and LEFTSEC is present and non-empty.
		// Otherwise the timer object is hidden so a countdown left over from an earlier Open does
		// not show.
		if (popup_p.options != null && popup_p.options.ContainsKey("LEFTSEC") == true && string.IsNullOrEmpty(popup_p.options["LEFTSEC"]) == false) {
			this.timerMaintenance.gameObject.SetActive	(true);
			this.timerMaintenance.SetUsingSystemText	(true);

			// The parsed value goes to the timer together with OnCompleteTimer, which the timer
			// calls when it finishes.
			int				leftSecondTime_n				= Util.ParseInt(popup_p.options["LEFTSEC"]);

			this.timerMaintenance.Init				(leftSecondTime_n, OnCompleteTimer);
		}
		else {
			this.timerMaintenance.gameObject.SetActive	(false);
		}

		this.lblMaintenanceTitle.text			= popup_p.title;
		this.lblMaintenanceDesc.text			= popup_p.text;

		// The flag stays true unless a non-empty MARKET option is given. With MARKET, buttons 1
		// and 2 show side by side; without it, only button 3 shows.
		bool			marketOpened_b					= true;

		if (popup_p.options != null && popup_p.options.ContainsKey("MARKET") == true && string.IsNullOrEmpty(popup_p.options["MARKET"]) == false) {
			marketOpened_b							= false;
			this.marketURI							= popup_p.options["MARKET"];
		}

		// The link is stored on every Open, even when it is null or empty.
		this.cafeURI							= popup_p.link;

		this.btnMaintenance1.gameObject.SetActive
			(marketOpened_b == false);
		// enabled is kept in step with the active state because ResizingContents picks the layout
		// from the enabled flags.
		this.btnMaintenance1.enabled			= marketOpened_b == false;

		this.btnMaintenance2.gameObject.SetActive
			(marketOpened_b == false);
		this.btnMaintenance2.enabled			= marketOpened_b == false;

		this.btnMaintenance3.gameObject.SetActive
			(marketOpened_b == true);
		this.btnMaintenance3.enabled			= marketOpened_b == true;

		ResizingContents						();
	}

	/// <summary>
	/// The depth goes to the popup's panel, which sets how it stacks against other panels.
	/// </summary>
	public 	void 		SetDepth						(int depth_p)											{
		this.pnlPopup.depth						= depth_p;
	}

//================================================================================
// Functions 
//================================================================================

	void						RefreshTextDatas				()												{
		lblMaintenanceText.text			= TextDataManager.instance.GetSystemText("POPUP_MAINTENANCE_INFO_TEXT");
		lblMaintenance1Text.text		= TextDataManager.instance.GetSystemText("POPUP_MAINTENANCE_BUTTON_1");
		lblMaintenance2Text.text		= TextDataManager.instance.GetSystemText("POPUP_MAINTENANCE_BUTTON_2");
		lblMaintenance3Text.text		= TextDataManager.instance.GetSystemText("POPUP_MAINTENANCE_BUTTON_3");
	}

	/// <summary>
	/// The layout follows the description label's height: the title sits 35 above its top edge and
	/// the buttons sit 58 below its bottom edge. For example, a description at y = 0 with height
	/// 100 puts the title at y = 85 and the buttons at y = -108.
	/// </summary>
	void						ResizingContents				()												{
		lblMaintenanceTitle.transform.localPosition
			= new Vector3		(0f,
								lblMaintenanceDesc.transform.localPosition.y + (lblMaintenanceDesc.height * 0.5f) + 35f, 0f);

		// The icon sits left of the title by half the title's width plus 24 and 15 below it; a
		// title 200 wide gives x = -124.
		sprMaintenance.transform.localPosition
			= new Vector3		(-lblMaintenanceTitle.width * 0.5f - 24f,
								lblMaintenanceTitle.transform.localPosition.y - 15f, 0f);

		// Button 1's flag stands for the two-button layout set in Open; buttons that are not
		// chosen keep their old positions.
		if (btnMaintenance1.enabled == true) {
			btnMaintenance1.transform.localPosition
				= new Vector3	(-102f,
								lblMaintenanceDesc.transform.localPosition.y - (lblMaintenanceDesc.height * 0.5f) - 58f, 0f);

			btnMaintenance2.transform.localPosition
				= new Vector3	(130f,
								lblMaintenanceDesc.transform.localPosition.y - (lblMaintenanceDesc.height * 0.5f) - 58f, 0f);
		}
		else if (btnMaintenance3.enabled == true) {
			btnMaintenance3.transform.localPosition
				= new Vector3	(0f,
								lblMaintenanceDesc.transform.localPosition.y - (lblMaintenanceDesc.height * 0.5f) - 58f, 0f);
		}
	}

	/// <summary>
	/// Runs when the maintenance countdown completes and sends the player back to the title scene
	/// without a loading type.
	/// </summary>
	void						OnCompleteTimer					()												{
		SceneManager.instance.LoadTitleScene	(SceneManager.LOADING_TYPE.NONE);
	}
}
