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

	public void RefreshMenuDatas()
	{
	}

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
