using UnityEngine;

/// <summary>
/// A menu entry: its name from the game text table and a badge with a count, or "N" for news.
/// </summary>
public class UIMenuButton : UICustomButton {

	public		UILabel					lblName;
	public		GameObject				objBadge;
	public		UILabel					lblBadge;

	protected	override	void		OnDestroy					()								{
		base.OnDestroy						();
		lblName								= null;
		objBadge							= null;
		lblBadge							= null;
	}

	/// <summary>
	/// A count above zero wins over the news mark; with neither the badge is hidden.
	/// </summary>
	public		void			RefreshData					(string textId_p, bool isNew_p, int badgeCount_p)	{
		lblName.text						= TextDataManager.instance.GetText(textId_p);

		if (badgeCount_p > 0) {
			objBadge.SetActive				(true);
			lblBadge.text					= badgeCount_p.ToString();
		}
		else if (isNew_p) {
			objBadge.SetActive				(true);
			lblBadge.text					= "N";
		}
		else {
			objBadge.SetActive				(false);
		}
	}
}
