/*
 * Fills one player's slot on the battle result screen from a ChampionshipPartyPlayerData record.
 * Init stores the record, takes its grade as the rank, and checks whether another slot shares that
 * grade. It then picks one display routine from the player's state: finished or died,
 * disconnected, still playing, or retired. Those routines toggle panels, place the info block and
 * preview by rank, fill in reward figures and load the character preview. RefreshUserInfoData
 * always runs last to fill in name, level, guild and photo. The other methods read the shared
 * fields battleUserData, rank and isJointWinners, so Init must run before any of them.
 */
using UnityEngine;

public class UIResultBattleUser : MonoBehaviour
{
    /// <summary>
    /// This slot's position in the grade array passed to Init. It is skipped when looking for a
    /// shared grade, and it decides how an unshared first place is shown.
    /// </summary>
    public int index = 0;

    public GameObject objUserInfo = null;
    public GameObject objUserPlayTime = null;
    public GameObject objUserPlayPoint = null;
    public GameObject objUserPlayHeart = null;
    public GameObject objUserRank = null;
    public GameObject objUserRetire = null;
    public GameObject objUserRank1st = null;
    public GameObject objUserRank2nd = null;
    public GameObject objUserRank3rd = null;
    public GameObject objUserRank4th = null;
    
    public GameObject objUserReward = null;
    public GameObject objUserRewardGuildExp = null;
    public GameObject objUserRewardGuildCoin = null;

    public UIGrid uiRewardGrid = null;

    public UILabel lblLevel = null;
    public UILabel lblUserName = null;
    public UILabel lblGuildName = null;
    public UILabel lblExp = null;
    public UILabel lblGold = null;
    public UILabel lblGuildExp = null;
    public UILabel lblGuildCoin = null;
    public UILabel lblPlayTimeSec = null;
    public UILabel lblPlayTimeMilSec = null;
    public UILabel lblPlayPoint = null;
    public UILabel lblUserStatus = null;

    public UILabel lblClear = null;

    public UILabel lblDistance = null;
    public UILabel lblDistanceText = null;

    public UISprite spUserRandom;
    public UISprite sprBgTop = null;
    public UISprite sprBgBot = null;
    public UISprite sprShield1 = null;
    public UISprite sprShield2 = null;
    public UISprite sprDistance = null;

    public UIFace uiFace = null;
    public UIPreviewBattleResult uiPreview = null;

    private const string BG_TOP_COLOR = "1A2037";
    private const string BG_BOT_COLOR = "242D4A";
    private const string USER_ID_COLOR = "7488C0";
    private const string GUILD_COLOR = "4966BF";
    private const string GUILD_SHADOW_COLOR = "27337DFF";

    private const string MY_BG_TOP_COLOR = "F0A10C";
    private const string MY_BG_BOT_COLOR = "FFFFFF";
    private const string MY_ID_COLOR = "FFFFFF";
    private const string MY_GUILD_COLOR = "F6A202";
    private const string MY_GUILD_SHADOW_COLOR = "EF9D0DFF";

    private const string TEXT_ALPHA_COLOR = "FFFFFF7F";

    /// <summary>
    /// Set only by Init. Every display method dereferences it, so none of them may run before Init.
    /// </summary>
    private ChampionshipPartyPlayerData battleUserData = null;
    /// <summary>
    /// Copied from the player's grade. Finished players use 0 to 3 for the four placings, and it
    /// indexes both the reward lookup and rankAniName.
    /// </summary>
    private int rank = 0;

    /// <summary>
    /// True when any other slot in the grade array holds the same grade as this player.
    /// </summary>
    private bool isJointWinners = false;

    /// <summary>
    /// Preview animation per rank, indexed by rank. Ranks 1 and 2 have empty entries, so
    /// CharacterLoadPreview plays the default animation for them.
    /// </summary>
    private readonly string[] rankAniName = new string[] { "front_emotion_happy", string.Empty, string.Empty, "front_emotion_confusion" };

    private BattleRewardData rewardData = null;

