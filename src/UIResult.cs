/*
 * Provides a base for result popups and a battle result screen for a party championship.
 * UIResultBase toggles the object and switches the resolution mode between popup and gameplay on
 * Open and Close, and can scale its 3D cameras' field of view. UIResultBattle's Open hides active
 * players, picks a background by game mode, plays a sound for the local user's grade, and fills
 * the user slots sorted by state and then grade. Its close button loads the lobby scene.
 */
using System.Linq;
using UnityEngine;

public class UIResultBase : MonoBehaviour
{
	public Camera[] result3DCameras = null;

	protected virtual void OnDestroy()
	{
		if (result3DCameras != null)
		{
			for (int i = 0; i < result3DCameras.Length; ++i)
			{
				result3DCameras[i] = null;
			}
		}
	}

	public virtual void Open()
	{
		gameObject.SetActive(true);
		EssentialObjectManager.instance.SetHighPerformanceResolutionMode_GamePlayPopup();
	}

	public virtual void Close()
	{
		gameObject.SetActive(false);
		EssentialObjectManager.instance.SetHighPerformanceResolutionMode_GamePlay();
	}

	/// <summary>
	/// Sets every camera to 60 degrees times the UI scale rate, so a rate of 1.2 gives 72;
	/// result3DCameras must be assigned before this is called.
	/// </summary>
	protected void Refresh3DCamearasFOV()
	{
		for (int i = 0; i < result3DCameras.Length; ++i)
		{
			result3DCameras[i].fieldOfView = 60f * EssentialObjectManager.instance.GetUiScaleFromDefaultRate();
		}
	}
}

public class UIResultBattle : UIResultBase
{
	public UIResultBattleUser[] users;
	public UILabel LblTitleText;
	public UISprite sprBackGround;
	public UICustomButton btnClose;
	public UILabel LblClose;

	/// <summary>
	/// When isTest is true, Open skips turning off the pause camera effect and hiding players.
	/// </summary>
	bool isTest;
	bool isPlaySound;

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (users != null)
		{
			for (int i = 0; i < users.Length; ++i)
				users[i] = null;
		}
		LblTitleText = null;
		sprBackGround = null;
		btnClose = null;
		LblClose = null;
	}

	private void Start()
	{
		btnClose.SetDelegateOnClick(OnClickClose);
	}

	public override void Open()
	{
		base.Open();

		// Reset on every Open, so the grade sound plays once per Open.
		isPlaySound = false;

		if (!isTest)
		{
			if (UIGamePlayBase.instance.uiCommon != null)
				UIGamePlayBase.instance.uiCommon.cameraGamePauseEffect.enabled = false;
        
			for (int i = 0; i < GamePlay.instance.players.Count; ++i)
			{
				if (GamePlay.instance.players[i] != null && GamePlay.instance.players[i].IsActivated())
					GamePlay.instance.players[i].Hide();
			}
		}

		// In any mode other than these three, the background sprite stays unchanged.
		if (GamePlay.instance.IsSpeedRunMode())
		{
			sprBackGround.spriteName = "Ingame_Guild_Bg_SpeedRun";
        }
		else if (GamePlay.instance.IsSurvivorMode())
		{
			sprBackGround.spriteName = "Ingame_Guild_Bg_Survival";
        }
		else if (GamePlay.instance.IsHuntingMode())
		{
			sprBackGround.spriteName = "Ingame_Guild_Bg_Hunting";
        }
		
		if (!isPlaySound)
		{
			isPlaySound = true;

			// Looks up the local user's entry by userID. Grades 0 to 3 play the first- to
			// fourth-place sounds, and any other grade plays nothing.
			if (GameData.championshipPartyPlayerDatas[WebServer.instance.userID].grade == 0)
			{
				GamePlay.instance.audioManager.PlaySound("SFX_GUILD_RESULT_1ST");
			}
			else if (GameData.championshipPartyPlayerDatas[WebServer.instance.userID].grade == 1)
			{
				GamePlay.instance.audioManager.PlaySound("SFX_GUILD_RESULT_2ND");
			}
			else if (GameData.championshipPartyPlayerDatas[WebServer.instance.userID].grade == 2)
			{
				GamePlay.instance.audioManager.PlaySound("SFX_GUILD_RESULT_3RD");
			}
			else if (GameData.championshipPartyPlayerDatas[WebServer.instance.userID].grade == 3)
			{
				GamePlay.instance.audioManager.PlaySound("SFX_GUILD_RESULT_4TH");
			}
		}

		RefreshUserInfo();
	}

	public void RefreshUserInfo()
	{
		// Sorts by state and then grade, and collects every grade in that order so each slot is
		// initialized with the full list.
		ChampionshipPartyPlayerData[] datas = GameData.championshipPartyPlayerDatas.Values.OrderBy(
			data => data.state).ThenBy(
			data => data.grade).ToArray();

		int[] grades = new int[datas.Length];
		for (int i = 0; i < grades.Length; ++i)
			grades[i] = datas[i].grade;

		// Slots past the end of the data, or with a null entry, get UserPlaying instead of Init.
		for (int i = 0; i < users.Length; ++i)
		{
			if (datas.Length > i && datas[i] != null)
			{
				users[i].Init(datas[i], grades);
			}
			else
			{
				users[i].UserPlaying();
			}
		}
	}

	/// <summary>
	/// Leaves the result screen by loading the lobby with the normal loading type.
	/// </summary>
	void OnClickClose(GameObject go)
	{
		SceneManager.instance.LoadLobbyScene(SceneManager.LOADING_TYPE.NORMAL);
	}
}
