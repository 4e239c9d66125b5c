/*
 * Drives the end-of-match overlay with three timers: a game-over countdown, a ten-second timer
 * that runs while the local player stays at a wall hurdle, and a five-second timer that runs until
 * the player first jumps. The countdown and hurdle paths can both end in the same retire sequence:
 * EndGameFinishCountDown, a 1.5 s wait, GameEnd, a 0.1 s wait, and then the camera pause effect is
 * switched off. Once the countdown flag is set, the hurdle and jump timers cannot start.
 * Coroutines are started and stopped by string name, so those strings must match the method names
 * exactly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGameFinish : MonoBehaviour {
	public GameObject objFinish;
	public GameObject objCountDown;
	public UILabel lblCountDown;
	public UILabel lblCountDownText;
	public UILabel lblFinish;
	public Animation finishAni;
	
	/// <summary>
	/// Seconds the countdown coroutine runs; ShowGameFinishCountDown sets it before starting the
	/// coroutine that reads it.
	/// </summary>
	float startCountdownTime = 0;
	/// <summary>
	/// Once true, later countdown requests do nothing and the hurdle and jump timers refuse to
	/// start; only Init clears it.
	/// </summary>
	bool isGameFinishCountDown = false;
	bool isApproachedWallHurdle = false;
	bool isJumpCheckPlayer = false;
	bool isGrayScaleEffect = false;

	/// <summary>
	/// Absolute deadline in Time.realtimeSinceStartup, so the countdown does not depend on
	/// Time.timeScale.
	/// </summary>
	float timerEndTime;
	float timerLeftTime;

	private GameTimeObject timeObject = new GameTimeObject();

	private void OnDestroy() {
		objFinish = null;
		objCountDown = null;
		lblCountDown = null;
		lblCountDownText = null;
		lblFinish = null;
		finishAni = null;
	}

	public void Init() {
		startCountdownTime = 0;
		isGameFinishCountDown = false;
		isApproachedWallHurdle = false;
		isGrayScaleEffect = false;
		
		if (GamePlay.instance.IsSurvivorMode()) {
			lblCountDownText.text = TextDataManager.instance.GetText("POPUP_GUILD_BATTLE_SURVIVOR_END_TEXT");
		}
		else {
			lblCountDownText.text = TextDataManager.instance.GetText("POPUP_GUILD_BATTLE_END_TEXT");
		}
	}

	public void ShowFinish() {
		this.gameObject.SetActive(true);
		objFinish.SetActive(false);
		objCountDown.SetActive(false);
		finishAni.Play();
	}
	
	public void ShowGameFinishCountDown(float time_p, bool isGrayScaleEffect_p) {
		// Stops a running hurdle or jump timer first, so it cannot also trigger an end while the
		// countdown runs.
		if (isApproachedWallHurdle) {
			StopCoroutine("ApproachedWallHurdleProcess");
		}
		if (isJumpCheckPlayer) {
			StopCoroutine("JumpCheckPlayerProcess");
		}

		if (!isGameFinishCountDown) {
			isGameFinishCountDown = true;

			this.gameObject.SetActive(true);
			objFinish.SetActive(false);
			objCountDown.SetActive(true);
			
			startCountdownTime = time_p;
			isGrayScaleEffect = isGrayScaleEffect_p;
			StartCoroutine("GameFinishCountDownProcess");
		}
	}

	IEnumerator GameFinishCountDownProcess() {
		// With startCountdownTime 3, the label shows FloorToInt of the time left: 2 until one
		// second passes, then 1, then 0.
		timerEndTime = Time.realtimeSinceStartup + startCountdownTime;
		while (Time.realtimeSinceStartup < timerEndTime) {
			timerLeftTime = timerEndTime - Time.realtimeSinceStartup;
			lblCountDown.text = string.Format("{0:D1}", Mathf.FloorToInt(timerLeftTime));
			yield return null;
		}

		// The gray-scale path runs the full retire sequence, while the other path kills the player
		// directly.
		if (isGrayScaleEffect) {
			EndGameFinishCountDown();

			timeObject.StartTime(1.5f, 1f, 0f);//1.5초후 gray blinn 시작.

			while (!timeObject.IsEndTime()) {
				yield return null;
			}

			GameEnd();
			timeObject.StartTime(0.1f, 1f, 0f); //0.1초후 gray scale 시작

			while (!timeObject.IsEndTime()) {
				yield return null;
			}

			if (UIGamePlayBase.instance.uiCommon != null) { 
				UIGamePlayBase.instance.uiCommon.cameraGamePauseEffect.enabled = false;
			}
		}
		else {
			objCountDown.SetActive(false);
			GamePlay.instance.players[0].MultiPlayerDie(true);
		}
	}

	private void EndGameFinishCountDown() {
		// Shows the finish banner and gray camera shader, sends a retire to the server, marks the
		// local player retired in speed-run party data when an entry exists, and freezes the
		// player with a retire hit stop.
		lblFinish.text = "GAME OVER";

		if (UIGamePlayBase.instance.uiBattle != null) {
			UIGamePlayBase.instance.uiBattle.ShowGameEnd(false);
		}

		objCountDown.SetActive(false);
		objFinish.SetActive(true);

		if (UIGamePlayBase.instance.uiCommon != null) {
			UIGamePlayBase.instance.uiCommon.cameraGamePauseEffect.SetShaderValue("_IsGray", 1);
			UIGamePlayBase.instance.uiCommon.cameraGamePauseEffect.enabled = true;
		}

		SocketManager.instance.SendRetire();

		if (GamePlay.instance.IsSpeedRunMode()) {
			if (GameData.championshipPartyPlayerDatas.ContainsKey(WebServer.instance.userID)) {
				GameData.championshipPartyPlayerDatas[WebServer.instance.userID].SetState(PLAYER_STATE.RETIRE);
			}
		}
		
		GamePlay.instance.players[0].HitStopTrigger(HIT_STOP_MODE.RETIRE, 1f, 0f, true, string.Empty, "front_idle");
	}

	public void StopCountDown() {
		StopCoroutine("GameFinishCountDownProcess");
		StopCoroutine("ApproachedWallHurdleProcess");
	}

	public void Hide() {
		this.gameObject.SetActive(false);
	}

	public void StartApproachedWallHurdle() {
		// The flag keeps a repeat call from restarting the ten-second clock while one is already
		// running.
		if (isGameFinishCountDown) return;

		if (!isApproachedWallHurdle) {
			isApproachedWallHurdle = true;

			this.gameObject.SetActive(true);
			objFinish.SetActive(false);
			objCountDown.SetActive(false);

			StopCoroutine("ApproachedWallHurdleProcess");// 해머,곡괭이에 걸려서 딜레이 타임까지 return 하는 경우 중복 사용되는 현상 제거 위해
			StartCoroutine("ApproachedWallHurdleProcess");
		}
	}

	float endTime;
	float leftTime;
	string preCountDownText = string.Empty;

	IEnumerator ApproachedWallHurdleProcess() {
		// endTime, leftTime and preCountDownText are shared with JumpCheckPlayerProcess. The loop
		// ends early if the player leaves the hurdle.
		endTime = Time.realtimeSinceStartup + 10f;
		preCountDownText = string.Empty;
		while (Time.realtimeSinceStartup < endTime && GamePlay.instance.players[0].IsApproachedWallHurdle()) {
			leftTime = endTime - Time.realtimeSinceStartup;
			// Digits appear only in the last five seconds, and the count sound plays once per
			// digit change: going from 4.9 s to 3.9 s changes "4" to "3", so it plays once.
			if (leftTime <= 5f) {
				if (!objCountDown.activeSelf) {
					objCountDown.SetActive(true);
				}
				lblCountDown.text = string.Format("{0:D1}", Mathf.FloorToInt(leftTime));
				if (preCountDownText != lblCountDown.text) {
					GamePlay.instance.audioManager.PlaySound("SFX_INGAME_COUNT");
				} 
				preCountDownText = lblCountDown.text;
			}
			yield return null;
		}

		// If the player is still at the hurdle here, the ten seconds ran out rather than the
		// player getting past it.
		if (GamePlay.instance.players[0].IsApproachedWallHurdle()) {
			EndGameFinishCountDown();

			timeObject.StartTime(1.5f, 1f, 0f);//1.5초후 gray blinn 시작.
			
			while (!timeObject.IsEndTime()) {
				yield return null;
			}			

			GameEnd();
			timeObject.StartTime(0.1f, 1f, 0f); //0.1초후 gray scale 시작

			while (!timeObject.IsEndTime()) {
				yield return null;
			}
			
			if (UIGamePlayBase.instance.uiCommon != null) { 
				UIGamePlayBase.instance.uiCommon.cameraGamePauseEffect.enabled = false;
			}
		}

		// Keeps the overlay visible if a game-over countdown took over while this timer ran.
		if (!isGameFinishCountDown) {
			Hide();
		}
		isApproachedWallHurdle = false;
	}

	///Jump Start
	public void StartJumpCheckPlayerProcess() {
		if (isGameFinishCountDown) return;
		
		if (!isJumpCheckPlayer) {
			isJumpCheckPlayer = true;
			
			this.gameObject.SetActive(true);
			objFinish.SetActive(false);
			objCountDown.SetActive(false);
			
			StopCoroutine("JumpCheckPlayerProcess");// 해머,곡괭이에 걸려서 딜레이 타임까지 return 하는 경우 중복 사용되는 현상 제거 위해
			StartCoroutine("JumpCheckPlayerProcess");
		}
	}
	
	IEnumerator JumpCheckPlayerProcess() {
		// Waits up to five seconds for GetLastJumpTime to become nonzero. If it is still zero when
		// time runs out, the player dies.
		endTime = Time.realtimeSinceStartup + 5f;
		preCountDownText = string.Empty;
		
		if (!objCountDown.activeSelf) {
			objCountDown.SetActive(true);
		}
		
		while (Time.realtimeSinceStartup < endTime && GamePlay.instance.players[0].GetLastJumpTime() == 0) {
			leftTime = endTime - Time.realtimeSinceStartup;
			
			lblCountDown.text = string.Format("{0:D1}", Mathf.FloorToInt(leftTime));
			if (preCountDownText != lblCountDown.text) {
				GamePlay.instance.audioManager.PlaySound("SFX_INGAME_COUNT");
			} 
			preCountDownText = lblCountDown.text;

			yield return null;
		}
		
		if (GamePlay.instance.players[0].GetLastJumpTime() == 0) {
			GamePlay.instance.players[0].MultiPlayerDie(true);
		}

		Hide();
	}
	///Jump End

	///End Game
	private void GameEnd() {
		// Reports the battle UI play time minus 1.5 s, the length of the wait before each GameEnd
		// call. The value stays 0 when there is no battle UI.
		float playTime = 0f;
		if (UIGamePlayBase.instance.uiBattle != null) {
			UIGamePlayBase.instance.uiBattle.ShowGameEnd(true);

			playTime = UIGamePlayBase.instance.uiBattle.GetPlayTime() - 1.5f;
		}

		GameData.championshipPartyPlayerDatas[WebServer.instance.userID].SetState(PLAYER_STATE.RETIRE, playTime);

		if (GamePlay.instance.audioManager.IsLoopSoundPlaying("SFX_GUILD_SPEEDRUN_BOOSTER")) { //스노우스피드에서 부스터 적용상태에서 포기한 경우,
			GamePlay.instance.audioManager.StopLoopSound();
		}

		// Starts the game-end flow with a 0.1 s delay, after the retire state and play time have
		// been recorded.
		GamePlay.instance.StartGameEnd(false, 0.1f);
	}
}