    /// <summary>
    /// Drops every inspector reference when the component is destroyed. objUserRank4th and
    /// uiRewardGrid are not among those cleared.
    /// </summary>
    private void OnDestroy()
    {
        this.objUserInfo = null;
        this.objUserPlayTime = null;
        this.objUserPlayPoint = null;
        this.objUserPlayHeart = null;
        this.objUserRank = null;
        this.objUserRetire = null;
        this.objUserRank1st = null;
        this.objUserRank2nd = null;
        this.objUserRank3rd = null;
        this.objUserReward = null;
        this.objUserRewardGuildExp = null;
        this.objUserRewardGuildCoin = null;
        this.lblLevel = null;
        this.lblUserName = null;
        this.lblGuildName = null;
        this.lblExp = null;
        this.lblGold = null;
        this.lblGuildExp = null;
        this.lblGuildCoin = null;
        this.lblPlayTimeSec = null;
        this.lblPlayTimeMilSec = null;
        this.lblPlayPoint = null;
        this.lblUserStatus = null;
        this.lblClear = null;
        this.lblDistance = null;
        this.lblDistanceText = null;
        this.spUserRandom = null;
        this.sprBgTop = null;
        this.sprBgBot = null;
        this.sprShield1 = null;
        this.sprShield2 = null;
        this.sprDistance = null;
        this.uiFace = null;
        this.uiPreview = null;
    }

    /// <summary>
    /// Entry point for a slot. playerGradeArray_p holds one grade per slot, with this slot's own
    /// grade at position index.
    /// </summary>
    public void Init(ChampionshipPartyPlayerData battleUserData_p, int[] playerGradeArray_p)
    {
        this.battleUserData = battleUserData_p;
        this.rank = battleUserData_p.grade;

        this.isJointWinners = false;
        // Example: with grades {0, 0, 2, 3} and index 1, slot 0 also has grade 0, so
        // isJointWinners becomes true. With {0, 1, 2, 3}, no other slot matches and it stays
        // false.
        for(int i = 0; i < playerGradeArray_p.Length; i++)
        {
            if(i != this.index)
            {
                if(playerGradeArray_p[i] == battleUserData_p.grade)
                {
                    this.isJointWinners = true;
                    break;
                }
            }
        }

        // Any state not listed falls to default, which changes no visibility. The labels are still
        // filled below.
        switch(this.battleUserData.state)
        {
        case PLAYER_STATE.FINISH:case PLAYER_STATE.DIE:
            {
                this.UserFinish();
                break;
            }
        case PLAYER_STATE.DISCONNECTED:
            {
                this.UserDisconnected();
                break;
            }
        case PLAYER_STATE.PLAY:
            {
                this.UserPlaying();
                break;
            }
        case PLAYER_STATE.RETIRE:
            {
                this.UserRetire();
                break;
            }
		default:
			{
				break;
			}
        }

        // Runs after the state routine, whatever the state, so name, level, guild and photo are
        // always filled in.
        this.RefreshUserInfoData();
    }

