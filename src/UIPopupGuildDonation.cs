using UnityEngine;

/// <summary>
/// The fairy tab's donation: the card the guild asks its members for today, or word that it asks
/// for none.
/// </summary>
public class UIPopupGuildDonation : UIPopupBase
{
	private static UIPopupGuildDonation _instance;

	public UILabel lblTitle;
	public UILabel lblCardName;
	public UILabel lblDesc;

	public static UIPopupGuildDonation instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ResourceManager.instance.LoadResource<UIPopupGuildDonation>("UIPopup/UIPopupGuildDonation");
			}
			return _instance;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
	}

	public void Open(string objectId_p)
	{
		Open();

		bool hasCard = string.IsNullOrEmpty(objectId_p) == false;
		lblTitle.text = TextDataManager.instance.GetText("POPUP_GUILD_DONATION_TITLE");
		lblCardName.text = hasCard ? UIUtil.GetObjectNameText(objectId_p) : string.Empty;
		lblDesc.text = TextDataManager.instance.GetText(hasCard ? "POPUP_GUILD_DONATION_DESC" : "POPUP_GUILD_DONATION_NO_CARD");
	}
}
