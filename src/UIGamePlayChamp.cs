/*
 * Sets up and drives the in-game UI for multiplayer and thema-run games: one name tag per party
 * player, the start widget, an optional waiting panel, and a championship or thema-run result
 * screen. Init sizes the name-tag list to the party, loads the start widget and picks which result
 * screen to load from the game mode. ShowGameStart gives the start widget a callback that shows
 * every name tag. Refresh and ShowGameResult act on tags from index 1 onward only, so the first
 * tag keeps its state.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGamePlayChamp
{
	public List<UIPlayerName> playerNames = null;
	public UIGameWaitingInfo uiWaitingInfo = null;
	public UIGameStart uiGameStart = null;
	public UIResultChampionship uiResultChamp = null;
	public UIResultThemaRun uiResultThemaRun = null;

	// ----------------------------------------------
	// 소멸자
	// ----------------------------------------------
	public void OnDestroy()
	{
		if(playerNames != null)
		{
			for(int i = 0; i < playerNames.Count; i++)
			{
				playerNames[i] = null;
			}
			// The emptied list is kept, so the next Init finds zero entries and loads a fresh
			// first tag from resources.
			playerNames.Clear();
		}

		uiWaitingInfo = null;
		uiGameStart = null;
		uiResultChamp = null;
		uiResultThemaRun = null;
	}
	public void Init()
	{
		if(GamePlayData.IsMultiPlay() == true)
		{
			if(playerNames == null)
			{
				playerNames = new List<UIPlayerName>();
			}

			// This loop only grows the list. With three party players and an empty list, the first
			// pass loads a tag and the next two clone playerNames[0]. Extra tags left from a
			// larger earlier party stay in the list.
			while(playerNames.Count < GameData.championshipPartyPlayerDatas.Count)
			{
				UIPlayerName newPlayerName = null;

				if(playerNames.Count > 0)
				{
					newPlayerName = GameObject.Instantiate(playerNames[0]);
				}
				else
				{
					newPlayerName = ResourceManager.instance.LoadResource<UIPlayerName>("UIInGame/UIPlayerName");
				}

				newPlayerName.gameObject.transform.parent = UIGamePlayBase.instance.pnlDepth10;
				newPlayerName.gameObject.transform.localPosition = Vector3.zero;
				newPlayerName.gameObject.transform.localScale = Vector3.one;
				playerNames.Add(newPlayerName);
			}
		
			for(int i = 0; i < playerNames.Count; i++)
			{
				playerNames[i].Init();
			}
		}

		if(uiGameStart == null)
		{
			uiGameStart = ResourceManager.instance.LoadResource<UIGameStart>("UIInGame/UIGameStart");
			uiGameStart.transform.parent = UIGamePlayBase.instance.pnlDepth10;
			uiGameStart.transform.localPosition = Vector3.zero;
			uiGameStart.transform.localScale = Vector3.one;
		}
		// Init runs on every call, even when the widget was already loaded.
		uiGameStart.Init();

		// Championship takes priority; the thema-run result screen loads only when the game is not
		// a championship.
		if(GamePlay.instance.IsChampionShip() == true)
		{
			if(uiResultChamp == null)
			{
				uiResultChamp = ResourceManager.instance.LoadResource<UIResultChampionship>("UIResult/UIResultChampionship");
				uiResultChamp.transform.parent = UIGamePlayBase.instance.pnlDepth31;
				uiResultChamp.transform.localPosition = Vector3.zero;
				uiResultChamp.transform.localScale = Vector3.one;
			}
		}
		else if(GamePlay.instance.IsThemaRunMode() == true)
		{
			if(uiResultThemaRun == null)
			{
				uiResultThemaRun = ResourceManager.instance.LoadResource<UIResultThemaRun>("UIResult/UIResultThemaRun");
				uiResultThemaRun.transform.parent = UIGamePlayBase.instance.pnlDepth31;
				uiResultThemaRun.transform.localPosition = Vector3.zero;
				uiResultThemaRun.transform.localScale = Vector3.one;
			}
		}
	}
	public void Refresh()
	{
		if(playerNames != null)
		{
			for(int i = 1; i < playerNames.Count; i++)
			{
				if(playerNames[i].gameObject.activeSelf == true)
				{
					playerNames[i].Refresh();
				}
			}
		}
	}
	public void SetWaitingInfo()
	{
		if(uiWaitingInfo == null)
		{
			uiWaitingInfo = ResourceManager.instance.LoadResource<UIGameWaitingInfo>("UIInGame/UIGameWaitingInfo");
			uiWaitingInfo.transform.parent = UIGamePlayBase.instance.pnlDepth31;
			uiWaitingInfo.transform.localPosition = Vector3.zero;
			uiWaitingInfo.transform.localScale = Vector3.one;
		}
		uiWaitingInfo.Init();
	}
	public void SetPlayerName(int index_p, string playerName_p, string playerNickName_p)
	{
		// playerNames exists only after a multiplayer Init, and a negative index passes this check
		// and then throws from the indexer.
		if(playerNames.Count > index_p && playerNames[index_p] != null)
		{
			playerNames[index_p].SetPlayer(playerName_p, playerNickName_p);
		}
	}
	public void HidePlayerName(int index_p)
	{
		if(playerNames.Count > index_p && playerNames[index_p] != null)
		{
			playerNames[index_p].Hide();
		}
	}
	public void ShowGameStart()
	{
		// OnCompleteGameStart is handed to Open as the completion callback.
		uiGameStart.Open(OnCompleteGameStart);
	}
	private void OnCompleteGameStart()
	{
		if(playerNames != null)
		{
			for(int i = 0; i < playerNames.Count; i++)
			{
				playerNames[i].Show();
			}
		}
	}
	public void ShowGameResult()
	{
		// Opens every result screen that has been loaded, so one loaded by an earlier Init in
		// another mode would open too.
		if(uiResultChamp != null)
		{
			uiResultChamp.Open();
		}
		if(uiResultThemaRun != null)
		{
			uiResultThemaRun.Open();
		}
		if(playerNames != null)
		{
			for(int i = 1; i < playerNames.Count; i++)
			{
				playerNames[i].gameObject.SetActive(false);
			}
		}
	}
	public void HideGameResult()
	{
		if(uiResultChamp != null)
		{
			uiResultChamp.Close();
		}
		if(uiResultThemaRun != null)
		{
			uiResultThemaRun.Close();
		}
	}
}
