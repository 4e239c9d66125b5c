/*
 * Drives the boss-stage HUD for one boss type, switching between a main phase and a bonus phase.
 * The main phase shows the regular skill and the bullet gauge; the bonus phase shows the infinite
 * skill and the ride-seconds gauge. Init must run first: it wires both skill widgets to the one
 * shared skill gauge and leaves the panel hidden until Show is called. A phase counter feeds an
 * Animator, which gets a phase integer plus a "once" flag held true for 0.1 s on each change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGameBossInfoF : MonoBehaviour {
	public UIRideGauge rideSecGauge;
	public UIBossFSkill bossFSkill;
	public UIBossFSkill bossFSkill_infinite;
	public UIBossFSkillGauge bossFSkillGauge;
	public UIBossFBulletGauge bossFBulletGauge;
	public GameObject[] effectObjs;
	/// <summary>
	/// Set by Show and cleared by Hide; Refresh does nothing while this is false.
	/// </summary>
	bool isActivated = false;//열린 상태인가???

	public GameObject uiPhase;
	public GameObject uiBonusPhaseIcon_01;
	public GameObject uiBonusPhaseIcon_02;
	public GameObject uiPhaseIcon;
	public UISprite sprPhaseIcon;
	Vector3 phaseIconPos = GamePlay.vec3Zero;
	Vector3 phaseIconScale = GamePlay.vec3One;
	/// <summary>
	/// Five x slots for the phase icon; Init places the icon on the first one.
	/// </summary>
	float[] uiPhasePosX = {-180.5f, -90.0f, 0, 90.0f, 180.5f};
	int phase=0;
	public Animator phaseAni;
	float startPosX;
	float endPosX;
	GameTimeObject phaseTimeObject = new GameTimeObject();

	void OnDestroy(){
		this.rideSecGauge = null;
		this.bossFSkill = null;
		this.bossFSkillGauge = null;

		if (this.effectObjs != null) {
			for (int i = 0; i < this.effectObjs.Length; i++) {
				this.effectObjs[i] = null;
			}
		}
	}

	public void Init(){
		// Both skill widgets share bossFSkillGauge, so the gauge is handed to them before the
		// gauge's own Init runs.
		this.bossFSkill.Init (this.bossFSkillGauge);
		this.bossFSkill_infinite.Init (this.bossFSkillGauge);
		this.bossFSkillGauge.Init();
		this.bossFSkill.Hide ();
		this.bossFSkill_infinite.Hide ();

		this.bossFBulletGauge.Init();
		this.rideSecGauge.SetBonusMode(true);
		this.rideSecGauge.HideRideGague();

		phaseIconPos.x = uiPhasePosX[0];
		this.uiPhaseIcon.transform.localPosition = phaseIconPos;
		// The Animator must sit on this same object, or phase changes have no animator to drive.
		phaseAni = GetComponent<Animator>();
		Hide();
	}

	public void ShowBonusPhaseUI(){
		this.bossFSkill.Hide ();
		this.bossFSkill_infinite.Show ();
		this.bossFBulletGauge.Hide ();
		this.rideSecGauge.ShowRideGague();
	}

	public void HideBonusPhaseUI(){
		this.bossFSkill_infinite.Hide ();
		this.bossFSkillGauge.Hide ();
		this.rideSecGauge.HideRideGague();
	}

	public void ShowMainPhaseUI(){
		this.bossFSkill.Show ();
		this.bossFSkill_infinite.Hide ();
		this.bossFSkillGauge.Hide ();
		this.bossFBulletGauge.StartShow();
	}

	public void HideMainPhaseUI(){
		this.bossFSkill.Hide ();
		this.bossFBulletGauge.Hide ();
		this.rideSecGauge.HideRideGague();
	}

	public void ShowBossHpGauge(){
	}

	public void ShowRideSecGauge(){
		this.rideSecGauge.gameObject.SetActive(true);
	}

	public void HideRideSecGauge(){
		this.rideSecGauge.gameObject.SetActive(false);
	}

	public void Show(){
		isActivated = true;

		gameObject.SetActive(true);

		ShowBossHpGauge();
	}

	public void Hide(){
		isActivated = false;

		gameObject.SetActive(false);
	}

	public void ShowSkillGuage(){
		this.bossFSkill.Show();
		
		this.bossFSkill.StartPossibleBossERideSkill();
	}

	public void HideSkillGuage(){
		this.bossFSkill.ClearBossERideSkill ();
		this.bossFSkill.Hide();
	}

	public void Refresh(){
		if(!isActivated) {return;}

		this.rideSecGauge.Refresh();
		this.bossFSkill.Refresh();
	}

	public void StartOpeing(){
	}

	public void InitBossFBulletGauge(){
		bossFBulletGauge.InitBullets();
	}

	void Update(){
		// The R key steps the phase through 1, 2, 3, 4, 5 and then back to 1, because at 5 it
		// resets to 0 before the increment.
		if (Input.GetKeyUp (KeyCode.R)){
			if(phase == 5){
				phase = 0;
			}

			phase++;
			StartPhaseChangeAnimation(phase);
		}
	}

	void StartPhaseChangeAnimation(int phase_p){
		phaseAni.SetInteger ("phase", phase);
		// The "once" flag is raised here and lowered by Timer 0.1 s later, so each call gives the
		// Animator a single pulse.
		phaseAni.SetBool("once", true);
		StartCoroutine(Timer());
	}

	IEnumerator Timer(){
		yield return new WaitForSeconds(0.1f);
		phaseAni.SetBool("once", false);
	}

	public void NextPhaseUI(){
		// Increments without the wrap at 5 that Update applies.
		phase++;

		StartPhaseChangeAnimation(phase);
	}
}
