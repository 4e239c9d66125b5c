/*
 * Draws one seat in the championship waiting room, either a joined player or an empty placeholder.
 * SetData stores a ChampionshipWatingUserData snapshot, fills the name, rank, guild, photo and
 * start stage, then applies the ready mark, speech color and a color scheme chosen by whether the
 * seat is the local player. The RefreshCharacter/Ride/Pet/Capsule methods load a preview model
 * only when the stored item id differs from the one already shown. RefreshNotPlayer clears the
 * seat and shows a random or lock placeholder according to the room's lock flag in GameData.
 * ChampionshipWatingUserData is built from a server ready-player record; its parameterless form
 * marks an exited seat.
 */
using UnityEngine;

public class UIChampionshipWatingUser : MonoBehaviour {
    /// <summary>
    /// Hex color strings converted with Util.HexToColor: this group colors other players' seats,
    /// the MY_ group the local player's seat, and the last two the speech text.
    /// </summary>
    private const string BG_TOP_COLOR = "0F17347F";
    private const string BG_BOT_COLOR = "0F173459";
    private const string USER_ID_COLOR = "5070D2FF";
    private const string GUILD_COLOR = "7488C0FF";
    private const string GUILD_SHADOW_COLOR = "0F1734FF";
    private const string BG_START_STAGE = "00000040";

    private const string MY_BG_TOP_COLOR_FRONT = "ED960EFF";
    private const string MY_BG_TOP_COLOR_BACK = "FFDE00FF";
    private const string MY_BG_BOT_COLOR = "FFFFFF";
    private const string MY_ID_COLOR = "FFFFFF";
    private const string MY_GUILD_COLOR = "EAA727FF";
    private const string MY_GUILD_SHADOW_COLOR = "EF9D0DFF";
    private const string MY_BG_START_STAGE = "0093EA99";

    private const string NORMAL_FONT_COLOR = "25335CFF";
    private const string READY_FONT_COLOR = "DCE3FFFF";

    public UISprite sprIcon;
    public UILabel lblID;
    public UILabel lblLevel;
    public UILabel lblGuild;
    public UILabel lblSpeech;
    public UILabel lblStage;
    public UILabel lblStartStage;
    public UISprite sprBgTop;
    public UISprite sprBgBot;
    public UISprite sprBgStartStage;

    public UIFace uiFace;
    public GameObject goReady;
    public GameObject goUserInfo;
    public GameObject goSpeech;
    public GameObject goRandom;
    public GameObject goLock;
    public TweenScale tweenScale;

    public UIPreviewChampionshipWating uiPreviewCharacter;
    public UIPreviewChampionshipWating uiPreviewRide;
    public UIPreviewChampionshipWating uiPreviewPet;
    public UIPreviewChampionshipWating uiPreviewCapsule;

    /// <summary>
    /// Null means the seat is empty; most refresh methods check this before doing anything.
    /// </summary>
    private ChampionshipWatingUserData championshipWatingUserData;

    void OnDestroy() {
		sprIcon = null;
		lblID = null;
		lblLevel = null;
		lblGuild = null;
		lblSpeech = null;
		lblSpeech = null;
		lblStage = null;
		lblStartStage = null;
		sprBgTop = null;
		sprBgBot = null;

		uiFace = null;
		goReady = null;
		goUserInfo = null;
		goSpeech = null;
		goRandom = null;
		goLock = null;
		tweenScale = null;

		uiPreviewCharacter = null;
		uiPreviewRide = null;
		uiPreviewPet = null;
		uiPreviewCapsule = null;
        lblStartStage = null;
	}

	/// <summary>
	/// Hides every info widget and drops the stored data, so a reused seat starts from a blank
	/// state; goReady is left untouched here.
	/// </summary>
	void Init() {
		goUserInfo.SetActive(false);
		goSpeech.SetActive(false);
		goRandom.SetActive(false);
		goLock.SetActive(false);
		championshipWatingUserData = null;
	}

	// 팀원 데이터 세팅
	public void SetData(ChampionshipWatingUserData championshipWatingUserData_p) {
		Init();
		championshipWatingUserData = championshipWatingUserData_p;
		goUserInfo.SetActive(true);
		goSpeech.SetActive(true);

		lblID.text						= championshipWatingUserData_p.nickName;
		// D1 pads to at least one digit, so a level of 7 shows as "Rank.7".
		lblLevel.text					= string.Format("Rank.{0:D1}", championshipWatingUserData_p.accountLevel);
		// Both null and empty guild names fall back to the localized "no guild" text.
		if(string.IsNullOrEmpty(championshipWatingUserData_p.guildName)) {
			lblGuild.text				= TextDataManager.instance.GetText("TEXT_GUILD_NOT_EXIST");
		}
		else {
			lblGuild.text				= championshipWatingUserData_p.guildName;
		}
		uiFace.SetData(championshipWatingUserData_p.photoUrl, false);
		lblStartStage.text				= championshipWatingUserData_p.startStage.ToString();

		// Both calls read the field assigned above, so they must come after it.
		RefreshReady();
		RefreshWidgetsColor();
	}

