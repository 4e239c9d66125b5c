using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lobby scene's root. It holds the lobby's panels under its main camera, opens them (Go*)
/// and keeps the stack of menus that the back button walks down.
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

	public static Lobby instance;

	public Camera lobbyMainCamera;
	public AudioManager audioManager;

	private List<MenuState> menuStates = new List<MenuState>();
	private Dictionary<MenuState, UIPanelBase> menuPanels = new Dictionary<MenuState, UIPanelBase>();

	void Awake()
	{
		instance = this;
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
	/// </summary>
	private void PushMenu(MenuState state_p, UIPanelBase panel_p)
	{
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
		UIPanelBase under = menuStates.Count > 0 ? menuPanels[GetMenuState()] : null;
		if (under != null)
		{
			under.gameObject.SetActive(true);
			under.RefreshPanel();
		}
		RefreshMenuDatas();
	}

	/// <summary>
	/// Closes every open menu; isAppear_p is whether the main screen's buttons appear again.
	/// </summary>
	public void GoLobby(bool isAppear_p = true)
	{
		while (menuStates.Count > 0)
		{
			GoBack();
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

	/// <summary>
	/// Hides the menu on top, which GoBack shows again, and puts panel_p above it.
	/// </summary>
	private void OpenMenu(MenuState state_p, UIPanelBase panel_p)
	{
		UIPanelBase top;
		if (menuStates.Count > 0 && menuPanels.TryGetValue(GetMenuState(), out top) && top != null && top != panel_p)
		{
			top.gameObject.SetActive(false);
		}
		PushMenu(state_p, panel_p);
	}

	public void GoSpecial()
	{
		WebServer.instance.SendSpecialModeDatas(() => {
			uiSpecialPanel = LoadPanel(uiSpecialPanel);
			OpenMenu(MenuState.Special, uiSpecialPanel);
			uiSpecialPanel.Open();
		});
	}

	public void GoBattle()
	{
		uiBattlePanel = LoadPanel(uiBattlePanel);
		OpenMenu(MenuState.Battle, uiBattlePanel);
		uiBattlePanel.Open();
	}

	public void GoThema()
	{
		uiThemaPanel = LoadPanel(uiThemaPanel);
		OpenMenu(MenuState.Thema, uiThemaPanel);
		uiThemaPanel.Open();
	}

	public void GoChampionship()
	{
		WebServer.instance.SendRefreshTermRecord(() => {
			uiChampPanel = LoadPanel(uiChampPanel);
			uiChampWaitingPanel = LoadPanel(uiChampWaitingPanel);
			OpenMenu(MenuState.Championship, uiChampPanel);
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
		OpenMenu(MenuState.ChampWating, uiChampWaitingPanel);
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
		SceneManager.instance.LoadGamePlayScene(SceneManager.LOADING_TYPE.CHAMPIONSHIP, true);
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

	public void RefreshMenuDatas()
	{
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
