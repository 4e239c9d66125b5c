/*
 * Presents a user agreement popup with two policy sections, each with a show-more button, and an
 * agree button. The show-more buttons open fixed policy pages in the shared in-game web view. Open
 * activates the popup, stores the caller's callback and fills every label from localized system
 * text. Pressing agree runs the stored callback, if there is one, and then hides the popup; each
 * Open replaces the stored callback.
 */
using UnityEngine;

public class UIPopupUserAgreement : MonoBehaviour {

//================================================================================
// Variables 
//================================================================================

	public		UIPanel		pnlPopup;

	/// <summary>
	/// Set by Open; when it is null, pressing agree only closes the popup.
	/// </summary>
	private		OnAgreement	onAgreement;

	public		UILabel		lblAgreementTitle1;
	public		UILabel		lblAgreementDesc1;
	public		UICustomButton
							btnShowMore1;
	public		UILabel		lblShowMoreText1;

	public		UILabel		lblAgreementTitle2;
	public		UILabel		lblAgreementDesc2;
	public		UICustomButton
							btnShowMore2;
	public		UILabel		lblShowMoreText2;

	public		UICustomButton
							btnAgreement;
	public		UILabel		lblAgreementText;

//================================================================================
// Delegate 
//================================================================================

	public		delegate	void		OnAgreement					();

//================================================================================
// Unity 
//================================================================================

	protected	void					OnDestroy					()								{
		this.pnlPopup						= null;

		this.lblAgreementTitle1				= null;
		this.lblAgreementDesc1				= null;
		this.btnShowMore1					= null;
		this.lblShowMoreText1				= null;

		this.lblAgreementTitle2				= null;
		this.lblAgreementDesc2				= null;
		this.btnShowMore2					= null;
		this.lblShowMoreText2				= null;

		this.btnAgreement					= null;
		this.lblAgreementText				= null;

		// The callback reference is dropped with the other references so that a destroyed popup
		// cannot invoke it.
		this.onAgreement					= null;
	}

	protected	void					Start						()								{
		btnShowMore1.SetDelegateOnClick			(OnClickShowMore1);
		btnShowMore2.SetDelegateOnClick			(OnClickShowMore2);
		// Only these three buttons get click handlers; the panel itself takes no input here.
		btnAgreement.SetDelegateOnClick			(OnClickAgreement);
	}

//================================================================================
// Event listener 
//================================================================================

	void						OnClickShowMore1			(GameObject go)					{
		// The web view gets a fixed page and null as its second argument; the two show-more
		// buttons differ only in the page they open.
		UIGlobalWebView.instance.Open			("https://m.publisher.example/policy/", null);
	}

	void						OnClickShowMore2			(GameObject go)					{
		UIGlobalWebView.instance.Open			("https://m.publisher.example/policy/#tab3", null);
	}

	void						OnClickAgreement			(GameObject go)					{
		if (onAgreement != null) {
			// The callback runs before the popup hides, so code it calls still sees the popup as
			// active.
			onAgreement							();
		}

		this.gameObject.SetActive				(false);
	}

//================================================Open
	public 	void 				Open						(OnAgreement onAgreement_p)		{
		this.gameObject.SetActive				(true);

		onAgreement								= onAgreement_p;

		// The labels are reloaded on every Open, so any change to the system text between openings
		// shows up.
		RefreshTextDatas						();
	}

	public 	void 				SetDepth					(int depth_p)					{
		this.pnlPopup.depth					= depth_p;
	}

//================================================================================
// Functions 
//================================================================================

	void						RefreshTextDatas			()								{
		lblAgreementTitle1.text			= TextDataManager.instance.GetSystemText("POPUP_USERAGREEMENT_TITLE_1");
		lblAgreementDesc1.text			= TextDataManager.instance.GetSystemText("POPUP_USERAGREEMENT_DESC_1");
		// Both show-more labels use the same text key.
		lblShowMoreText1.text			= TextDataManager.instance.GetSystemText("POPUP_USERAGREEMENT_SHOWMORE");

		lblAgreementTitle2.text			= TextDataManager.instance.GetSystemText("POPUP_USERAGREEMENT_TITLE_2");
		lblAgreementDesc2.text			= TextDataManager.instance.GetSystemText("POPUP_USERAGREEMENT_DESC_2");
		lblShowMoreText2.text			= TextDataManager.instance.GetSystemText("POPUP_USERAGREEMENT_SHOWMORE");

		lblAgreementText.text			= TextDataManager.instance.GetSystemText("POPUP_USERAGREEMENT_AGREEMENT");
	}
}
