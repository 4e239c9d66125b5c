/*
 * Plays the clear-bonus banner as a timed sequence. Two panels slide in, the bonus score counts
 * up, and then the panels slide out while an NPC scales in, plays and scales out. StartDisplay
 * sets the schedule. Refresh, while the object is active, advances one step whenever GamePlay.time
 * passes the next step time, and hides everything 3.5 s after the start. The step number selects
 * both what NextStep starts and what RenderBodyPos draws on each refresh.
 */
using UnityEngine;
using System.Collections;

public class UIGameClearBonus : UIGameObject {
	public GameObject body;
	public GameObject body_02;

	Vector3 bodyPos = new Vector3(0, 0, 0);
	Vector3 bodyPos_02 = new Vector3(0, -13.3f, 0);

	int step = 0;
	
	public UILabel lblClearBonusScore;
	public UILabel lblClearBonusPercent;
	public CharacterAnimation tmpNpc;

	float startDisplayTime;
	float nextStepDisplayTime;
	float endDisplayTime;
	
	GameTimeObject displayTimeObject = new GameTimeObject();
	GameTimeObject displayTimeObject_02 = new GameTimeObject();
	float bonusScore;

	Vector3 initBodyPos = new Vector3(-450.0f, 0, 0);
	Vector3 initBodyPos_02 = new Vector3(-290.0f, -13.3f, 0);

	Vector3 npcScaleVecter;
	float npcScaleValue;

	protected override void OnDestroy(){
		base.OnDestroy();
		this.lblClearBonusScore = null;
		this.lblClearBonusPercent = null;
	}

	public void Init(){
		base.Init();
		tmpNpc.Init();
	}
	
	/// <summary>
	/// Example: a percent of 0.25 shows "+25%". Step 0 starts at once, steps 1 to 5 follow at start
	/// +0.1, +0.2, +2.2, +2.24 and +2.31 s, and the banner hides at +3.5 s.
	/// </summary>
	public void StartDisplay(float bonusScore_p, float bonusPecent_p){
		this.bonusScore = bonusScore_p;
		this.body.transform.localPosition = initBodyPos;
		this.body_02.transform.localPosition = initBodyPos_02;
		SetActive(true);
		this.lblClearBonusScore.text = string.Empty;
		this.lblClearBonusPercent.text = string.Format("+{0}%", Mathf.RoundToInt(bonusPecent_p * 100));

		this.startDisplayTime = GamePlay.time;
		this.nextStepDisplayTime = this.startDisplayTime + 0.1f;
		this.endDisplayTime = this.startDisplayTime + 3.5f;

		this.tmpNpc.gameObject.SetActive(true);
		this.tmpNpc.StartAnimation("appear", true);

		npcScaleVecter = GamePlay.vec3One;
		npcScaleValue = 0;
		StartCoroutine(NPCAppear_ScaleUP_Process());

		// Starting from -1 makes the NextStep call below enter step 0 right away.
		step = -1;
		NextStep();
	}
	
	public void Refresh(){
		if(!gameObject.activeSelf){return;}
		base.Refresh();
		
		RenderBodyPos();
		
		if(this.nextStepDisplayTime <= GamePlay.time){
			NextStep();
		}

		// This check runs after the step check, so at the end time the step is reset to -1 and the
		// object deactivated in the same refresh.
		if (this.endDisplayTime <= GamePlay.time) {
			step = -1;
			SetActive (false);
		}

		NPC_AnimationProcess();
	}
	
