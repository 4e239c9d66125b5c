/*
 * Builds and drives the in-game HUD for a guild match. Init loads each UI piece once under
 * UIGamePlayBase panels and reuses it on later calls; name labels and rank icons are cloned from
 * the first one loaded. Refresh updates names and info each frame. RefreshRank stores the rank
 * array that the off-camera checks read, then shows or hides the rank icons. AddPicoPoint turns an
 * item code into points and adds them to the local user's party data, or to a local counter in
 * test play, then starts the floating display. The Show methods open the start, finish and result
 * screens in turn.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class UIGamePlayGuild
{
	public UIGameGuildInfo uiGameGuildInfo;
	public UIGameGuildPico uiGameGuildPico;

	public UIGameFinish uiGameFinish;

	public UIGameWaitingInfo uiWaitingInfo;
	public List<UIPlayerName> playerNames;

	public List<UIGameGuildRankIcon> playerRanksFront;
	public List<UIGameGuildRankIcon> playerRanksBack;

	public UIGameStart uiGameStart;
	public UIResultGuildSpeedRun uiResultGuildBattle;

	private int playerCount;
	/// <summary>
	/// Indexed by player; each entry holds that player's rank, with rank 0 first (see
	/// GetRankPlayer). It is null until RefreshRank first runs.
	/// </summary>
	private int[] rankList;

	private Vector3 viewPointBack;
	private Vector3 viewPointFront;

	public void OnDestroy()
	{
		uiGameGuildInfo = null;
		uiGameGuildPico = null;
		uiGameFinish = null;
		uiWaitingInfo = null;

		if(playerNames != null)
		{
			for(int i = 0; i < playerNames.Count; i++)
			{
				playerNames[i] = null;
			}
			playerNames.Clear();
		}

		if(playerRanksFront != null)
		{
			for(int i = 0; i < playerRanksFront.Count; i++)
			{
				playerRanksFront[i] = null;
			}
			playerRanksFront.Clear();
		}

		if(playerRanksBack != null)
		{
			for(int i = 0; i < playerRanksBack.Count; i++)
			{
				playerRanksBack[i] = null;
			}
			playerRanksBack.Clear();
		}

		uiGameStart = null;
		uiResultGuildBattle = null;
	}

	/// <summary>
	/// UIGameplay에서 필요한것 이런식으로 있어야함. 길드전은 이런식으로 해놓기로함. 
	/// </summary>
	public void Init()
	{
		if(uiGameGuildInfo == null)
		{
			uiGameGuildInfo = ResourceManager.instance.LoadResource<UIGameGuildInfo>("UIInGame/UIGameGuildInfo");

			uiGameGuildInfo.transform.parent = UIGamePlayBase.instance.pnlDepth10.transform;
			uiGameGuildInfo.transform.localPosition = new Vector3(0f, 277f, 0f);
			uiGameGuildInfo.transform.localScale = GamePlay.vec3One;
			uiGameGuildInfo.Init();
		}

		// The pico HUD exists only in this mode; the methods that use it check for null.
		if(GamePlayData.readyPlayMode == "PicopicoMultiMode")
		{
			if(uiGameGuildPico == null)
			{
				uiGameGuildPico = ResourceManager.instance.LoadResource<UIGameGuildPico>("UIInGame/UIGameGuildPico");
				
				uiGameGuildPico.transform.parent = UIGamePlayBase.instance.pnlDepth10.transform;
				uiGameGuildPico.transform.localPosition = new Vector3(0f, 277f, 0f);
				uiGameGuildPico.transform.localScale = GamePlay.vec3One;
				uiGameGuildPico.Init();
			}
		}

		// In test play Init returns here, so the finish, waiting, name, rank, start and result
		// objects stay null.
		if(GameData.instance.IsTestPlay() == true)
		{
			return;
        }

		if (uiGameFinish == null)
		{
			uiGameFinish = ResourceManager.instance.LoadResource<UIGameFinish>("UIInGame/UIGameFinish");
			
			uiGameFinish.transform.parent = UIGamePlayBase.instance.pnlDepth31.transform;
			uiGameFinish.transform.localPosition = GamePlay.vec3Zero;
			uiGameFinish.transform.localScale = GamePlay.vec3One;
			uiGameFinish.Init();
		}

		if(uiWaitingInfo == null)
		{
			uiWaitingInfo = ResourceManager.instance.LoadResource<UIGameWaitingInfo>("UIInGame/UIGameWaitingInfo");

			uiWaitingInfo.transform.parent = UIGamePlayBase.instance.pnlDepth31;
			uiWaitingInfo.transform.localPosition = GamePlay.vec3Zero;
			uiWaitingInfo.transform.localScale = GamePlay.vec3One;
		}
		// Init runs on each call, including when the object was reused.
		uiWaitingInfo.Init();

		// Player Name
		if(playerNames == null)
		{
			playerNames = new List<UIPlayerName>();
		}
		// Grows the list to the party size and never shrinks it. With 4 players, the first label
		// is loaded and 3 clones of playerNames[0] are added.
		while (playerNames.Count < GameData.championshipPartyPlayerDatas.Count)
		{
			UIPlayerName uiPlayerName = null;
			
			if(playerNames.Count > 0)
			{
				uiPlayerName = MonoBehaviour.Instantiate(playerNames[0]);
			}
			else
			{
				uiPlayerName = ResourceManager.instance.LoadResource<UIPlayerName>("UIInGame/UIPlayerName");
			}

			uiPlayerName.gameObject.transform.parent = UIGamePlayBase.instance.pnlDepth10;
			uiPlayerName.gameObject.transform.localPosition = Vector3.zero;
			uiPlayerName.gameObject.transform.localScale = Vector3.one;
			
			playerNames.Add(uiPlayerName);
		}

		for(int i = 0; i < playerNames.Count; i++)
		{
			playerNames[i].Init();
		}

		if(playerRanksBack == null)
		{
			playerRanksBack = new List<UIGameGuildRankIcon>();
		}
		if(playerRanksFront == null)
		{
			playerRanksFront = new List<UIGameGuildRankIcon>();
		}

		if(GamePlay.instance.IsSpeedRunMode() == true)
		{
			// Each pass adds one left-anchored back icon and one right-anchored front icon. Both
			// are copies of playerRanksBack[0], so on the first pass the front icon clones the
			// icon that was just loaded. The loop stops at three pairs.
			while (playerRanksBack.Count < 3)
			{
				UIGameGuildRankIcon uiPlayerRank = null;
				
				if(playerRanksBack.Count > 0)
				{
					uiPlayerRank = MonoBehaviour.Instantiate(playerRanksBack[0]);
				}
				else
				{
					uiPlayerRank = ResourceManager.instance.LoadResource<UIGameGuildRankIcon>("UIInGame/UIGameGuildRankIcon");
				}
				
				uiPlayerRank.gameObject.transform.parent = UIGamePlayBase.instance.anchorLeft_Depth10.transform;
				uiPlayerRank.gameObject.transform.localPosition = new Vector3(20f, -85f, 0f);
				uiPlayerRank.gameObject.transform.localScale = Vector3.one;
				
				playerRanksBack.Add(uiPlayerRank);

				uiPlayerRank = MonoBehaviour.Instantiate(playerRanksBack[0]);

				uiPlayerRank.gameObject.transform.parent = UIGamePlayBase.instance.anchorRight_Depth10.transform;
				uiPlayerRank.gameObject.transform.localPosition = new Vector3(-20f, -85f, 0f);
				uiPlayerRank.gameObject.transform.localScale = Vector3.one;
				
				playerRanksFront.Add(uiPlayerRank);
			}
			
			for(int i = 0; i < playerRanksBack.Count; i++)
			{
				// The second argument is false for back icons and true for front icons.
				playerRanksBack[i].Init(i, false);
			}

			for(int i = 0; i < playerRanksFront.Count; i++)
			{
				playerRanksFront[i].Init(i, true);
			}
		}
		
		if(uiGameStart == null)
		{
			uiGameStart = ResourceManager.instance.LoadResource<UIGameStart>("UIInGame/UIGameStart");

			uiGameStart.transform.parent = UIGamePlayBase.instance.pnlDepth10;
			uiGameStart.transform.localPosition = Vector3.zero;
			uiGameStart.transform.localScale = Vector3.one;
		}
		uiGameStart.Init();

		if (uiResultGuildBattle == null)
		{
			uiResultGuildBattle = ResourceManager.instance.LoadResource<UIResultGuildSpeedRun>("UIResult/UIResultGuildBattle");

			uiResultGuildBattle.transform.parent = UIGamePlayBase.instance.pnlDepth31;
			uiResultGuildBattle.transform.localPosition = Vector3.zero;
			uiResultGuildBattle.transform.localScale = Vector3.one;
		}
	}



    public void Init_Test()
    {
        if(uiGameGuildInfo != null)
		{
			uiGameGuildInfo.Init();
		}

		testTotalPicoCount = 0;
    }

    public void Refresh()
    {
		if(playerNames != null)
		{
			for(int i = 0; i < playerNames.Count; i++)
			{
				if (playerNames[i].gameObject.activeSelf == true)
				{
					playerNames[i].Refresh();
				}
			}
		}

		if(uiGameGuildInfo != null)
		{
			uiGameGuildInfo.Refresh();
		}

		if(uiGameGuildPico != null)
		{
			uiGameGuildPico.Refresh();
		}
    }

	public void RefreshRank(int[] rankList_p)
	{
		rankList = rankList_p;

		if(uiGameGuildInfo != null)
		{
			// Only entry 0 of the rank array reaches the info panel.
			uiGameGuildInfo.RefreshRank(rankList[0]);
		}

		if(playerRanksFront != null)
		{
			int outCameraCount = CheckFrontOutCameraPlayerCount();

			for(int i = 0; i < playerRanksFront.Count; i++)
			{
				// A count of 0 means no player was found off screen on that side, so every icon on
				// that side is hidden.
				if(outCameraCount != 0)
				{
					playerRanksFront[i].Refresh(i, outCameraCount);
				}
				else
				{
					playerRanksFront[i].Hide();
				}
			}
		}

		if(playerRanksBack != null)
		{
			int outCameraCount = CheckBackOutCameraPlayerCount();

			for(int i = 0; i < playerRanksBack.Count; i++)
			{
				if(outCameraCount != 0)
				{
					playerRanksBack[i].Refresh(i, outCameraCount);
				}
				else
				{
					playerRanksBack[i].Hide();
				}
			}
		}
	}

	/// <summary>
	/// Checks ranks 1, 2 and 3 in that order, using a view x of 0 or less, and returns at the first
	/// match: 3 for rank 1, 2 for rank 2, 1 for rank 3. Example: with four players, if rank 1 is at
	/// x = -0.1, the result is 3 without checking the others. Each rank is checked only if the
	/// array is long enough to hold it.
	/// </summary>
	private int CheckBackOutCameraPlayerCount()
	{
		if(rankList.Length > 1)
		{
			viewPointBack = GameCameraManager.instance.GetViewPoint(GamePlay.instance.players[GetRankPlayer(1)].gameObject.transform.position);
			if(viewPointBack.x <= 0)
			{
				return 3;
			}
		}

		if(rankList.Length > 2)
		{
			viewPointBack = GameCameraManager.instance.GetViewPoint(GamePlay.instance.players[GetRankPlayer(2)].gameObject.transform.position);
			if(viewPointBack.x <= 0)
			{
				return 2;
			}
		}
		
		if(rankList.Length > 3)
		{
			viewPointBack = GameCameraManager.instance.GetViewPoint(GamePlay.instance.players[GetRankPlayer(3)].gameObject.transform.position);
			if(viewPointBack.x <= 0)
			{
				return 1;
			}
		}

		return 0;
	}

	/// <summary>
	/// The mirror of the back check, using a view x of 1 or more. It checks rank 2 (needs more than
	/// 3 entries), then rank 1, then rank 0, and returns 3, 2 or 1 for the first match.
	/// </summary>
	private int CheckFrontOutCameraPlayerCount()
	{
		if(rankList.Length > 3)
		{
			viewPointFront = GameCameraManager.instance.GetViewPoint(GamePlay.instance.players[GetRankPlayer(2)].gameObject.transform.position);
			if(viewPointFront.x >= 1)
			{
				return 3;
			}
		}
		
		if(rankList.Length > 2)
		{
			viewPointFront = GameCameraManager.instance.GetViewPoint(GamePlay.instance.players[GetRankPlayer(1)].gameObject.transform.position);
			if(viewPointFront.x >= 1)
			{
				return 2;
			}
		}
		
		if(rankList.Length > 1)
		{
			viewPointFront = GameCameraManager.instance.GetViewPoint(GamePlay.instance.players[GetRankPlayer(0)].gameObject.transform.position);
			if(viewPointFront.x >= 1)
			{
				return 1;
			}
		}

		return 0;
	}

	/// <summary>
	/// Returns the player index whose entry equals the rank. If no entry matches, it returns index
	/// 0, so that player's position is used.
	/// </summary>
	private int GetRankPlayer(int rank_p)
	{
		for(int i =0; i < rankList.Length; i++)
		{
			if(rank_p == rankList[i])
			{
				return i;
			}
		}

		return 0;
	}

	public void SetPlayerName(int index_p, string playerName_p, string playerNickName_p)
	{
		// Indexes beyond the list are ignored.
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
		// 실제 플레이
		if (GameData.instance.IsTestPlay() == true)
		{
			return;
		}
		
		uiGameStart.Open(OnCompleteGameStart);

		if(uiGameGuildInfo != null)
		{
			uiGameGuildInfo.Open();
		}

		if(uiGameGuildPico != null)
		{
			uiGameGuildPico.Open();
		}
	}
	
	private void OnCompleteGameStart()
	{
		// Starts at 1, so the label at index 0 is never shown here.
		for(int i = 1; i < playerNames.Count; i++)
		{
			if(playerNames[i] != null)
			{
				playerNames[i].Show();
			}
		}
	}

	public void ShowGameEnd(bool showFinish_p)
	{
		if(uiGameGuildInfo != null)
		{
			uiGameGuildInfo.StopTimer();
		}

		// The timer stops in every case; the finish banner appears and the info panel hides only
		// when requested.
		if(showFinish_p)
		{
			uiGameFinish.ShowFinish();
			
			if(uiGameGuildInfo != null)
			{
				uiGameGuildInfo.Hide();
			}
		}
	}

	public void ShowGameResult()
	{
		// Hides the finish banner before the result screen opens.
		uiGameFinish.Hide();
		uiResultGuildBattle.Open();
	}

	public float GetPlayTime()
	{
		if(uiGameGuildInfo != null)
		{
			return uiGameGuildInfo.GetLeftSec();
		}

		// Without the info panel the play time is reported as 0.
		return 0;
	}

	private int addPicoPoint;
	private bool isGoldenPico;

	private int testTotalPicoCount;
	/// <summary>
	/// In real play the point value goes into the local user's party entry, and the HUD then shows
	/// that entry's total. In test play it goes into testTotalPicoCount, which is held at 0 or
	/// more: a count of 3 followed by a large PCO_2 (-6) gives 0. Both paths pass whether the value
	/// was positive and start the floating label; PCO_3 also marks it as golden.
	/// </summary>
	public void AddPicoPoint(string code_p, bool bigSize_p, Vector3 worldPos_p)
	{
		addPicoPoint = GetPicoPoint(code_p, bigSize_p);
		isGoldenPico = string.Equals(code_p, "PCO_3");

		if(GameData.instance.IsTestPlay() == false)
		{
			if(GameData.championshipPartyPlayerDatas.ContainsKey(WebServer.instance.userID) == true)
			{
				GameData.championshipPartyPlayerDatas[WebServer.instance.userID].AddPoint(addPicoPoint);
			}

			if(uiGameGuildPico != null)
			{	
				uiGameGuildPico.RefreshPicoPoint(GameData.championshipPartyPlayerDatas[WebServer.instance.userID].point, (addPicoPoint>0));
				uiGameGuildPico.StartDisplayPicoPoint(addPicoPoint, isGoldenPico, bigSize_p, worldPos_p);
			}
		}
		else
		{
			testTotalPicoCount += addPicoPoint;

			if(testTotalPicoCount < 0)
			{
				testTotalPicoCount = 0;
			}
			
			if(uiGameGuildPico != null)
			{
				uiGameGuildPico.RefreshPicoPoint(testTotalPicoCount, (addPicoPoint>0));
				uiGameGuildPico.StartDisplayPicoPoint(addPicoPoint, isGoldenPico, bigSize_p, worldPos_p);
			}
		}
	}

	/// <summary>
	/// Takes 1 from the same point total that pico items add to, then shows the result as hearts.
	/// </summary>
	public void AddHeartPoint()
	{
		if(GameData.championshipPartyPlayerDatas.ContainsKey(WebServer.instance.userID) == true)
		{
			GameData.championshipPartyPlayerDatas[WebServer.instance.userID].AddPoint(-1);

			if(uiGameGuildInfo != null)
			{
				uiGameGuildInfo.RefreshHeart(GameData.championshipPartyPlayerDatas[WebServer.instance.userID].point);
			}
		}
	}

	/// <summary>
	/// PCO_1 gives 1, PCO_2 gives -3 and PCO_3 gives 5; any other code gives 0. Big items double
	/// the value, so a big PCO_3 gives 10.
	/// </summary>
	private int GetPicoPoint(string code_p, bool bigSize_p)
	{
		int addPoint = 0;

		switch(code_p)
		{
		case "PCO_1": addPoint = 1; break;
		case "PCO_2": addPoint = -3; break;
		case "PCO_3": addPoint = 5; break;
		default: addPoint = 0; break;
		}

		if(bigSize_p == true)
		{
			addPoint *= 2;
		}

		return addPoint;
	}

	public void StartTimer()
	{
		// Acts only in speed-run mode, and only when both screens exist and the result screen is
		// not active.
		if(GamePlay.instance.IsSpeedRunMode() == true && uiGameFinish != null && uiResultGuildBattle != null && uiResultGuildBattle.gameObject.activeSelf == false)
		{
			uiGameFinish.StartApproachedWallHurdle();
		}
	}
}
