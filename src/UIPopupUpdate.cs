/*
 * Shows an update notice with a button that opens a stored link and, depending on the entry point,
 * a close button. For non-null data, Open(P_Popup) hides the close button, while
 * Open(UISystemPopupData) shows it. Both fill the title, description and link only when the data
 * is non-null, and then lay out the title and update button. Closing hides the popup and asks
 * SystemPopupManager to check for the next popup.
 */
using UnityEngine;

public class UIPopupUpdate : MonoBehaviour {

	public				UIPanel					pnlPopup;
	public				UICustomButton			btnClose;
	public				UILabel					lblCloseText;
	public				UILabel					lblUpdateText;
	public				UILabel					lblUpdateTitle;
	public				UILabel					lblUpdateDesc;
	public				UICustomButton			btnUpdate;
	public				UILabel					lblUpdateButtonText;

	/// <summary>
	/// Set only by an Open call with non-null data; otherwise it keeps the value from the previous
	/// Open.
	/// </summary>
	string						marketURI;

//================================================================================
// Unity 
//================================================================================

	void				OnDestroy						()											{
		this.pnlPopup							= null;
		this.btnClose							= null;
		this.lblCloseText						= null;
		this.lblUpdateText						= null;
		this.lblUpdateTitle						= null;
		this.lblUpdateDesc						= null;
		this.btnUpdate							= null;
		this.lblUpdateButtonText				= null;
	}

	void				Start							()											{
		btnClose.SetDelegateOnClick				(OnClickClose);
		btnUpdate.SetDelegateOnClick			(OnClickUpdate);
	}
//--------------------------------------------------------------------------------

	#region Event Listener

	void				OnClickClose					(GameObject go)								{
		// The popup hides itself before the manager is asked for the next one, so the manager sees
		// this popup as closed.
		this.gameObject.SetActive				(false);

		SystemPopupManager.instance.CheckNextPopup	();
	}

	void				OnClickUpdate					(GameObject go)								{
		Application.OpenURL					(this.marketURI);
	}
	#endregion

	public 	void 		Open							(P_Popup popup_p)							{
		this.gameObject.SetActive				(true);

		RefreshTextDatas						();

		// When the data is null, the labels, link and close button keep whatever state they had
		// before.
		if (popup_p != null) {
			lblUpdateTitle.text					= popup_p.title;
			lblUpdateDesc.text					= popup_p.text;

			marketURI							= popup_p.link;

			btnClose.gameObject.SetActive		(false);
			// The enabled flag is kept in step with the active state.
			btnClose.enabled					= false;
		}

		ResizingContents						();
	}

	/// <summary>
	/// This overload differs from the P_Popup one only in showing the close button, which lets the
	/// player dismiss the notice.
	/// </summary>
	public 	void 		Open							(UISystemPopupData data_p)					{
		this.gameObject.SetActive				(true);

		RefreshTextDatas						();

		if (data_p != null) {
			lblUpdateTitle.text					= data_p.title;
			lblUpdateDesc.text					= data_p.text;

			marketURI							= data_p.link;

			btnClose.gameObject.SetActive		(true);
			btnClose.enabled					= true;
		}

		ResizingContents						();
	}

	public 	void 		SetDepth						(int depth_p)								{
		this.pnlPopup.depth						= depth_p;
	}

//================================================================================
// Functions 
//================================================================================

	void						RefreshTextDatas				()									{
		lblCloseText.text				= TextDataManager.instance.GetSystemText("POPUP_UPDATE_BUTTON_LATER");
		lblUpdateText.text				= TextDataManager.instance.GetSystemText("POPUP_UPDATE_INFO_TEXT");
		lblUpdateButtonText.text		= TextDataManager.instance.GetSystemText("POPUP_UPDATE_BUTTON_UPDATE");
	}

	void						ResizingContents				()									{
		// With a description, the title sits 35 above its top edge and the button 58 below its
		// bottom edge. For example, a description at y = -10 with height 60 puts the title at y =
		// 55 and the button at y = -98. With empty text, fixed positions are used.
		if (this.lblUpdateDesc.text.Length > 0) {
			lblUpdateTitle.transform.localPosition
				= new Vector3		(0f,
									lblUpdateDesc.transform.localPosition.y + (lblUpdateDesc.height * 0.5f) + 35f, 0f);

			btnUpdate.transform.localPosition
				= new Vector3		(0f,
									lblUpdateDesc.transform.localPosition.y - (lblUpdateDesc.height * 0.5f) - 58f, 0f);
		}
		else {
			lblUpdateTitle.transform.localPosition
				= new Vector3		(0f, 15f, 0f);

			btnUpdate.transform.localPosition
				= new Vector3		(0f, -45f, 0f);
		}
	}
}
