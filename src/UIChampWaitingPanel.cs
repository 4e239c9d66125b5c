/*
 * Runs the waiting room of a championship party: it shows up to four player slots, lets the host
 * start the match and guests toggle ready, and handles friend and guild invites, quick chat lines
 * and emotes. Open must be called first. Its call to RefreshUserDatas fills
 * championshipWatingUserDatas, which RefreshPartyBonus, RefreshRoomState, the chat and emote
 * routing and the start check all read by slot index. Server traffic goes through SocketManager
 * for room actions and WebServer for invites. A coroutine leaves the room automatically after
 * about an hour of waiting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WR3.Protocol;

public class UIChampWaitingPanel : UIPanelBase
{

    /// <summary>
    /// Re-initialised on every Open and again after a team change, from GameData.curPlaySetting.
    /// </summary>
    public UIChampionshipSetting uiChampionshipSetting;
    public UITeamSetting uiTeamSetting;

    /// <summary>
    /// Toggle buttons open one bottom panel each. Opening one closes the others through
    /// InitBottomPanels.
    /// </summary>
    public UICustomToggle          btnLock;
    public UICustomToggle          btnInviteFriend;
    public UICustomToggle          btnInviteGuild;
    public UICustomButton          btnSendInviteFriend;
    public UICustomButton          btnSendInviteFriendAll;
    public UICustomButton          btnSendInviteGuildMember;
    public UICustomButton          btnHappy;
    public UICustomButton          btnConfusion;
    public UICustomButton          btnCurious;
    public UICustomButton          btnSpecial;
    public UICustomToggle          btnSpeech;
    public GameObject              inviteFriendPanel;
    public GameObject              inviteGuildPanel;
    public GameObject              speechPanel;
    /// <summary>
    /// Shown to guests in place of btnLock, since only the host may lock slots (see
    /// RefreshRoomState).
    /// </summary>
    public GameObject              disableLockObject;

    public UILabel                 lblRoomNumber;
    public UILabel                 lblRoomName;
    public UILabel                 lblRoomBouns;
    public UILabel                 lblGuildInvite;
    public UILabel                 lblGuildCount;
    /// <summary>
    /// Filled from GameData.championshipPartyBonusByRankGauge in RefreshPartyBonus.
    /// </summary>
    public UISlider                sldRoomBouns;
    
    /// <summary>
    /// Full-screen button shown while a bottom panel is open. Clicking it closes every panel.
    /// </summary>
    public UICustomButton          btnBlurCover;
    public UICustomButton          btnPlay;
    /// <summary>
    /// Checks and spends the shoe cost before the host can start. Its effect callback drives
    /// StartGame.
    /// </summary>
    public UIStartShoe             uiStartShoe;
    public UICustomButton          btnReady;
    /// <summary>
    /// Slot widgets. Index i matches championshipWatingUserDatas[i], and slot 0 holds the party
    /// leader.
    /// </summary>
    public UIChampionshipWatingUser[] championshipWatingUsers;

    /// <summary>
    /// Rebuilt as a fresh four-element array on every RefreshUserDatas. Empty slots hold default
    /// data, whose isExit flag the counting code relies on.
    /// </summary>
    private ChampionshipWatingUserData[] championshipWatingUserDatas;
    /// <summary>
    /// Set after a successful guild invite and cleared on Open, so guild members can be invited
    /// once per opening of the panel.
    /// </summary>
    private bool                   isGuildInvite;
    /// <summary>
    /// Flipped locally on each Ready click and reset to false when RefreshRoomState finds the user
    /// is not host.
    /// </summary>
    private bool                   isReady;

    /// <summary>
    /// Pool of chat-line rows. It only grows; surplus rows are hidden rather than destroyed.
    /// </summary>
    private List<UIContentChampionshipSpeech> champSpeechList = new List<UIContentChampionshipSpeech>();
    /// <summary>
    /// Quick chat texts. They are loaded once from text data when empty and kept across later
    /// opens.
    /// </summary>
    private List<string>                      speechList = new List<string>();                
    public UIInput                            inputSpeech;
    public UIScrollView                       uiSpeechScrollView;
    public UICustomGrid                       uiSpeechCustomGrid;
    public UIContentChampionshipSpeech        champSpeechSrc;
    
    /// <summary>
    /// Pool of invite rows, reused the same way as champSpeechList.
    /// </summary>
    private List<UIContentChampionshipInviteFriend> champInviteFriendList = new List<UIContentChampionshipInviteFriend>();
    /// <summary>
    /// Friend data behind the invite rows, rebuilt from GameData on each refresh.
    /// </summary>
    private List<GameUserData> friendList = new List<GameUserData>();
    public UIScrollView                       uiInviteScrollView;
    public UICustomGrid                       uiInviteCustomGrid;
    public UIContentChampionshipInviteFriend  champInviteFriendSrc;

    public GameObject objCover;

    public UISprite sprGuildIcon;

    public GameObject objInviteBadge;
    public UILabel lblInviteFriendCount;
    public UIChampionshipStageWarp uiStageWarp;

    /// <summary>
    /// Distinct item kinds across all present players, keyed by the text before the first
    /// underscore of each item id.
    /// </summary>
    private Dictionary<string, int> objects;
    /// <summary>
    /// Number of present players per guild name.
    /// </summary>
    private Dictionary<string, int> gulids;

    /// <summary>
    /// True when slot 0 (the leader) is the local user. It decides whether leaving asks for
    /// confirmation.
    /// </summary>
    private bool isHost = false;

    /// <summary>
    /// One cached one-second wait, reused by UpdateTime on each tick.
    /// </summary>
    private WaitForSeconds waitForSeconds = new WaitForSeconds(1);
    /// <summary>
    /// Seconds waited since UpdateTime last started. It is reset on each Open.
    /// </summary>
    private float closeTime;

    /// <summary>
    /// Drops scene references and empties the row pools so the destroyed panel holds no widgets. It
    /// also stops the idle timer.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        uiChampionshipSetting = null;
        uiTeamSetting = null;
        btnLock = null;
        btnInviteFriend = null;
        btnInviteGuild = null;
        btnSendInviteFriend = null;
        btnSendInviteFriendAll = null;
        btnSendInviteGuildMember = null;
        btnHappy = null;
        btnConfusion = null;
        btnCurious = null;
        btnSpecial = null;
        btnSpeech = null;
        inviteFriendPanel = null;
        inviteGuildPanel = null;
        speechPanel = null;
        disableLockObject = null;
        lblRoomNumber = null;
        lblRoomName = null;
        lblRoomBouns = null;
        lblGuildInvite = null;
        sldRoomBouns = null;
        btnBlurCover = null;
        btnPlay = null;
        btnReady = null;
        uiStartShoe = null;
        if (championshipWatingUsers != null)
        {
            for (int i = 0; i < championshipWatingUsers.Length; i++) 
            {
                championshipWatingUsers[i] = null;
            }
        }
        inputSpeech = null;
        uiSpeechScrollView = null;
        uiSpeechCustomGrid = null;
        champSpeechSrc = null;
        if (champSpeechList != null)
        {
            for (int i = 0; i < champSpeechList.Count; i++) 
            {
                champSpeechList[i] = null;
            }
            champSpeechList.Clear();
        }
        uiInviteScrollView = null;
        uiInviteCustomGrid = null;
        champInviteFriendSrc = null;
        if (champInviteFriendList != null)
        {
            for (int i = 0; i < champInviteFriendList.Count; i++) 
            {
                champInviteFriendList[i] = null;
            }
            champInviteFriendList.Clear();
        }
        objCover = null;
        objInviteBadge = null;
        lblInviteFriendCount = null;
        uiStageWarp = null;
        // The string form of StopCoroutine only stops coroutines started by name, which is how
        // Open starts UpdateTime.
        StopCoroutine("UpdateTime");
    }

	/// <summary>
	/// Binds every button to its handler. btnBack's existing click listener is cleared first so
	/// only OnClickBack runs.
	/// </summary>
	protected override void Start ()
    {
        base.Start();
        UIEventListener.Get(btnBack.gameObject).onClick = null;
        btnBack.SetDelegateOnClick(OnClickBack);
        btnLock.SetDelegateOnClick(OnClickLock);
        btnInviteFriend.SetDelegateOnClick(OnClickInviteFriend);
        btnInviteGuild.SetDelegateOnClick(OnClickInviteGuild);
        btnSendInviteFriend.SetDelegateOnClick(OnClickSendInviteFriends);
        btnSendInviteFriendAll.SetDelegateOnClick(OnClickSendInviteFriendAll);
        btnSendInviteGuildMember.SetDelegateOnClick(OnClickSendInviteGuildMember);
        btnHappy.SetDelegateOnClick(OnClickHappy);
        btnConfusion.SetDelegateOnClick(OnClickConfusion);
        btnCurious.SetDelegateOnClick(OnClickCurious);
        btnSpecial.SetDelegateOnClick(OnClickSpecial);
        btnSpeech.SetDelegateOnClick(OnClickSpeech);
        btnBlurCover.SetDelegateOnClick(OnClickBlurCover);
        btnPlay.SetDelegateOnClick(OnClickPlay);
        // Play and Ready share the same start sound.
        btnPlay.SetPlaySound("SFX_UI_START");
        btnReady.SetDelegateOnClick(OnClickReady);
        btnReady.SetPlaySound("SFX_UI_START");
    }

    /// <summary>
    /// Stores the chosen team, redraws the settings, sends the change to the server and rebuilds
    /// the slot data.
    /// </summary>
    private void OnClickTeam(int team_p)
    {
        GameData.curTeamIndex = team_p;
        uiChampionshipSetting.Init(GameData.curPlaySetting);
        if (SocketManager.instance != null)
        {
            SocketManager.instance.RequestChangePlayerSetting();
        }
        // The refresh goes through Lobby's panel reference, and only when that reference is set.
        if (Lobby.instance.uiChampWaitingPanel != null)
        {
            Lobby.instance.uiChampWaitingPanel.RefreshUserDatas();
        }
    }

    
    private void OnClickBack(GameObject go)
    {
        GoBack();
    }
    /// <summary>
    /// The host must confirm before leaving, through a popup whose OK runs OnLeaveRoom. Guests
    /// leave at once.
    /// </summary>
    public void GoBack()
    {
        if(isHost)
        {
            UISystemPopup.instance.Open(TextDataManager.instance.GetText("POPUP_CHAMPWAITING_ROOM_CLOSE_DESC"), OnClickCancel, OnClickOk);
        }
        else
        {
            OnLeaveRoom();
        }
    }
    
    private void OnClickOk()
    {
        OnLeaveRoom();
    }
    
    /// <summary>
    /// Cancel only closes the popup, so the host stays in the room.
    /// </summary>
    private void OnClickCancel()
    {
        
    }

    /// <summary>
    /// Sends the leave request, then navigates back in the lobby without waiting for a reply.
    /// </summary>
    private void OnLeaveRoom()
    {
        SocketManager.instance.RequestLeaveRoom();
        Lobby.instance.GoBack();
    }
    
    /// <summary>
    /// The toggle visual flips before the server request is sent, so the button does not wait for
    /// confirmation.
    /// </summary>
    private void OnClickLock(GameObject go)
    {
        btnLock.SetToggleButton();
        SocketManager.instance.RequestToggleLockSlot();
    }

    private void OnClickInviteFriend(GameObject go)
    {
        OpenInviteFriendPanel();
    }

    private void OnClickInviteGuild(GameObject go)
    {
        OpenInviteGuildPanel();
    }
    
    /// <summary>
    /// Invites only the friend rows currently ticked. Nothing is sent if the room is locked or
    /// full, and an empty selection shows a notice instead.
    /// </summary>
    private void OnClickSendInviteFriends(GameObject go)
    {
        if (CheckRoomCount())
        {
            List<string> requestList = new List<string>();
            for (int i = 0; i < champInviteFriendList.Count; i++) 
            {
                if (champInviteFriendList[i].IsSelect())
                {
                    requestList.Add(champInviteFriendList[i].GetUserId());
                }
            }
            if (requestList.Count > 0)
            {
                WebServer.instance.SendChampInviteFriend(GameData.championshipPartyRoomData.roomNumber, requestList, OnCompleteChampInviteFriends);
            }
            else
            {
                UIGlobalNotice.instance.Open(TextDataManager.instance.GetText("SYSTEM_NOTICE_CHAMPIONSHIP_NOT_INVITE_FRIEND"), null);
            }
        }
    }

    /// <summary>
    /// Invites every friend who is online and not yet marked invited. If no one qualifies, it shows
    /// a notice instead.
    /// </summary>
    private void OnClickSendInviteFriendAll(GameObject go)
    {
        if (CheckRoomCount())
        {
            List<string> requestList = new List<string>();
            for (int i = 0; i < champInviteFriendList.Count; i++) 
            {
                if (champInviteFriendList[i].IsOnLine() && !champInviteFriendList[i].IsInvited())
                {
                    requestList.Add(champInviteFriendList[i].GetUserId());
                }
            }
            if (requestList.Count > 0)
            {
                WebServer.instance.SendChampInviteFriend(GameData.championshipPartyRoomData.roomNumber, requestList, OnCompleteChampInviteFriendAll);
            }
            else
            {
                UIGlobalNotice.instance.Open(TextDataManager.instance.GetText("SYSTEM_NOTICE_CHAMPIONSHIP_NOT_ALL_INVITE_FRIEND"), null);
            }
        }
    }

    /// <summary>
    /// Marks the rows still ticked when the reply arrives. It reads the selection again rather than
    /// the list that was sent.
    /// </summary>
    private void OnCompleteChampInviteFriends()
    {
        for (int i = 0; i < champInviteFriendList.Count; i++) 
        {
            if (champInviteFriendList[i].IsSelect())
            {
                champInviteFriendList[i].SetInvited();
            }
        }
        UIGlobalNotice.instance.Open(TextDataManager.instance.GetText("SYSTEM_NOTICE_CHAMPIONSHIP_INVITE_COMPLETE"), null);
    }
    /// <summary>
    /// Marks every online row as invited, including any that were already invited.
    /// </summary>
    private void OnCompleteChampInviteFriendAll()
    {
        for (int i = 0; i < champInviteFriendList.Count; i++) 
        {
            if (champInviteFriendList[i].IsOnLine())
            {
                champInviteFriendList[i].SetInvited();
            }
        }
        UIGlobalNotice.instance.Open(TextDataManager.instance.GetText("SYSTEM_NOTICE_CHAMPIONSHIP_INVITE_COMPLETE"), null);
    }
    /// <summary>
    /// A second guild invite in the same opening is ignored, because isGuildInvite stays true until
    /// the next Open.
    /// </summary>
    private void OnClickSendInviteGuildMember(GameObject go)
    {
        if (!isGuildInvite)
        {
            if (CheckRoomCount())
            {
                WebServer.instance.SendChampInviteGuildMember(GameData.championshipPartyRoomData.roomNumber, OnCompleteChampInviteGuildMember);
            }
        }
    }

    /// <summary>
    /// Also swaps the guild label to its completed text. Open restores the label.
    /// </summary>
    private void OnCompleteChampInviteGuildMember()
    {
        isGuildInvite = true;
        lblGuildInvite.text = TextDataManager.instance.GetText("POPUP_CHAMPROOMINFO_INVITE_COMPLETE");
        UIGlobalNotice.instance.Open(TextDataManager.instance.GetText("SYSTEM_NOTICE_CHAMPIONSHIP_INVITE_GUILD_COMPLETE"), null);
    }

    /// <summary>
    /// The four emote buttons only differ by animation name. Each plays it on the local user's own
    /// slot and broadcasts it.
    /// </summary>
    private void OnClickHappy(GameObject go)
    {
        UIPreviewCharacterStartAni(WebServer.instance.userID, "front_emotion_happy");
    }

    private void OnClickConfusion(GameObject go)
    {
        UIPreviewCharacterStartAni(WebServer.instance.userID, "front_emotion_confusion");
    }

    private void OnClickCurious(GameObject go)
    {
        UIPreviewCharacterStartAni(WebServer.instance.userID, "front_emotion_curious");
    }

    private void OnClickSpecial(GameObject go)
    {
        UIPreviewCharacterStartAni(WebServer.instance.userID, "front_emotion_special");
    }
    
    private void OnClickSpeech(GameObject go)
    {
        OpenSpeechPanel();
    }
    
    private void OnClickBlurCover(GameObject go)
    {
        InitBottomPanels();
    }
    /// <summary>
    /// Starting needs enough shoes and at least two present players. With one player a popup
    /// explains why, and nothing else happens.
    /// </summary>
    private void OnClickPlay(GameObject go)
    {
        if (uiStartShoe.IsEnoughShoe())
        {
            if (GetWaitingUserCount() == 1)
            {
                UISystemPopup.instance.Open(TextDataManager.instance.GetText("POPUP_CHAMPWAITING_ALONE_START"), null);
            }
            else
            {                  
                // The cover blocks input while the shoe effect plays. StartGame hides it again
                // when the effect calls back.
                objCover.gameObject.SetActive(true);
                uiStartShoe.StartShoeEffect(StartGame);
            }
        }
    }

    private void StartGame()
    {
        objCover.gameObject.SetActive(false);
        // OnCancelMatch is passed along so the shoe display is refreshed if matchmaking is
        // cancelled.
        SocketManager.instance.RequestStartMatch(OnCancelMatch);
    }

    private void OnCancelMatch()
    {
        if (uiStartShoe != null)
        {
            uiStartShoe.RefreshData("CHAMPIONSHIP");
        }
    }
    
    /// <summary>
    /// The local flag changes before the server confirms the toggle.
    /// </summary>
    private void OnClickReady(GameObject go)
    {
        isReady = !isReady;
        SocketManager.instance.RequestToggleGameReady();
    }

    /// <summary>
    /// Resets the panel for a fresh room view. RefreshUserDatas must run before RefreshPartyBonus
    /// and RefreshRoomState, because both read championshipWatingUserDatas, which it rebuilds.
    /// </summary>
    public void Open()
    {
        base.Open();
        objCover.gameObject.SetActive(false);
        InitBottomPanels();
        for (int i = 0; i < championshipWatingUsers.Length; i++) 
        {
            // Clears any leftover speech bubble from the last time the panel was shown.
            championshipWatingUsers[i].InitSpeech(); 
        }
        
        uiChampionshipSetting.Init(GameData.curPlaySetting);
        uiTeamSetting.Init(GameData.curTeamIndex, OnClickTeam);
        uiStageWarp.Init();

        // Keeps invite rows ordered by name when the grid repositions.
        uiInviteCustomGrid.sortByName = true;

        RefreshUserDatas();
        RefreshPartyBonus();
        RefreshSpeechList();
        RefreshInviteFriendList();
        RefreshRoomState();
        isGuildInvite = false;
        lblGuildInvite.text = TextDataManager.instance.GetText("POPUP_CHAMPROOMINFO_INVITE");

        // Stopping first means reopening restarts the hour-long countdown instead of running two
        // timers.
        StopCoroutine("UpdateTime");
        StartCoroutine("UpdateTime");

        // A pending global game-invite popup is dismissed once the user is in a waiting room.
        if (UIGlobalInviteGame.instance != null)
        {
            UIGlobalInviteGame.instance.StartDisappear();
        }
    }

    public override void RefreshPanel()
    {
        base.RefreshPanel();
        uiStartShoe.RefreshData("CHAMPIONSHIP");
    }
   
    /// <summary>
    /// Hides all three bottom panels, unticks their toggles and removes the blur cover. Every
    /// Open…Panel method calls it first so only one panel is ever open.
    /// </summary>
    private void InitBottomPanels()
    {
        inviteFriendPanel.gameObject.SetActive(false);
        inviteGuildPanel.gameObject.SetActive(false);
        speechPanel.gameObject.SetActive(false);
        
        btnInviteFriend.SetToggle(false);
        btnInviteGuild.SetToggle(false);
        btnSpeech.SetToggle(false);
        
        SetBlur(false);
    }
    
    private void OpenInviteFriendPanel()
    {
        InitBottomPanels();
        inviteFriendPanel.gameObject.SetActive(true);
        btnInviteFriend.SetToggle(true);
        
        SetBlur(true);
    }
    /// <summary>
    /// Without guild data the panel stays closed and a notice is shown, after the other panels have
    /// already been closed.
    /// </summary>
    private void OpenInviteGuildPanel()
    {
        InitBottomPanels();
        if (GameData.guildData != null)
        {
            inviteGuildPanel.gameObject.SetActive(true);
            btnInviteGuild.SetToggle(true);
            
            SetBlur(true);
        }
        else
        {
            UIGlobalNotice.instance.Open(TextDataManager.instance.GetText("SYSTEM_NOTICE_CHAMPIONSHIP_NO_GUILD"), null);
        }
    }
    private void OpenSpeechPanel()
    {
        InitBottomPanels();
        speechPanel.gameObject.SetActive(true);
        btnSpeech.SetToggle(true);
        
        SetBlur(true);
    }
    
    private void SetBlur(bool isBlur_p)
    {
        btnBlurCover.gameObject.SetActive(isBlur_p);
    }

    public void RefreshLockSlot()
    {
        for (int i = 0; i < championshipWatingUsers.Length; i++) 
        {
            championshipWatingUsers[i].RefreshLockSlot();
        }
    }

    /// <summary>
    /// Orders the room's players with leaders at the front and others after, in dictionary order.
    /// It then fills each slot, or clears it when no player remains. For example, with three
    /// players the fourth slot gets default data and RefreshNotPlayer.
    /// </summary>
    public void RefreshUserDatas()
    {
        List<ChampionshipPartyReadyPlayerData> cpplist = new List<ChampionshipPartyReadyPlayerData>();
        foreach (ChampionshipPartyReadyPlayerData cppdata in GameData.championshipPartyRoomData.playerList.Values)
        {
            if (cppdata.isLeader)
            {
                cpplist.Insert(0, cppdata);
            }
            else
            {
                cpplist.Add(cppdata);
            }
            
        }
        
        // Always four entries. The loop below fills as many as there are slot widgets.
        championshipWatingUserDatas = new ChampionshipWatingUserData[4];
        
        for (int i = 0; i < championshipWatingUsers.Length; i++) 
        {
            if(cpplist.Count > i)
            {
                championshipWatingUserDatas[i] = new ChampionshipWatingUserData(cpplist[i]);
                championshipWatingUsers[i].SetData(championshipWatingUserDatas[i]);
                // A player already in the room is marked invited in the friend list, so Invite All
                // skips them.
                RefreshInvitedFriend(cpplist[i].playerId);
            }
            else
            {
                championshipWatingUserDatas[i] = new ChampionshipWatingUserData();
                championshipWatingUsers[i].RefreshNotPlayer();
            }
        }
        
        // Unity cannot start a coroutine on an inactive object, so the slow preview rebuild only
        // runs while the panel is shown.
        if (Lobby.instance.uiChampWaitingPanel.gameObject.activeSelf)
        {
            StopCoroutine("RefreshPreviewProcess");
            StartCoroutine("RefreshPreviewProcess");
        }
    }

    /// <summary>
    /// Spreads the model rebuilds over frames: character, ride, pet and capsule are each refreshed
    /// one frame apart. Four slots take sixteen frames.
    /// </summary>
    private IEnumerator RefreshPreviewProcess()
    {
        for (int i = 0; i < championshipWatingUsers.Length; i++) 
        {
            championshipWatingUsers[i].RefreshCharacter();
            yield return null;
            championshipWatingUsers[i].RefreshRide();
            yield return null;
            championshipWatingUsers[i].RefreshPet();
            yield return null;
            championshipWatingUsers[i].RefreshCapsule();
            yield return null;
        }
    }

    /// <summary>
    /// Works out the three inputs of the party bonus rank from players who have not left: the
    /// number of distinct item kinds, the sum of account levels, and a guild bonus. GameData then
    /// maps these to the bonus, name and gauge shown.
    /// </summary>
    public void RefreshPartyBonus()
    {
        objects = new Dictionary<string, int>();
        gulids = new Dictionary<string, int>();
        int pts = 0;
        int gb = 0;
        for (int i = 0; i < championshipWatingUserDatas.Length; i++) 
        {
            if (!championshipWatingUserDatas[i].isExit)
            {
                if (!string.IsNullOrEmpty(championshipWatingUserDatas[i].character))
                {
                    // Only the part before the first underscore counts. For example, characters
                    // "cat_01" and "cat_02" give one key, "cat", so matching kinds across players
                    // add nothing.
                    string key = championshipWatingUserDatas[i].character.Split('_')[0];
                    if (!objects.ContainsKey(key))
                    {
                        objects.Add(key, 1);
                    }
                }
                if (!string.IsNullOrEmpty(championshipWatingUserDatas[i].ride))
                {
                    string key = championshipWatingUserDatas[i].ride.Split('_')[0];
                    if (!objects.ContainsKey(key))
                    {
                        objects.Add(key, 1);
                    }
                }
                if (!string.IsNullOrEmpty(championshipWatingUserDatas[i].pet))
                {
                    string key = championshipWatingUserDatas[i].pet.Split('_')[0];
                    if (!objects.ContainsKey(key))
                    {
                        objects.Add(key, 1);
                    }
                }
                if (!string.IsNullOrEmpty(championshipWatingUserDatas[i].capsule))
                {
                    string key = championshipWatingUserDatas[i].capsule.Split('_')[0];
                    if (!objects.ContainsKey(key))
                    {
                        objects.Add(key, 1);
                    }
                }
                if (!string.IsNullOrEmpty(championshipWatingUserDatas[i].guildName))
                {        
                    string key = championshipWatingUserDatas[i].guildName;
                    if (!gulids.ContainsKey(key))
                    {
                        gulids.Add(key, 1);
                    }
                    else
                    {
                        gulids[key]++;
                    }
                }

                // pts is the plain sum of account levels. For example, levels 10, 20 and 30 give
                // 60.
                pts += championshipWatingUserDatas[i].accountLevel;
            }
        }
        
        // A guild with four present members gives 6, three gives 4, two gives 2, and one gives
        // nothing. The value kept is the one set by the last guild in enumeration order that has
        // two or more members.
        foreach (int value in gulids.Values) 
        {
            if (value == 4)
            {
                gb = 6;
            }
            else if (value == 3)
            {
                gb = 4;
            }
            else if (value == 2)
            {
                gb = 2;
            }
        }
        
        // The distinct item kinds are passed as a count; the value stored per key is not used.
        GameData.ParseChampionshipPartyBonusRank(objects.Count, pts, gb);
        lblRoomBouns.text = GameData.championshipPartyBonusByRankBouns.ToString();             
        lblRoomName.text = GameData.championshipPartyBonusByRankName;
        sldRoomBouns.value = GameData.championshipPartyBonusByRankGauge;
        lblRoomNumber.text = GameData.championshipPartyRoomData.roomNumber;      
    }

    /// <summary>
    /// Slot 0 holds the leader after RefreshUserDatas, so comparing its id with the local user
    /// decides host mode. The host gets Play, shoe data and the lock toggle. Guests get Ready and
    /// have their ready flag reset.
    /// </summary>
    private void RefreshRoomState()
    {
        isHost = (championshipWatingUserDatas[0].id == WebServer.instance.userID);
        
        if(isHost)
        {
            btnPlay.gameObject.SetActive(true);
            btnReady.gameObject.SetActive(false);
            uiStartShoe.RefreshData("CHAMPIONSHIP");
            
            btnLock.gameObject.SetActive(true);
            disableLockObject.SetActive(false);
            btnLock.SetToggle(true);
        }
        else
        {
            btnPlay.gameObject.SetActive(false);
            btnReady.gameObject.SetActive(true);       
            
            btnLock.gameObject.SetActive(false);
            disableLockObject.SetActive(true);
            isReady = false;
        }
    }

    /// <summary>
    /// Restarts the row-building coroutine by name, so a newer refresh replaces one still running.
    /// </summary>
    public void RefreshInviteFriendList()
    {
        StopCoroutine("RefreshInviteFriendListProcess");
        StartCoroutine("RefreshInviteFriendListProcess");
    }

    /// <summary>
    /// Builds the invite list from the championship friend ranking. It sorts the list by status,
    /// removes the local user, grows the row pool as needed, then fills or hides rows and updates
    /// the online badge.
    /// </summary>
    private IEnumerator RefreshInviteFriendListProcess()
    {
        champInviteFriendSrc.gameObject.SetActive(false);

        friendList = GameData.GetChampionshipFriendRankingList();
        
        // Orders by the status value ascending, so friends group by status before the grid's name
        // sort.
        friendList.Sort(delegate(GameUserData x, GameUserData y)
        {
            return x.status.CompareTo(y.status);
        });
        
        // Removes at most one entry matching the local user. The break stops the loop right after
        // the removal changes the indices.
        for (int i = 0; i < friendList.Count; i++) 
        {
            if (friendList[i].userID == WebServer.instance.userID)
            {
                friendList.Remove(friendList[i]);
                break;
            }
        }
        
        // New rows are parented under the grid with their position and scale reset, so they
        // inherit the grid's layout.
        while (champInviteFriendList.Count < friendList.Count) 
        {
            UIContentChampionshipInviteFriend newInstance = Instantiate(champInviteFriendSrc) as UIContentChampionshipInviteFriend;
            newInstance.transform.parent = uiInviteCustomGrid.transform;
            newInstance.transform.localPosition = Vector3.zero;
            newInstance.transform.localScale = Vector3.one;
            champInviteFriendList.Add(newInstance);
        }
        
        // Waits a frame after creating rows before filling them with data.
        yield return null;
        
        int onlineUserCount = 0;
        for (int i = 0; i < champInviteFriendList.Count; i++) 
        {
            if (i < friendList.Count)
            {
                champInviteFriendList[i].gameObject.SetActive(true);
                champInviteFriendList[i].RefreshData(friendList[i]);
                if (champInviteFriendList[i].IsOnLine())
                {
                    onlineUserCount++;
                }
            }
            else
            {
                champInviteFriendList[i].gameObject.SetActive(false);    
            }
        }
        
        RefreshOnlineUserBadge(onlineUserCount);
        
        uiInviteCustomGrid.Reposition();
        
        // The scroll view is reset one frame after Reposition, once the grid layout has applied.
        yield return null;
        uiInviteScrollView.ResetPosition();
    }

    /// <summary>
    /// The badge shows only when at least one friend is online. For example, three online friends
    /// show "3" and zero hides it.
    /// </summary>
    private void RefreshOnlineUserBadge(int onlineUserCount_p)
    {
        if (onlineUserCount_p > 0)
        {
            objInviteBadge.SetActive(true);
            lblInviteFriendCount.text = onlineUserCount_p.ToString();
        }
        else
        {
            objInviteBadge.SetActive(false);
        }
    }

    /// <summary>
    /// Applies a status change pushed for one friend, then recounts online rows for the badge. Only
    /// visible rows are checked or counted.
    /// </summary>
    public void RefreshInviteFriendStatus(string friendId_p, UserStatus status_p)
    {
        if (champInviteFriendList == null)
        {
            return;
        }
        
        int onlineUserCount = 0;
        for (int i = 0; i < champInviteFriendList.Count; i++) 
        {
            if (champInviteFriendList[i].gameObject.activeSelf)
            {
                if (champInviteFriendList[i].GetUserId() == friendId_p)
                {
                    champInviteFriendList[i].RefreshStatus(status_p);
                }
                if (champInviteFriendList[i].IsOnLine())
                {
                    onlineUserCount++;
                }
            }
        }
        RefreshOnlineUserBadge(onlineUserCount);
        uiInviteCustomGrid.Reposition();
    }

    /// <summary>
    /// Marks the visible row of the given user as invited. RefreshUserDatas calls it for each
    /// player in the room.
    /// </summary>
    public void RefreshInvitedFriend(string friendId_p)
    {
        if (champInviteFriendList == null)
        {
            return;
        }
        
        for (int i = 0; i < champInviteFriendList.Count; i++) 
        {
            if (champInviteFriendList[i].gameObject.activeSelf && champInviteFriendList[i].GetUserId() == friendId_p)
            {
                champInviteFriendList[i].SetInvited();
            }
        }
    }

    private void RefreshSpeechList()
    {
        StopCoroutine("RefreshSpeechListProcess");
        StartCoroutine("RefreshSpeechListProcess");
    }

    /// <summary>
    /// Fills speechList with the four default texts, numbered 1 to 4, only when it is empty. It
    /// then creates, fills and lays out rows with the same pooling and frame delays as the invite
    /// list.
    /// </summary>
    private IEnumerator RefreshSpeechListProcess()
    {
        champSpeechSrc.gameObject.SetActive(false);
        
        if (speechList.Count == 0)
        {
            for (int i = 1; i <= 4; i++) 
            {
                speechList.Add(TextDataManager.instance.GetText(string.Format("UI_CHAMPWAITING_INIT_CHAT_LIST_{0}",i)));
            }
        }
        
        while (champSpeechList.Count < speechList.Count) 
        {
            UIContentChampionshipSpeech newInstance = Instantiate(champSpeechSrc) as UIContentChampionshipSpeech;
            newInstance.transform.parent = uiSpeechCustomGrid.transform;
            newInstance.transform.localPosition = Vector3.zero;
            newInstance.transform.localScale = Vector3.one;
            // Rows are named by their pool index, for example "UIChampSpeech: 0" for the first
            // row.
            newInstance.gameObject.name = "UIChampSpeech: " + champSpeechList.Count.ToString();
            champSpeechList.Add(newInstance);
        }
        
        yield return null;
        for (int i = 0; i < champSpeechList.Count; i++) 
        {
            if (i < speechList.Count)
            {
                champSpeechList[i].gameObject.SetActive(true);
                champSpeechList[i].RefreshData(speechList[i]);
            }
            else
            {
                champSpeechList[i].gameObject.SetActive(false);    
            }
        }
        
        uiSpeechCustomGrid.Reposition();
        
        yield return null;
        uiSpeechScrollView.ResetPosition();
    }
    
    /// <summary>
    /// Sends the input as a normal chat message unless it is empty or contains only spaces, then
    /// clears the field. Other whitespace, such as tabs, is not stripped by this check.
    /// </summary>
    public void OnSubmitSpeech(GameObject go)
    {
        if (inputSpeech != null && !string.IsNullOrEmpty(inputSpeech.value) && !string.IsNullOrEmpty(inputSpeech.value.Replace(" ", string.Empty)))
        {
            SocketManager.instance.RequestChat(ChatType.ChatType_Normal, inputSpeech.value);
            inputSpeech.value = string.Empty;
        }
    }

    /// <summary>
    /// Shows a chat line on the speaker's slot, if they hold one. When the local user is the
    /// speaker, the open bottom panel closes as well.
    /// </summary>
    public void RefreshSpeech(string id_p, string text_p)
    {
        for (int i = 0; i < championshipWatingUserDatas.Length; i++) 
        {
            if (championshipWatingUserDatas[i].id == id_p)
            {
                championshipWatingUsers[i].RefreshSpeech(text_p);
            }
        }
        if (id_p == WebServer.instance.userID)
        {
            InitBottomPanels();
        }
    }
    
    /// <summary>
    /// Plays the emote on the slot whose id matches. Only the local user's own emotes are sent as
    /// chat, so emotes received from other players are shown but not sent again.
    /// </summary>
    public void UIPreviewCharacterStartAni(string id_p, string ani_p)                   
    {
        for (int i = 0; i < championshipWatingUserDatas.Length; i++) 
        {
            if (championshipWatingUserDatas[i].id == id_p)
            {
                championshipWatingUsers[i].RefreshEmoticon(ani_p);
            }
        }
        
        if (id_p == WebServer.instance.userID)
        {
            SocketManager.instance.RequestChat(ChatType.ChatType_Emoticon, ani_p);
        }
    }

    /// <summary>
    /// Counts slots whose data is not marked as exited. Empty slots are expected to carry that mark
    /// from their default data.
    /// </summary>
    private int GetWaitingUserCount()
    {
        int count = 0;
        for (int i = 0; i < championshipWatingUserDatas.Length; i++) 
        {
            if (!championshipWatingUserDatas[i].isExit)
            {
                count++;
            }
        }
        return count;
    }

    private void SetReadyObj()
    {
    }

    /// <summary>
    /// Blocks invites when the room is locked, or when it already holds four or more players. Each
    /// case shows its own notice.
    /// </summary>
    private bool CheckRoomCount()
    {
        if (GameData.championshipPartyRoomData.roomLock)
        {
            UIGlobalNotice.instance.Open(TextDataManager.instance.GetText("SYSTEM_NOTICE_CHAMPIONSHIP_LOOK_ROOM"), null);
            return false;
        }
        else if (GameData.championshipPartyRoomData.playerList.Count > 3)
        {
            UIGlobalNotice.instance.Open(TextDataManager.instance.GetText("SYSTEM_NOTICE_CHAMPIONSHIP_FULL_ROOM"), null);
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// Adds one to closeTime each second. When it passes 3600, on the 3601st tick, it leaves the
    /// room and shows a timeout popup.
    /// </summary>
    private IEnumerator UpdateTime()
    {
        closeTime = 0;
        while (true)
        {
            yield return waitForSeconds;
            
            closeTime++;
            
            if (closeTime > 3600f)
            {
                OnLeaveRoom();
                UISystemPopup.instance.Open(TextDataManager.instance.GetText("POPUP_CHAMPWAITING_ROOM_TIME_CLOSE"), null);
            }
        }
    }

    /// <summary>
    /// Stops the idle timer so a closed panel does not force the user out of the room.
    /// </summary>
    public override void Close()
    {
        base.Close();
        StopCoroutine("UpdateTime");
    }
}