    /// <summary>
    /// Shows a player who finished or died. The stat panel depends on the game mode, then reward,
    /// info position and preview follow, and the rank badge is chosen last.
    /// </summary>
    public void UserFinish()
    {
        this.objUserRetire.SetActive(false);
        this.objUserRank1st.SetActive(false);
        this.objUserRank2nd.SetActive(false);
        this.objUserRank3rd.SetActive(false);
        this.objUserRank4th.SetActive(false);
        this.spUserRandom.gameObject.SetActive(false);
        this.lblUserStatus.text = string.Empty;

        this.objUserRank.SetActive(true);

        // Hunting mode shows points. Survivor mode shows shields or distance. Any other mode shows
        // the play time.
        if(GamePlay.instance.IsHuntingMode() == true)
        {
            this.objUserPlayHeart.SetActive(false);
            this.objUserPlayTime.SetActive(false);
            this.objUserPlayPoint.SetActive(true);
            this.lblPlayPoint.text = battleUserData.point.ToString();
        }
        else if(GamePlay.instance.IsSurvivorMode() == true)
        {
            this.objUserPlayHeart.SetActive(true);
            this.objUserPlayTime.SetActive(false);
            this.objUserPlayPoint.SetActive(false);

            // In survivor mode, only FINISH shows the clear label and shields. A DIE state shows
            // the distance reached in metres instead.
            if(this.battleUserData.state == PLAYER_STATE.FINISH)
            {
                this.lblDistance.gameObject.SetActive(false);
                this.lblDistanceText.gameObject.SetActive(false);
                this.sprDistance.gameObject.SetActive(false);
                this.lblClear.gameObject.SetActive(true);
                this.sprShield1.gameObject.SetActive(true);
                this.sprShield2.gameObject.SetActive(true);
                
                // Points 3 and 2 keep the clear label at x 8.4 beside the shields; at 2 the first
                // shield takes TEXT_ALPHA_COLOR. Any other point value moves the label to x 52 and
                // gives both shields the colour "00000000".
                if(this.battleUserData.point == 3)
                {
                    this.lblClear.transform.localPosition = new Vector3(8.4f, 1.0f, 0.0f);    
                    this.sprShield1.color = Color.white;
                    this.sprShield2.color = Color.white;
                }
                else if(this.battleUserData.point == 2)
                {
                    this.lblClear.transform.localPosition = new Vector3(8.4f, 1.0f, 0.0f);
                    this.sprShield1.color = Util.HexToColor(TEXT_ALPHA_COLOR);
                    this.sprShield2.color = Color.white;                    
                }
                else
                {
                    this.lblClear.transform.localPosition = new Vector3(52.0f, 1.0f, 0.0f);
                    this.sprShield1.color = Util.HexToColor("00000000");
                    this.sprShield2.color = Util.HexToColor("00000000");                    
                }
            }
            else
            {
                this.lblDistance.gameObject.SetActive(true);
                this.lblDistanceText.gameObject.SetActive(true);
                this.sprDistance.gameObject.SetActive(true);
                this.lblClear.gameObject.SetActive(false);
                this.sprShield1.gameObject.SetActive(false);
                this.sprShield2.gameObject.SetActive(false);

                this.lblDistance.text = this.battleUserData.distanceMeter.ToString();
                this.lblDistanceText.text = "m";
            }
        }
        else
        {
            this.ShowPlayTime();
        }

        // Reward, info position and preview all use the stored rank, so it must be a valid reward
        // index and 0 to 3 for rankAniName.
        this.ShowReward(this.rank);
        this.ShowUserInfo(this.rank);
        this.CharacterLoadPreview();

        // All badges are reset here, so exactly one, chosen by the switch below, ends up visible.
        // A rank outside 0 to 3 leaves none.
        this.objUserRank.SetActive(false);
        this.objUserRank1st.SetActive(false);
        this.objUserRank2nd.SetActive(false);
        this.objUserRank3rd.SetActive(false);
        this.objUserRank4th.SetActive(false);

        switch(this.rank)
        {
        case 0:
            {
                // Slot 0 with an unshared first place gets the general rank object. A tied first
                // place, or first place in any other slot, gets the 1st badge.
                if(this.index == 0 && this.isJointWinners == false)
                {
                    this.objUserRank.SetActive(true);
                }
                else
                {
                    this.objUserRank1st.SetActive(true);
                }
                break;
            }
        case 1:
            {
                this.objUserRank2nd.SetActive(true);
                break;
            }
        case 2:
            {
                this.objUserRank3rd.SetActive(true);
                break;
            }
        case 3:
            {
                this.objUserRank4th.SetActive(true);
                break;
            }
        default:
            {
                break;
            }
        }
    }

    /// <summary>
    /// Splits the rounded play time into whole seconds and a two-digit fraction for the two labels.
    /// </summary>
    private void ShowPlayTime()
    {
        this.objUserPlayHeart.SetActive(false);
        this.objUserPlayTime.SetActive(true);
        this.objUserPlayPoint.SetActive(false);
        
		if(GamePlay.instance != null && GamePlay.instance.IsSurvivorMode() == true)
		{
			this.lblPlayTimeSec.text = string.Format("{0}", this.battleUserData.distanceMeter);
			this.lblPlayTimeMilSec.text = "M";
		}
		else
		{
			// Example: 12.346 rounds to 12.35. The seconds label gets "12" and the fraction 0.35
			// is formatted "#.00" as ".35". A whole number of seconds gives ".00".
			double playTime = System.Math.Round(this.battleUserData.playTime, 2, System.MidpointRounding.AwayFromZero);
			this.lblPlayTimeSec.text = string.Format("{0}", System.Math.Floor(playTime));
			this.lblPlayTimeMilSec.text = string.Format("{0:#.00}", playTime - System.Math.Floor(playTime));
		}
    }

