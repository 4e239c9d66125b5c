/*
 * Shows the combo counter. A panel slides in, holds until the monster combo deadline, nudges out
 * and then slides away, with a short bounce each time the combo grows during the hold.
 * StartDisplay feeds in new counts, and Refresh advances the step when the shared timer ends; step
 * -1 means idle. Fever switches the background sprite and the label colors.
 */
using UnityEngine;

public class UIGameCombo : UIGameObject {
	public GameObject body;
	Vector3 bodyPos = new Vector3(0, 0, 0);
	
	int step = 0;
	
	public UILabel lblCombo;
	public UISprite sprBack;
	UIContinuityLabel comboContinuityLabel;

	float appearScale;
	
	GameTimeObject displayTimeObject = new GameTimeObject();

	bool isComboAnimation = false;
	int comboNum = 0;
	float totalComboAnimationSec = 0.12f;
	
	protected override void OnDestroy(){
		base.OnDestroy();
		this.body = null;
		this.lblCombo = null;
		this.sprBack = null;
		this.comboContinuityLabel = null;
	}
	
	public void Init(){
		base.Init();
		comboContinuityLabel = lblCombo.GetComponent<UIContinuityLabel>();
		comboContinuityLabel.Init();
		step = -1;
		isComboAnimation = false;
	}
	
	public void StartDisplay(int comboNum_p){
		SetActive(true);
		if( GamePlay.instance.players[0].IsComboFever())
		{
			sprBack.spriteName = "fever_bg_01";
			lblCombo.gradientBottom = Util.HexToColor( "FFC600FF" );
			lblCombo.effectColor = Util.HexToColor( "C62127FF" );
			lblCombo.effectColor_Sub = Util.HexToColor( "C62127FF" );
		}
		else
		{
			sprBack.spriteName = "combo_bg_01";
			lblCombo.gradientBottom = Util.HexToColor( "FACBFF" );
			lblCombo.effectColor = Util.HexToColor( "3810C0FF" );
			lblCombo.effectColor_Sub = Util.HexToColor( "3810C0FF" );
		}

		this.comboNum = comboNum_p;
		comboContinuityLabel.SetToScore(comboNum_p);
		// During step 0 the slide-in simply continues with the new count. During step 1 the hold
		// is extended to the new deadline and the bounce replayed. In any other step, including
		// idle, the sequence starts over from step 0.
		if(step == 0){
		}else if(step == 1){
			SetComboTime();
			isComboAnimation = true;
		}else{
			StartStep();
		}
	}
	
	void StartStep(){
		step = -1;
		isComboAnimation = false;
		lblCombo.gameObject.transform.localScale = GamePlay.vec3One;
		lblCombo.transform.transform.localPosition = GamePlay.vec3Zero;
		body.transform.transform.localPosition = GamePlay.vec3Zero;
		NextStep();
	}
	
	public void Refresh(){
		if(step >= 0){
			base.Refresh();
			if(!displayTimeObject.IsEndTime()){
				comboContinuityLabel.RefreshToScoreProcess();
				RenderBodyPos();

				if(isComboAnimation) {
					// The bounce lasts 0.12 s from the timer's start time. The factor 0.017453292
					// turns degrees into radians, so as animTime goes from 0 to 1 the angle goes
					// from 20° to 180°. The label scale runs from 1.27, peaks at 1.8 at 90° and
					// ends at 1, while the label drops from 15 to 0 and the body rises from -5 to
					// 0.
					if(GamePlay.time < displayTimeObject.GetStartTime() + totalComboAnimationSec) {
						float animTime = MathDatas.easeOut(displayTimeObject.GetTimeRate(), 0.0f, 1.0f, 1.0f, 0.12f);
						Vector3 comboVec = GamePlay.vec3One * Mathf.Sin((20+animTime*160) * 0.017453292f);
						lblCombo.gameObject.transform.localScale = GamePlay.vec3One + comboVec * 0.8f;
						lblCombo.transform.transform.localPosition = (Vector3.up * 15f) - Vector3.up * animTime*15.0f;
						body.transform.transform.localPosition = (Vector3.down * 5f) - Vector3.down * animTime*5.0f;
					}
					else {
						lblCombo.gameObject.transform.localScale = GamePlay.vec3One;
						lblCombo.transform.transform.localPosition = GamePlay.vec3Zero;
						body.transform.transform.localPosition = GamePlay.vec3Zero;

						isComboAnimation = false;
					}
				}
			}else{
				NextStep();
			}
		}
	}
	
	void NextStep(){
		step ++;

		if(step < 4){
			switch(step){
			case 0 :
				// Step 0 eases the panel in from x -200 to 0 in 0.1 s.
				displayTimeObject.StartTime(0.1f, 200f, -200f);
				break;
			case 1 :
				// Step 1 lasts until Monster.monsterComboTime, so its length depends on how much
				// combo time is left.
				displayTimeObject.StartTime(Monster.monsterComboTime - GamePlay.time, 1f, 0);
				break;
			case 2 :
				displayTimeObject.StartTime(0.07f, 30f, 0);
				break;
			case 3 :
				// After the 30-unit nudge of step 2, step 3 eases back from 30 to -255.
				displayTimeObject.StartTime(0.1f, -285f, 30f);
				break;
			}
			
			RenderBodyPos();
		}else{
			step = -1;
			displayTimeObject.EndTime();
			// On finishing, the in-play best combo is raised if this run beat it.
			if(GamePlay.instance.monstercombo_inplay < this.comboNum){
				GamePlay.instance.monstercombo_inplay = this.comboNum;
			}
			SetActive(false);
		}
	}
	
	void SetComboTime(){
		displayTimeObject.RestartTime(Monster.monsterComboTime - GamePlay.time);
	}
	
	void RenderBodyPos(){
		switch(step){
		case 1:
		case 3:
			bodyPos.x = displayTimeObject.GetEaseInValue();
			break;
		case 0:
		case 2:
			bodyPos.x = displayTimeObject.GetEaseOutValue();
			break;
		}
		
		body.transform.localPosition = bodyPos;
	}
}