	void NextStep(){
		// Capped at step 5, so once the last step has started, Refresh keeps calling in but
		// nothing restarts.
		if(step >= 5){return;}
		
		step ++;
		
		switch(step){
		case 0 :
			// The body slides in from x -450 by 405; step 1 then pins it at -45, the same end
			// point.
			displayTimeObject.StartTime(0.1f, 405f, -450f);
			break;
		case 1 :
			this.bodyPos.x = -45f;
			body.transform.localPosition = bodyPos;
			// The second panel slides from -290 by 332, ending at 42, which step 2 pins.
			displayTimeObject.StartTime(0.1f, 332, -290f);
			nextStepDisplayTime += 0.1f;
			break;
		case 2 :
			this.bodyPos_02.x = 42f;
			body_02.transform.localPosition = bodyPos_02;
			// The score label counts linearly from 0 up to the bonus score over 0.4 s, and the
			// step holds for 2 s so the final number stays readable.
			displayTimeObject.StartTime(0.4f, bonusScore, 0);
			nextStepDisplayTime += 2f;
			break;
		case 3 :
			// The second panel slides back from 42 by -332 to -290; step 4 keeps drawing this same
			// motion.
			displayTimeObject.StartTime(0.1f, -332, 42f);
			nextStepDisplayTime += 0.04f;
			break;
		case 4 :
			StartCoroutine(NPCAppear_ScaleDown_Process());
			nextStepDisplayTime += 0.07f;
			break;
		case 5 :
			// The body leaves from -45 by -525, ending at -570.
			displayTimeObject.StartTime(0.1f, -525, -45);
			nextStepDisplayTime += 0.11f;
			break;
		}
	}
	
	void RenderBodyPos(){
		switch(step){
		case 0:
			bodyPos.x = displayTimeObject.GetEaseInValue();
			body.transform.localPosition = bodyPos;
			break;
		case 1:
			bodyPos_02.x = displayTimeObject.GetEaseInValue();
			body_02.transform.localPosition = bodyPos_02;
			break;
		case 2:
			lblClearBonusScore.text = string.Format("+{0}", Util.GetCommaString(displayTimeObject.GetLinearValue()));
			break;
		case 3:
		case 4:
			bodyPos_02.x = displayTimeObject.GetEaseInValue();
			body_02.transform.localPosition = bodyPos_02;
			break;
		case 5:
			bodyPos.x = displayTimeObject.GetEaseInValue();
			body.transform.localPosition = bodyPos;
			break;
		}
	}

	IEnumerator NPCAppear_ScaleUP_Process()
	{
		// Scales the NPC from 0 to 20 over 0.15 s, then sets exactly 20 in case the last frame
		// fell short.
		this.displayTimeObject_02.StartTime(0.15f, 20f, 0);
		while(!this.displayTimeObject_02.IsEndTime())
		{
			npcScaleValue = this.displayTimeObject_02.GetLinearValue();
			npcScaleVecter = npcScaleValue * GamePlay.vec3One;
			this.tmpNpc.transform.localScale = npcScaleVecter;
			yield return null;
		}
		npcScaleValue = 20f;
		npcScaleVecter = npcScaleValue * GamePlay.vec3One;
		this.tmpNpc.transform.localScale = npcScaleVecter;
	}

	IEnumerator NPCAppear_ScaleDown_Process()
	{
		// Shares displayTimeObject_02 with the scale-up; it starts at step 4, long after the 0.15
		// s scale-up has ended.
		this.displayTimeObject_02.StartTime(0.2f, -20f, 20f);
		while(!this.displayTimeObject_02.IsEndTime())
		{
			npcScaleValue = this.displayTimeObject_02.GetLinearValue();
			npcScaleVecter = npcScaleValue * GamePlay.vec3One;
			this.tmpNpc.transform.localScale = npcScaleVecter;
			yield return null;
		}
		npcScaleValue = 0;
		npcScaleVecter = npcScaleValue * GamePlay.vec3One;
		this.tmpNpc.transform.localScale = npcScaleVecter;
	}
	
	void NPC_AnimationProcess(){
		// Chains appear into emotion_happy into disappear; disappear is the last animation and
		// starts nothing.
		if(tmpNpc.IsAniEndTime()){
			switch(tmpNpc.GetLastAnimationName()){
			case "appear" :
				tmpNpc.StartAnimation("emotion_happy", true);
				break;
			case "emotion_happy" :
				tmpNpc.StartAnimation("disappear", false);
				break;
			case "disappear" :
				break;
			}			
		}
	}
}
