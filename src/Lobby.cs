using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lobby scene's root. It holds the lobby's panels under its main camera, opens them (Go*)
/// and keeps the stack of menus that the back button walks down. Over them stay the currency bar
/// and the menu button, whose badge counts what waits in the menu.
/// </summary>
public class Lobby : MonoBehaviour
{
	public enum MenuState
	{
		Lobby,
		Camp,
		Shop,
		Guild,
		Special,
		Battle,
		Thema,
		Story,
		Championship,
		ChampWating,
	}

	public const string LOBBY_BGM = "BGM_LOBBY";

	public static Lobby instance;

	public Camera lobbyMainCamera;
	public AudioManager audioManager;
	public UILobby uiLobby;
	public UIPanelCurrency uiPanelCurrency;
	public UIMenuButton btnMenu;

	private List<MenuState> menuStates = new List<MenuState>();
	private Dictionary<MenuState, UIPanelBase> menuPanels = new Dictionary<MenuState, UIPanelBase>();

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The lobby's sounds are those of the asset catalogue; the main screen opens with its buttons
	/// appearing, then the login notices follow (once the first tutorial is done: until then the
	/// camp button's opening brings them).
	/// </summary>
	void Start()
	{
		audioManager.LoadAudioData(ResourceManager.instance.assetVersion.lobbyAudioList);
		audioManager.Init();
		audioManager.PlayBgm(LOBBY_BGM);

		btnMenu.SetDelegateOnClick(OnClickMenu);

		uiLobby.Open(true);
		uiLobby.AppearButtons();
		RefreshMenuDatas();

		if (GameData.IsCompletedTutorial("TUTO_START"))
		{
			CheckNoticePopupAtLogin();
		}
	}

