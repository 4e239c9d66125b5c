/*
 * Shows the player's guild: RefreshData takes GameData.guildData, fills the labels and details,
 * and lists members sorted by GXP. Each sorting button sorts the shared member list in place,
 * highest value first, and greys out the other buttons. It then updates the player's own row and
 * restarts a coroutine that pools ten row widgets before handing the list to a recycle scroll.
 * Ranks come from walking the sorted list, and equal values share a rank. Leaving needs
 * confirmation, and a guild master can leave only while alone in the guild; after the server
 * confirms, guild chat is switched off and the lobby is opened.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class UIGuildInfo : MonoBehaviour
{
	public UISprite sprGuildIcon;
	public UILabel lblGuildName;
	public UILabel lblGuildMasterUserName;
	public UILabel lblGuildLevel;	
	public UILabel lblGuildLevel2;
	public UILabel lblGuildMemberOnline;
	public UILabel lblGuildMemberOnlineCount;
	public UILabel lblGuildDesc;
	public UICustomButton btnGuildSetting;
	public UILabel lblGuildSettingText;
	public UICustomButton btnGuildLeave;
	public UILabel lblGuildLeaveText;

	public UILabel lblGuildMemberCountText;
	public UILabel lblGuildMemberCount;
	public UILabel lblWeeklyGXPText;
	public UILabel lblWeeklyGXP;
	public UILabel lblRequireLevelText;
	public UILabel lblRequireLevel;
	public UILabel lblJoinTypeText;
	public UILabel lblJoinType;
	public UILabel lblGuildIDText;
	public UILabel lblGuildID;

	public UILabel lblMembersText;

	public UILabel lblSortingText;
	public UICustomButton btnSortingGXP;
	public UISprite sprSortingGXP;
	public UICustomButton btnSortingGuildGold;
	public UISprite sprSortingGuildGold;
	public UICustomButton btnSortingDonationCard;
	public UISprite sprSortingDonationCard;

	public UIContentGuildMember uiGuildMember_Me;

	public UIRecycleScroll uiRecycleScroll;
	/// <summary>
	/// The first element is the clone template for the row pool, so the list must hold at least one
	/// row before RefreshGuildMemberProcess runs.
	/// </summary>
	public List<UIContentGuildMember> uiGuildMembers;

	public enum SortingType
	{
		GXP,
		GuildGold,
		DonationCard,
	}

	private GuildData guildData;
	private List<GuildMemberData> guildMemberDatas;
	/// <summary>
	/// Set by RefreshAllGuildMemebers and read by the ranking loops and the rows, so it must be set
	/// before sorting and row refreshes.
	/// </summary>
	private SortingType sortingType;

	/// <summary>
	/// These three are working values shared by RefreshGuildMemeber_Me and OnRefreshContent, and
	/// each method resets them before its own walk.
	/// </summary>
	private int ranking;
	private int nowValue;
	private int maxValue;

	void Start()
	{
		btnGuildSetting.SetDelegateOnClick(OnClickSetting);
		btnGuildLeave.SetDelegateOnClick(OnClickLeave);
		btnSortingGXP.SetDelegateOnClick(OnClickSortingGXP);
		btnSortingGuildGold.SetDelegateOnClick(OnClickSortingGuildGold);
		btnSortingDonationCard.SetDelegateOnClick(OnClickSortingDonationCard);
	}

	private void OnClickSetting(GameObject go)
	{
		if (guildData != null)
		{
			UIPopupGuildSetting.instance.OpenGuildSetting(guildData);
		}
	}

	private void OnClickLeave(GameObject go)
	{
		// A guild master may pass only when the member list holds exactly one member; otherwise an
		// explanation popup shows and nothing is sent.
		if (guildData.IsGuildMaster(WebServer.instance.userID))
		{
			if (guildData.GetGuildMemberDatas().Count != 1)
			{
				UISystemPopup.instance.Open(TextDataManager.instance.GetText("POPUP_GUILD_PROFILE_CANT_LEAVE_GUILD_MASTER"), null);
				return;
			}
		}

		// The quit request is sent only when the player confirms, through LeaveGuild.
		UISystemPopup.instance.Open(TextDataManager.instance.GetText("POPUP_GUILD_PROFILE_ASK_LEAVE"), null, LeaveGuild);
	}

	void LeaveGuild()
	{
		WebServer.instance.SendRequestQuitGuild(OnCompleteLeaveGuild);
	}

	void OnCompleteLeaveGuild()
	{
		if (Lobby.instance != null &&
			Lobby.instance.uiGuildChatPanel != null)
		{
			Lobby.instance.uiGuildChatPanel.RefreshStatus(UIGuildChatPanel.Status.Disable);
		}

		if (SocketManager.instance != null)
		{
			// Reports a new status to the socket server before returning to the lobby.
			SocketManager.instance.RequestUpdateStatus("LB");
		}
		Lobby.instance.GoLobby(false);
	}

	private void OnClickSortingGXP(GameObject go)
	{
		RefreshAllGuildMemebers(SortingType.GXP);
	}

	private void OnClickSortingGuildGold(GameObject go)
	{
		RefreshAllGuildMemebers(SortingType.GuildGold);
	}

	private void OnClickSortingDonationCard(GameObject go)
	{
		RefreshAllGuildMemebers(SortingType.DonationCard);
	}

	public void RefreshData()
	{
		guildData = GameData.guildData;
		guildMemberDatas = guildData.GetGuildMemberDatas();

		RefreshTextDatas();
		RefreshGuildDetails();
		RefreshAllGuildMemebers(SortingType.GXP);
	}

	private void RefreshTextDatas()
	{
		lblGuildLevel.text = "Rank.";
        lblGuildSettingText.text = TextDataManager.instance.GetText("UI_GUILD_INFO_SETTING");
        lblGuildMemberOnline.text = TextDataManager.instance.GetText("UI_GUILD_INFO_ONLINE_MEMBER");
        lblGuildLeaveText.text = TextDataManager.instance.GetText("UI_GUILD_INFO_ONLINE_LEAVE");
        lblGuildMemberCountText.text = TextDataManager.instance.GetText("POPUP_GUILD_PROFILE_GUILD_MEMBER_COUNT");
        lblWeeklyGXPText.text = TextDataManager.instance.GetText("POPUP_GUILD_PROFILE_WEEKLY_GXP");
        lblRequireLevelText.text = TextDataManager.instance.GetText("POPUP_GUILD_PROFILE_JOIN_CONDITION");
        lblJoinTypeText.text = TextDataManager.instance.GetText("POPUP_GUILD_PROFILE_JOIN_TYPE");
        lblGuildIDText.text = TextDataManager.instance.GetText("POPUP_GUILD_PROFILE_GUILD_ID");
        lblMembersText.text = TextDataManager.instance.GetText("POPUP_GUILD_PROFILE_MEMBER_LIST");
        lblSortingText.text = TextDataManager.instance.GetText("POPUP_GUILD_PROFILE_SORTING");
	}

	private void RefreshGuildDetails()
	{
		sprGuildIcon.spriteName = GuildData.GetGuildIconSpriteName(guildData.guildIcon);
		lblGuildName.text = guildData.guildName;

		if (guildData.GetGuildMasterData() != null)
		{
			lblGuildMasterUserName.text = guildData.GetGuildMasterData().userName;
		}
		else
		{
			lblGuildMasterUserName.text = string.Empty;
		}

		lblGuildLevel2.text = guildData.guildLevel.ToString();
		lblGuildDesc.text = guildData.guildDesc;

		GuildMemberData guildMemberData = guildData.GetGuildMemberData(WebServer.instance.userID);
		// Only members whose grade is 2 or higher see the settings button; a player missing from
		// the guild data sees none.
		if (guildMemberData != null && guildMemberData.grade >= 2)
		{
			btnGuildSetting.gameObject.SetActive(true);
		}
		else
		{
			btnGuildSetting.gameObject.SetActive(false);
		}

		RefreshMemberCount();

		// Shows the current count over the GuildData limit, for example "12 / 30" if the limit
		// were 30.
		lblGuildMemberCount.text = string.Format("{0} / {1}", guildData.GetGuildMemberCount(), GuildData.MAX_GUILD_MEMBER_COUNT);
		lblWeeklyGXP.text = Util.GetCommaString(guildData.weeklyGXP);
		lblRequireLevel.text = guildData.requireLevel.ToString();
		lblJoinType.text = guildData.GetGuildJoinTypeText();
		lblGuildID.text = guildData.guildID;
	}

	private void RefreshMemberCount()
    {
    }

	private void RefreshSortingButton()
	{
		// The selected button stays in full color, and the other two are greyed and drawn with the
		// alternate color.
		sprSortingGXP.GrayScale(sortingType != SortingType.GXP);
		sprSortingGXP.color = Util.HexToColor(sortingType == SortingType.GXP ? "ffffff" : "FFFFFF4C");

		sprSortingGuildGold.GrayScale(sortingType != SortingType.GuildGold);
		sprSortingGuildGold.color = Util.HexToColor(sortingType == SortingType.GuildGold ? "ffffff" : "FFFFFF4C");

		sprSortingDonationCard.GrayScale(sortingType != SortingType.DonationCard);
		sprSortingDonationCard.color = Util.HexToColor(sortingType == SortingType.DonationCard ? "ffffff" : "FFFFFF4C");
		
	}

	private void RefreshAllGuildMemebers(SortingType sortingType)
	{
		// Stored before sorting, because the sort, the button state, the player's row and every
		// recycled row read this field.
		this.sortingType = sortingType;

		RefreshSortingButton();

		switch (sortingType)
		{
			case SortingType.GXP:
				SortGuildMemberDatasByGXP();
				break;
			case SortingType.GuildGold:
				SortGuildMemberDatasByGuildGold();
				break;
			case SortingType.DonationCard:
				SortGuildMemberDatasByDonationCard();
				break;
			default:
				SortGuildMemberDatasByGXP();
				break;
		}

		RefreshGuildMemeber_Me();

		// Restarting the coroutine lets a second sort click replace a build that is still waiting
		// for its frame.
		StopCoroutine("RefreshGuildMemberProcess");
		StartCoroutine("RefreshGuildMemberProcess");
	}

	private void SortGuildMemberDatasByGXP()
	{
		// The local is the same list reference, not a copy, so Sort reorders guildMemberDatas in
		// place.
		List<GuildMemberData> sortedGuildMemberDatas = guildMemberDatas;
		sortedGuildMemberDatas.Sort((x, y) =>
		{
			// On equal GXP the higher grade comes first, then the larger userID by CompareTo;
			// otherwise the higher GXP comes first.
			if (x.gxp == y.gxp)
			{
				if (x.grade > y.grade)
					return -1;
				else if (x.grade < y.grade)
					return 1;

				return y.userID.CompareTo(x.userID);
			}

			return y.gxp.CompareTo(x.gxp);
		});
		guildMemberDatas = sortedGuildMemberDatas;
	}

	private void SortGuildMemberDatasByGuildGold()
	{
		List<GuildMemberData> sortedGuildMemberDatas = guildMemberDatas;
		sortedGuildMemberDatas.Sort((x, y) =>
		{
			// Same ordering as the GXP sort, keyed on guildGold.
			if (x.guildGold == y.guildGold)
			{
				if (x.grade > y.grade)
					return -1;
				else if (x.grade < y.grade)
					return 1;

				return y.userID.CompareTo(x.userID);
			}

			return y.guildGold.CompareTo(x.guildGold);
		});
		guildMemberDatas = sortedGuildMemberDatas;
	}

	private void SortGuildMemberDatasByDonationCard()
	{
		List<GuildMemberData> sortedGuildMemberDatas = guildMemberDatas;
		sortedGuildMemberDatas.Sort((x, y) =>
		{
			// Same ordering as the GXP sort, keyed on donationCard.
			if (x.donationCard == y.donationCard)
			{
				if (x.grade > y.grade)
					return -1;
				else if (x.grade < y.grade)
					return 1;

				return y.userID.CompareTo(x.userID);
			}

			return y.donationCard.CompareTo(x.donationCard);
		});
		guildMemberDatas = sortedGuildMemberDatas;
	}

	private void RefreshGuildMemeber_Me()
	{
		GuildMemberData myGuildMemberData = null;

		ranking = 0;
		maxValue = 0;
		nowValue = 0;

		// Dense ranking: the rank rises only when a value is lower than the previous distinct
		// value, so values 500, 500, 300 give ranks 1, 1, 2.
		for (int i = 0; i < guildMemberDatas.Count; i++)
		{
			switch (sortingType)
			{
				case SortingType.GXP:
					nowValue = guildMemberDatas[i].gxp;
					break;
				case SortingType.GuildGold:
					nowValue = guildMemberDatas[i].guildGold;
					break;
				case SortingType.DonationCard:
					nowValue = guildMemberDatas[i].donationCard;
					break;
				default:
					nowValue = 0;
					break;
			}

			if (i == 0 || nowValue < maxValue)
			{
				ranking += 1;
				maxValue = nowValue;
			}

			// Stops at the player's entry, so ranking is left at the player's rank; if the player
			// is not in the list, the row is not updated.
			if (guildMemberDatas[i].userID == WebServer.instance.userID)
			{
				myGuildMemberData = guildMemberDatas[i];				
				break;
			}
		}

		if (myGuildMemberData != null)
		{
			uiGuildMember_Me.RefreshData(myGuildMemberData, ranking, sortingType, false);
		}
	}

	private IEnumerator RefreshGuildMemberProcess()
	{
		// Builds a fixed pool of ten row widgets under the scroll; the recycle scroll reuses them
		// for any number of members.
		while (uiGuildMembers.Count < 10)
		{
			UIContentGuildMember uiGuildMember = Instantiate(uiGuildMembers[0]) as UIContentGuildMember;
			uiGuildMember.transform.parent = uiRecycleScroll.transform;
			uiGuildMember.transform.localPosition = Vector3.zero;
			uiGuildMember.transform.localScale = Vector3.one;
			uiGuildMembers.Add(uiGuildMember);
		}

		yield return null;

		// The scroll is given the member count and calls OnRefreshContent whenever a pooled row
		// needs data.
		uiRecycleScroll.Init(guildMemberDatas.Count, OnRefreshContent);
	}

	/// <summary>
	/// uiIndex_p picks the pooled row and dataIndex_p the member; the rank is recomputed from the
	/// top of the list on every call, using the same dense rule as the player's row.
	/// </summary>
	private void OnRefreshContent(int uiIndex_p, int dataIndex_p)
	{
		ranking = 0;
		maxValue = 0;
		nowValue = 0;

		for (int i = 0; i < guildMemberDatas.Count; i++)
		{
			switch (sortingType)
			{
				case SortingType.GXP:
					nowValue = guildMemberDatas[i].gxp;
					break;
				case SortingType.GuildGold:
					nowValue = guildMemberDatas[i].guildGold;
					break;
				case SortingType.DonationCard:
					nowValue = guildMemberDatas[i].donationCard;
					break;
				default:
					nowValue = 0;
					break;
			}

			if (i == 0 || nowValue < maxValue)
			{
				ranking += 1;
				maxValue = nowValue;
			}

			// Stops at the requested member, so with values 500, 500, 300 and dataIndex_p 2 the
			// loop ends with ranking 2.
			if (i == dataIndex_p)
				break;
		}

		uiGuildMembers[uiIndex_p].RefreshData(guildMemberDatas[dataIndex_p], ranking, sortingType, false);
	}
}