    /// <summary>
    /// Fills the exp, gold and guild figures from the reward entry looked up by rank_p and keeps
    /// that entry in rewardData.
    /// </summary>
    private void ShowReward(int rank_p)
    {
        this.objUserReward.SetActive(true);

        this.rewardData = GameData.battleRewardDatas[rank_p];

        this.lblExp.text = this.rewardData.exp;
        this.lblGold.text = this.rewardData.gold;
        this.lblGuildExp.text = this.rewardData.guildExp;
        this.lblGuildCoin.text = this.rewardData.guildCoin;

        // Guild rewards appear only when the player has a guild name. An empty or null name hides
        // both guild rows.
        if(string.IsNullOrEmpty(this.battleUserData.guildName) == true)
        {
            this.objUserRewardGuildExp.SetActive(false);
            this.objUserRewardGuildCoin.SetActive(false);
        }
        else
        {
            this.objUserRewardGuildExp.SetActive(true);
            this.objUserRewardGuildCoin.SetActive(true);
        }

        // Lays the grid out again after rows were shown or hidden, so the visible entries close
        // up.
        this.uiRewardGrid.Reposition();
    }

    /// <summary>
    /// Places the info block and preview higher for better ranks, stepping 45 units per rank.
    /// </summary>
    private void ShowUserInfo(int rank_p)
    {
        this.objUserInfo.SetActive(true);
        // A tied first place uses 345 and 145, the same heights as rank 1, instead of the higher
        // 390 and 190.
        if(rank_p == 0 && this.isJointWinners == true)
        {
            this.objUserInfo.transform.localPosition = Vector3.up * 345.0f;
            this.uiPreview.gameObject.transform.localPosition = Vector3.up * 145.0f;
        }
        else
        {
            // Example: rank 0 gives 390 and 190, rank 2 gives 300 and 100, and rank 3 gives 255
            // and 55.
            this.objUserInfo.transform.localPosition = Vector3.up * (390 - (rank_p * 45));
            this.uiPreview.gameObject.transform.localPosition = Vector3.up * (190 - (rank_p * 45));
        }
    }

    /// <summary>
    /// Shows a player still in the race: info, reward and stat panels are hidden, and the rank area
    /// shows the random sprite with status "???".
    /// </summary>
    public void UserPlaying()
    {
        this.objUserInfo.SetActive(false);
        this.objUserReward.SetActive(false);
        this.objUserPlayTime.SetActive(false);
        this.objUserPlayPoint.SetActive(false);
        this.objUserPlayHeart.SetActive(false);
        this.objUserRetire.SetActive(false);
        this.objUserRank1st.SetActive(false);
        this.objUserRank2nd.SetActive(false);
        this.objUserRank3rd.SetActive(false);
        this.objUserRank4th.SetActive(false);

        this.objUserRank.SetActive(true);

        this.spUserRandom.gameObject.SetActive(true);

        this.lblUserStatus.text = "???";
    }

    /// <summary>
    /// Shows a retired player with the retire marker and the reward for rank index 3. The preview
    /// still animates by the stored rank.
    /// </summary>
    public void UserRetire()
    {
        this.spUserRandom.gameObject.SetActive(false);
        this.objUserPlayTime.SetActive(false);
        this.objUserPlayPoint.SetActive(false);
        this.objUserPlayHeart.SetActive(false);
        this.objUserRank.SetActive(false);
        this.objUserRank1st.SetActive(false);
        this.objUserRank2nd.SetActive(false);
        this.objUserRank3rd.SetActive(false);
        this.objUserRank4th.SetActive(false);

        this.objUserInfo.SetActive(true);
        this.objUserInfo.transform.localPosition = Vector3.up * 227.6f;
        this.objUserRetire.SetActive(true);
        this.lblUserStatus.text = "RETIRE";
        this.uiPreview.gameObject.transform.localPosition = Vector3.up * 55.0f;

        // ShowUserInfo(3) runs after the positions set above and moves the info block to 255 and
        // the preview to 55.
        this.ShowUserInfo(3);
        this.ShowReward(3);
        this.CharacterLoadPreview();
    }