	void RefreshWidgetsColor() {
		// The local player's top bar uses a two-color gradient over a white base color.
		if(championshipWatingUserData.isMe) {
			sprBgTop.applyGradient = true;
			sprBgTop.color					= Color.white;
			sprBgTop.gradientLeft			= Util.HexToColor(MY_BG_TOP_COLOR_FRONT);
			sprBgTop.gradientRight			= Util.HexToColor(MY_BG_TOP_COLOR_BACK);
			sprBgBot.color					= Util.HexToColor(MY_BG_BOT_COLOR);
			sprBgStartStage.color			= Util.HexToColor(MY_BG_START_STAGE);

			lblID.color						= Util.HexToColor(MY_ID_COLOR);
			lblLevel.color					= Util.HexToColor(MY_ID_COLOR);
			lblGuild.color					= Util.HexToColor(MY_GUILD_COLOR);
			lblStage.color					= Color.white;
            lblStartStage.color             = Color.white;
		}
		else {
			// Turning the gradient off here keeps a reused seat from carrying the local player's
			// gradient.
			sprBgTop.applyGradient = false;
			sprBgTop.color					= Util.HexToColor(BG_TOP_COLOR);
			sprBgBot.color					= Util.HexToColor(BG_BOT_COLOR);
			sprBgStartStage.color			= Util.HexToColor(BG_START_STAGE);

			lblID.color						= Util.HexToColor(USER_ID_COLOR);
			lblLevel.color					= Util.HexToColor(USER_ID_COLOR);
			lblGuild.color					= Util.HexToColor(GUILD_COLOR);
			lblStage.color					= Util.HexToColor(GUILD_COLOR);
			lblStartStage.color			    = Util.HexToColor(GUILD_COLOR);
		}
	}

	// 프리뷰 캐릭터 변경 리프레쉬
	public void RefreshCharacter() {
		// The id comparison skips reloading a model that is already shown. Only the character
		// preview also gets a sorting order, 4.
		if(championshipWatingUserData != null && uiPreviewCharacter.id != championshipWatingUserData.character) {
			uiPreviewCharacter.LoadPreview(championshipWatingUserData.character, true);
			uiPreviewCharacter.SetSortingOrder(4, false);
		}
	}
	// 프리뷰 탈것 변경 리프레쉬	
	public void RefreshRide() {
		if(championshipWatingUserData != null && uiPreviewRide.id != championshipWatingUserData.ride) {
			uiPreviewRide.LoadPreview(championshipWatingUserData.ride, true);
		}
	}
	// 프리뷰 펫 변경 리프레쉬	
	public void RefreshPet() {
		if(championshipWatingUserData != null && uiPreviewPet.id != championshipWatingUserData.pet) {
			uiPreviewPet.LoadPreview(championshipWatingUserData.pet, false);
		}
	}
	// 프리뷰 신앙심 변경 리프레쉬	
	public void RefreshCapsule() {
		if(championshipWatingUserData != null && uiPreviewCapsule.id != championshipWatingUserData.capsule) {
			uiPreviewCapsule.LoadPreview(championshipWatingUserData.capsule, false);
		}
	}

	// 플레이어가 아닌 상황 리프레쉬 - 내가 나가거나 강퇴당했을 때만 호출
	public void RefreshNotPlayer() {
		if(championshipWatingUserData != null) {
			// Clearing the ids makes the next Refresh* call reload the model even if the same item
			// returns to this seat.
			uiPreviewCharacter.id			= string.Empty;
			uiPreviewRide.id				= string.Empty;
			uiPreviewPet.id					= string.Empty;
			uiPreviewCapsule.id				= string.Empty;
			uiPreviewCharacter.Disable();
			uiPreviewRide.Disable();
			uiPreviewPet.Disable();
			uiPreviewCapsule.Disable();
			championshipWatingUserData		= null;
		}
		goUserInfo.SetActive(false);
		goSpeech.SetActive(false);
		goRandom.SetActive(true);
		goLock.SetActive(false);
		RefreshLockSlot();
	}