	void OnClickMenu(GameObject go)
	{
		UIPopupMenu.instance.Open();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public MenuState GetMenuState()
	{
		return menuStates.Count > 0 ? menuStates[menuStates.Count - 1] : MenuState.Lobby;
	}

	/// <summary>
	/// Puts state_p on top of the menu stack; panel_p is what GoBack closes when it leaves that menu.
	/// The screen it covers (the main screen or the menu below) is hidden until it comes back.
	/// </summary>
	private void PushMenu(MenuState state_p, UIPanelBase panel_p)
	{
		UIPanelBase top = menuStates.Count > 0 ? menuPanels[GetMenuState()] : uiLobby;
		if (top != null && top != panel_p)
		{
			top.gameObject.SetActive(false);
		}
		menuStates.Remove(state_p);
		menuStates.Add(state_p);
		menuPanels[state_p] = panel_p;
	}

	/// <summary>
	/// Closes the menu on top and shows the one under it again.
	/// </summary>
	public void GoBack()
	{
		if (menuStates.Count == 0)
		{
			return;
		}
		MenuState state = menuStates[menuStates.Count - 1];
		menuStates.RemoveAt(menuStates.Count - 1);
		if (menuPanels[state] != null)
		{
			menuPanels[state].Close();
		}
		if (menuStates.Count == 0)
		{
			OpenLobby(true);
			return;
		}
		UIPanelBase under = menuPanels[GetMenuState()];
		if (under != null)
		{
			under.gameObject.SetActive(true);
		}
		RefreshMenuDatas();
	}

	/// <summary>
	/// Closes every open menu and shows the main screen, its buttons appearing when isAppear_p.
	/// </summary>
	public void GoLobby(bool isAppear_p = true)
	{
		foreach (MenuState state in menuStates)
		{
			if (menuPanels[state] != null)
			{
				menuPanels[state].Close();
			}
		}
		menuStates.Clear();
		OpenLobby(isAppear_p);
	}

	private void OpenLobby(bool isAppear_p)
	{
		uiLobby.Open();
		if (isAppear_p)
		{
			uiLobby.AppearButtons();
		}
		RefreshMenuDatas();
	}

	/// <summary>
	/// The notices the server left for this login, one after another, then the attendance event
	/// while one of its rewards waits.
	/// </summary>
	public void CheckNoticePopupAtLogin()
	{
		foreach (P_Popup popup in GameData.popupList)
		{
			SystemPopupManager.instance.AddPopup(new UISystemPopupData(UISystemPopupData.PopupType.NOTICE, popup.title, popup.text, popup.link));
		}
		GameData.popupList.Clear();

		if (GameData.GetAttendanceEventReceptibleCount() > 0)
		{
			UIPopupEvent.instance.Open(EventData.EVT_ATTENDANCE);
		}
		else if (GameData.GetSeasonAttendanceEventReceptibleCount() > 0)
		{
			UIPopupEvent.instance.Open(EventData.EVT_SEASONATTENDANCE);
		}
	}

	#region Special mode and championship
	public UISpecialPanel uiSpecialPanel { get; private set; }
	public UIBattlePanel uiBattlePanel { get; private set; }
	public UIThemaPanel uiThemaPanel { get; private set; }
	public UIChampPanel uiChampPanel { get; private set; }
	public UIChampWaitingPanel uiChampWaitingPanel { get; private set; }

	/// <summary>
	/// These panels come from Resources (UIPanel/ and the class name) the first time they are needed.
	/// </summary>
	private T LoadPanel<T>(T panel_p) where T : UIPanelBase
	{
		if (panel_p == null)
		{
			panel_p = ResourceManager.instance.LoadResource<T>("UIPanel/" + typeof(T).Name);
			panel_p.gameObject.SetActive(false);
		}
		return panel_p;
	}

	public void GoSpecial()
	{
		WebServer.instance.SendSpecialModeDatas(() => {
			uiSpecialPanel = LoadPanel(uiSpecialPanel);
			PushMenu(MenuState.Special, uiSpecialPanel);
			uiSpecialPanel.Open();
		});
	}

	public void GoBattle()
	{
		uiBattlePanel = LoadPanel(uiBattlePanel);
		PushMenu(MenuState.Battle, uiBattlePanel);
		uiBattlePanel.Open();
	}

	public void GoThema()
	{
		uiThemaPanel = LoadPanel(uiThemaPanel);
		PushMenu(MenuState.Thema, uiThemaPanel);
		uiThemaPanel.Open();
	}

	public void GoChampionship()
	{
		WebServer.instance.SendRefreshTermRecord(() => {
			uiChampPanel = LoadPanel(uiChampPanel);
			uiChampWaitingPanel = LoadPanel(uiChampWaitingPanel);
			PushMenu(MenuState.Championship, uiChampPanel);
			uiChampPanel.Open();
		});
	}

	/// <summary>
	/// The Lobby server has put the player in a room: the room's screen replaces the room popup.
	/// </summary>
	public void GoChampWaiting()
	{
		UIPopupChampRoomInfo roomInfo = FindObjectOfType<UIPopupChampRoomInfo>();
		if (roomInfo != null)
		{
			roomInfo.CloseByEscape();
		}
		PushMenu(MenuState.ChampWating, uiChampWaitingPanel);
		uiChampWaitingPanel.Open();
	}

	/// <summary>
	/// startStage_p: the warp stage (index in ChampionshipData); isSinglePlay_p: alone, else with the
	/// players of GameData.championshipPartyRoomData.
	/// </summary>
	public void StartChampionshipGame(int startStage_p, bool isSinglePlay_p)
	{
		PlaySetting setting = GameData.curPlaySetting;
		ChampionshipData stage = ResourceManager.instance.GetChampionshipDataList()[startStage_p];
		GamePlayData.SetGamePlayDatas(isSinglePlay_p ? "CHAMPIONSHIP" : "CHAMPIONSHIP_PARTY", ResourceManager.instance.GetGameMapData(stage.map), setting.character, setting.ride, setting.pet, setting.capsule);
		GamePlayData.readyChampionShipLevel = startStage_p;
		GamePlayData.readyChampionShipScoreBonus = stage.scoreBonus;
		GamePlayData.readyChampionShipGoldBonus = stage.goldBonus;
		SetPartyPlayDatas(isSinglePlay_p);
		SceneManager.instance.LoadGamePlayScene(SceneManager.LOADING_TYPE.CHAMPIONSHIP, true);
	}

	/// <summary>
	/// The special battle's room plays (UIBattlePanel.StartGame): today's battle on its map with the
	/// room's players.
	/// </summary>
	public void StartBattleGame()
	{
		PlaySetting setting = GameData.curPlaySetting;
		GamePlayData.SetGamePlayDatas(GamePlay.BATTLE_MODE, ResourceManager.instance.GetGameMapData(GameData.todayBattleList[0].mapId), setting.character, setting.ride, setting.pet, setting.capsule);
		SetPartyPlayDatas(false);
		SceneManager.instance.LoadGamePlayScene(SceneManager.LOADING_TYPE.NORMAL, true);
	}

	/// <summary>
	/// The run's party: none alone, else the players of GameData.championshipPartyRoomData.
	/// </summary>
	void SetPartyPlayDatas(bool isSinglePlay_p)
	{
		GameData.championshipPartyPlayerDatas.Clear();
		if (isSinglePlay_p == false)
		{
			List<string> others = new List<string>();
			foreach (ChampionshipPartyReadyPlayerData player in GameData.championshipPartyRoomData.playerList.Values)
			{
				GameData.championshipPartyPlayerDatas[player.playerId] = new ChampionshipPartyPlayerData(player);
				if (player.playerId != WebServer.instance.userID)
				{
					others.Add(player.playerId);
				}
			}
			while (others.Count < 3)
			{
				others.Add(string.Empty);
			}
			GamePlayData.SetMultiGamePlayDatas(others[0], others[1], others[2]);
		}
	}
	#endregion

	#region Shop
	private UIShopPanel uiShopPanel;

	/// <summary>
	/// Opens the shop on the page that shopType_p names (a UIShopPanel.ShopType), the first page
	/// when empty.
	/// </summary>
	public void GoShop(string shopType_p)
	{
		if (uiShopPanel == null)
		{
			uiShopPanel = ResourceManager.instance.LoadResource<UIShopPanel>("UIPanel/UIShopPanel");
		}
		PushMenu(MenuState.Shop, uiShopPanel);
		uiShopPanel.Open(shopType_p);
	}
	#endregion

	/// <summary>
	/// After the player data changed: the currency bar, the menu badge and the screen that is open.
	/// </summary>
	public void RefreshMenuDatas()
	{
		uiPanelCurrency.RefreshCurrencyDatas();
		btnMenu.RefreshData("LOBBY_MENU", false, GameData.messageCount + MissionManager.instance.GetTotalMissionReceptibleCount() + GameData.GetTotalEventReceptibleCount() + GameData.newEventNoticeList.Count);
		UIPanelBase panel = GetMenuState() == MenuState.Lobby ? uiLobby : menuPanels[GetMenuState()];
		if (panel != null)
		{
			panel.RefreshPanel();
		}
	}

	#region Camp
	public LobbyGame lobbyGame;
	public UICampPanel uiCampPanel { get; private set; }

	/// <summary>
	/// option_p: the tab (a State name) or an object or costume code to show; empty for the team's
	/// character. The panel comes from Resources the first time: its previews sit on its carousel (one
	/// ellipse for every tab) and its page dots in a row.
	/// </summary>
	public void GoCamp(string option_p)
	{
		if (uiCampPanel == null)
		{
			uiCampPanel = ResourceManager.instance.LoadResource<UICampPanel>("UIPanel/UICampPanel");
			UICircleScrollOption option = new UICircleScrollOption { radiusX = 420f, radiusY = 120f, pivotY = -60f, minScale = 0.4f, maxScale = 1f, addMaxScale = 0.2f };
			uiCampPanel.characterOption = uiCampPanel.rideOption = uiCampPanel.petOption = uiCampPanel.capsuleOption = option;
			uiCampPanel.uiPreviewCampSrc.transform.parent = uiCampPanel.uiCircleScroll.transform;
			Transform pageDots = new GameObject("PageDots").transform;
			pageDots.parent = uiCampPanel.transform;
			uiCampPanel.uiPageDots.ForEach(x => x.transform.parent = pageDots);
		}
		PushMenu(MenuState.Camp, uiCampPanel);
		uiCampPanel.Open(option_p);
	}
	#endregion

	#region Guild
	/// <summary>
	/// The guild chat window over the lobby's screens, in the lobby scene.
	/// </summary>
	public UIGuildChatPanel uiGuildChatPanel;
	private UIGuildPanel uiGuildPanel;

	/// <summary>
	/// Opens the guild window on its info tab; a player in no guild is told so.
	/// </summary>
	public void GoGuild()
	{
		if (GameData.guildData == null)
		{
			UISystemPopup.instance.Open(TextDataManager.instance.GetText("UI_GUILD_NO_GUILD"), null);
			return;
		}
		if (uiGuildPanel == null)
		{
			uiGuildPanel = ResourceManager.instance.LoadResource<UIGuildPanel>("UIPanel/UIGuildPanel");
		}
		PushMenu(MenuState.Guild, uiGuildPanel);
		uiGuildPanel.Open();
	}
	#endregion Guild

	#region Story
	[System.NonSerialized]
	public UIStoryPanel uiStoryPanel;

	/// <summary>
	/// Opens the story panel once the account's story regions have arrived.
	/// </summary>
	public void GoStory(string stageID_p)
	{
		WebServer.instance.SendStoryRegionDatas(() => {
			if (uiStoryPanel == null)
			{
				uiStoryPanel = ResourceManager.instance.LoadResource<UIStoryPanel>("UIPanel/UIStoryPanel");
			}
			uiStoryPanel.Open(stageID_p);
			PushMenu(MenuState.Story, uiStoryPanel);
		});
	}
	#endregion
}