    /// <summary>
    /// Same layout as retire, but with the reward panel hidden and no call to ShowReward.
    /// </summary>
    public void UserDisconnected()
    {      
        this.spUserRandom.gameObject.SetActive(false);
        this.objUserPlayTime.SetActive(false);
        this.objUserPlayPoint.SetActive(false);
        this.objUserPlayHeart.SetActive(false);
        this.objUserReward.SetActive(false);
        this.objUserRank.SetActive(false);
        this.objUserRank1st.SetActive(false);
        this.objUserRank2nd.SetActive(false);
        this.objUserRank3rd.SetActive(false);
        this.objUserRank4th.SetActive(false);

        this.objUserInfo.SetActive(true);
        this.objUserInfo.transform.localPosition = Vector3.up * 227.6f;
        this.objUserRetire.SetActive(true);
        this.lblUserStatus.text = "DISCONNECTED";
        this.uiPreview.gameObject.transform.localPosition = Vector3.up * 55.0f;

        this.ShowUserInfo(3);
        this.CharacterLoadPreview();
    }

    /// <summary>
    /// Fills the text and photo that every state shows. The level is printed after the prefix
    /// "Rank.".
    /// </summary>
    private void RefreshUserInfoData()
    {
        this.lblLevel.text = string.Format("Rank.{0}", this.battleUserData.level);
        this.lblUserName.text = this.battleUserData.nickName;
        
        if(string.IsNullOrEmpty(this.battleUserData.guildName) == true)
        {
            // With no guild name, the localised TEXT_GUILD_NOT_EXIST text is shown instead.
            this.lblGuildName.text = TextDataManager.instance.GetText("TEXT_GUILD_NOT_EXIST");
        }
        else
        {
            this.lblGuildName.text = this.battleUserData.guildName;
        }

        // Passes the player's photo URL to uiFace, with false as the second argument.
        this.uiFace.SetData(this.battleUserData.photoUrl, false);
    }

    /// <summary>
    /// Loads the character stored under this player's id in GameData.championshipPartyPlayerDatas
    /// and plays the animation for the rank. If the id is missing, no preview is loaded, but the
    /// colours are still refreshed.
    /// </summary>
    private void CharacterLoadPreview()
    {
        if(GameData.championshipPartyPlayerDatas.ContainsKey(this.battleUserData.playerId))
        {
            this.uiPreview.LoadPreview(GameData.championshipPartyPlayerDatas[this.battleUserData.playerId].character);
            // Sets the preview's sorting order to 15, with true as the second argument.
            this.uiPreview.SetSortingOrder(15, true);
            if(string.IsNullOrEmpty(this.rankAniName[this.rank]) == false)
            {
                this.uiPreview.StartAnimation(this.rankAniName[this.rank]);
            }
            else
            {
                this.uiPreview.StartDefaultAnimation();
            }
        }

        this.RefreshWidgetsColor();
    }
    
    /// <summary>
    /// Gives the host the MY_ palette for the backgrounds, level, name and guild label. Every other
    /// player gets the default palette.
    /// </summary>
    private void RefreshWidgetsColor()
    {
        if(this.battleUserData.isHost == true)
        {
            this.sprBgTop.color = Util.HexToColor(MY_BG_TOP_COLOR);
            this.sprBgBot.color = Util.HexToColor("FFFFFF");
            this.lblUserName.color = Util.HexToColor("FFFFFF");
            this.lblLevel.color = Util.HexToColor("FFFFFF");
            this.lblGuildName.color = Util.HexToColor(MY_GUILD_COLOR);
        }
        else
        {
            this.sprBgTop.color = Util.HexToColor(BG_TOP_COLOR);
            this.sprBgBot.color = Util.HexToColor(BG_BOT_COLOR);
            this.lblUserName.color = Util.HexToColor(USER_ID_COLOR);
            this.lblLevel.color = Util.HexToColor(USER_ID_COLOR);
            this.lblGuildName.color = Util.HexToColor(GUILD_COLOR);
        }
    }
}
