using UnityEngine;

/// <summary>
/// A row of the guild's member list: rank, face, name, grade mark and the value the list is
/// sorted by (weekly GXP, guild gold or donated cards). The collider's height spaces the rows.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class UIContentGuildMember : UIContentBase
{
	public UILabel lblRanking;
	public UIFace uiFace;
	public UILabel lblUserName;
	public UISprite sprGrade;
	public UISprite sprValue;
	public UILabel lblValue;

	public void RefreshData(GuildMemberData data_p, int ranking_p, UIGuildInfo.SortingType sortingType_p, bool isGrayScale_p)
	{
		lblRanking.text = ranking_p.ToString();
		uiFace.SetData(data_p.photoUrl, isGrayScale_p);
		lblUserName.text = data_p.userName;
		// Only the master and the managers carry a mark.
		sprGrade.gameObject.SetActive(data_p.grade >= GuildMemberData.GRADE_MANAGER);
		sprGrade.spriteName = string.Format("Icon_Guild_Grade_{0}", data_p.grade);

		switch (sortingType_p)
		{
			case UIGuildInfo.SortingType.GuildGold:
				sprValue.spriteName = UIUtil.GetCurrencyIconSpriteName("GOLD");
				lblValue.text = Util.GetCommaString(data_p.guildGold);
				break;
			case UIGuildInfo.SortingType.DonationCard:
				sprValue.spriteName = "Icon_Guild_Card";
				lblValue.text = Util.GetCommaString(data_p.donationCard);
				break;
			default:
				sprValue.spriteName = UIUtil.GetCurrencyIconSpriteName("GXP");
				lblValue.text = Util.GetCommaString(data_p.gxp);
				break;
		}
	}
}