	// 슬롯 잠김상태 리프레시
	public void RefreshLockSlot() {
		// Acts only on an empty seat with room data present; otherwise the placeholder objects
		// keep their current state.
		if(GameData.championshipPartyRoomData != null && !goUserInfo.activeSelf) {
			// A locked room shows the lock placeholder in place of the random one.
			if(GameData.championshipPartyRoomData.roomLock) {
				goRandom.SetActive(false);
				goLock.SetActive(true);
			}
			else {
				goRandom.SetActive(true);
				goLock.SetActive(false);
			}
		}
	}
	// 에모티콘 리프레쉬
	public void RefreshEmoticon(string ani_p) {
		// Plays the animation on the character preview without checking whether the seat holds a
		// player.
		uiPreviewCharacter.StartAnimation(ani_p, false);
	}
	// 채팅말 초기화 - 처음 자리 잡았을 때
	public void InitSpeech() {
		// Resets the speech layout for a newly taken seat: fixed position, default chat line,
		// ready mark hidden.
		goUserInfo.transform.localPosition = new Vector3(0, 128, 0);
		lblSpeech.text = TextDataManager.instance.GetText("UI_CHAMPWAITING_INIT_CHAT_TEXT");
		goReady.SetActive(false);
	}
	// 채팅말 리프레쉬
	public void RefreshSpeech(string text_p) {
		if(championshipWatingUserData != null) {
			lblSpeech.text = text_p;
			// The tween is restarted from its beginning each time, so back-to-back messages replay
			// the scale animation.
			tweenScale.gameObject.SetActive(true);
			tweenScale.ResetToBeginning();
			tweenScale.PlayForward();
			SetSpeechColor();
		}
	}

	public void RefreshReady() {
		if(championshipWatingUserData != null) {
			// The ready mark follows the stored flag, and the speech color is reapplied so it
			// matches.
			goReady.SetActive(championshipWatingUserData.isReady);
			SetSpeechColor();
		}
	}
	
	/// <summary>
	/// Called from both RefreshReady and RefreshSpeech, so the text color follows the ready flag
	/// after either update.
	/// </summary>
	void SetSpeechColor() {
		if(championshipWatingUserData != null) {
			if(!championshipWatingUserData.isReady) {
				lblSpeech.color = Util.HexToColor(READY_FONT_COLOR);
			}
			else {
				lblSpeech.color = Util.HexToColor(NORMAL_FONT_COLOR);
			}
		}
	}
}

/// <summary>
/// Snapshot of one waiting-room player; every field is read-only after construction.
/// </summary>
public class ChampionshipWatingUserData {
	private string _id;
	private string _nickName;
	private string _photoUrl;
	private int _accountLevel;
	private string _guildName;
	private bool _isExit;
	private bool _isHost;
	private bool _isMe;
	private bool _isReady;
	// 착용 장비
	private string _character;
	private string _ride;
	private string _pet;
	private string _capsule;
    // 월드 스테이지
    private int _startStage;

    /// <summary>
    /// Only the exit flag is set; strings stay null, numbers 0 and the other flags false.
    /// </summary>
    public ChampionshipWatingUserData() {
		_isExit						= true;
	}
	public ChampionshipWatingUserData(ChampionshipPartyReadyPlayerData data_p) {
		_id							= data_p.playerId;
		_nickName					= data_p.nickName;
		// The level from the server record is cast to int for display.
		_accountLevel				= (int)data_p.level;
		_guildName					= data_p.guildName;
		_photoUrl					= data_p.photoUrl;
        _startStage                 = data_p.startStage;
		// A seat is the local player's when its player id equals the signed-in WebServer user id.
		_isMe						= data_p.playerId == WebServer.instance.userID;
		// Any player state other than PlayerState_Ready counts as not ready.
		_isReady					= data_p.playerState == WR3.Protocol.PlayerState.PlayerState_Ready;
		_isExit						= false;
		// The four equipped item ids are the values the preview refresh methods compare against.
		_character					= data_p.playSetting.character;
		_ride						= data_p.playSetting.ride;
		_pet						= data_p.playSetting.pet;
		_capsule					= data_p.playSetting.capsule;
	}

	public string	id				{ get { return _id; } }
	public string	nickName		{ get { return _nickName; } }
	public string	photoUrl		{ get { return _photoUrl; } }
	public int		accountLevel	{ get { return _accountLevel; } }
	public string	guildName		{ get { return _guildName; } }
	public bool		isExit			{ get { return _isExit; } }
	public bool		isMe			{ get { return _isMe; } }
	public bool		isReady			{ get { return _isReady; } }
	public string	character		{ get { return _character; } }
	public string	ride			{ get { return _ride; } }
	public string	pet				{ get { return _pet; } }
	public string	capsule			{ get { return _capsule; } }
    public int		startStage		{ get { return _startStage; } }
}
