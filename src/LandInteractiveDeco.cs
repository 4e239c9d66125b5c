/*
 * While enabled, a coroutine sways the decoration through four skew steps. Each step lasts a
 * quarter of a randomly drawn period: easing out to the max values, back, out to the min values,
 * and back. Each frame it also checks whether player 0 just landed near the stored position. If
 * so, it sets isLayDowning, which stops the sway updates, and starts LayDownProcess. The
 * coroutines are started and stopped by name in OnEnable and OnDisable.
 */
using UnityEngine;
using System.Collections;


public class LandInteractiveDeco : MonoBehaviour {

	public bool isCheckPlayerCrashing = true;//(default = true)충돌변화
	public bool isCheckPlayerLanding = true;//(default = true)착지변화
	public SkewController skew;

	public float termSecMin = 1.5f;//횔정 주기(초)
	public float termSecMax = 2.7f;

	public float skewHorMin = -0.1f; //최소 이탈각도
	public float skewHorMax = 0.1f;//최대 이탈각도
	public float skewVerMin = 0.025f; //최소 이탈거리
	public float skewVerMax = -0.025f;//최대 이탈거리


	//진행 내부변수들
	private int motionStep; //모션단계
	private float timeStart; //진행 시작 시각
	private float timeEnd; //진행 종료 시각
	private float timeTotalSec; //총 진행시간(초)
	private float timePartSec; //진행 단계별 소요시간(초)

	//진행중 연산용 내부변수들
	private bool isLayDowning; //눕기 진행 여부
	private Vector3 pos;

	private float skewH; //진행시 각도값
	private float skewV; //진행시 변위값

	private float timeStartLayDown; //눕기 진행 시작 시각
	private float timeEndLayDown; //눕기 진행 종료 시각
	private float timeTotalSecLayDown; //눕기 총 진행시간(초)

	//눕기 진행시 연산용 내부변수들
	private float skewStart;
	private float skewEnd;
	private float tmpPlayerX;
	private float tmpPlayerY;


	// Use this for initialization
	void Start () {
		pos = gameObject.transform.localPosition;
	}

	void OnEnable(){
		StartMotion();
	}

	void OnDisable(){
		StopMotion();
	}

	void StartMotion(){
		StartCoroutine("MotionProcess");
	}
	void StopMotion(){
		StopCoroutine("MotionProcess");
	}


	IEnumerator MotionProcess(){
		// Starting at -1 makes the first SetNextStep land on step 0, which also draws a new
		// period.
		motionStep = -1;
		skewH = 0f; skewV = 0f;
		SetNextStep();

		while(true){
			if(!isLayDowning){
				// Elapsed time fed to the easing calls is measured from the timeStart that
				// SetNextStep sets here.
				if(GamePlay.time >= timeEnd){
					SetNextStep();
				}

				switch(motionStep){
				// Step 3 passes skewHorMin and skewVerMin as start values with their negations as
				// change.
				case 3:
					skew.horizontalSkew = MathDatas.easeIn(GamePlay.time - timeStart, skewHorMin, -skewHorMin, 1f, timePartSec);
					skew.verticalSkew = MathDatas.easeIn(GamePlay.time - timeStart, skewVerMin, -skewVerMin, 1f, timePartSec);
					break;
				case 0:
					skew.horizontalSkew = MathDatas.easeOut(GamePlay.time - timeStart, 0f, skewHorMax, 1f, timePartSec);
					skew.verticalSkew = MathDatas.easeOut(GamePlay.time - timeStart, 0f, skewVerMax, 1f, timePartSec);

					break;
				case 1:
					skew.horizontalSkew = MathDatas.easeIn(GamePlay.time - timeStart, skewHorMax, -skewHorMax, 1f, timePartSec);
					skew.verticalSkew = MathDatas.easeIn(GamePlay.time - timeStart, skewVerMax, -skewVerMax, 1f, timePartSec);
					break;
				case 2:
					skew.horizontalSkew = MathDatas.easeOut(GamePlay.time - timeStart, 0f, skewHorMin, 1f, timePartSec);
					skew.verticalSkew = MathDatas.easeOut(GamePlay.time - timeStart, 0f, skewVerMin, 1f, timePartSec);
					break;
				}

				skew.SetHorizontalSkew();
				skew.SetVerticalSkew();

				CheckLayDown();
			}

			yield return null;
		}
	}

	void SetNextStep(){ //단계 진행값 설정
		motionStep++;
		if(motionStep > 3){
			motionStep = 0;
		}

		// A period is drawn only once per four-step cycle; a draw of 2.0 s gives 0.5 s for each
		// step.
		if(motionStep == 0){
			timeTotalSec = Random.Range(termSecMin, termSecMax);
			timePartSec = timeTotalSec * 0.25f;
		}
		timeStart = GamePlay.time;
		timeEnd = timeStart + timePartSec;
	}

	void StartLayDown(){ //눕기 진행 시작
		isLayDowning = true;
		StartCoroutine("LayDownProcess");
	}

	IEnumerator LayDownProcess(){
		// The lay-down span is fixed at 0.1 s from the current game time.
		timeTotalSecLayDown = 0.1f;
	
		timeStartLayDown = GamePlay.time;
		timeEndLayDown = timeStartLayDown + timeTotalSecLayDown;

		while(true){
			yield return null;
		}

	}

	void CheckLayDown(){
		// Needs GamePlay.instance, a landing flagged by player 0 and a hit in the IsHitPlayer box.
		if(isCheckPlayerLanding && GamePlay.instance != null && GamePlay.instance.players[0].IsJustLand() && IsHitPlayer()){
			StartLayDown();
		}
	}

	bool IsHitPlayer(){
		tmpPlayerX = GamePlay.instance.players[0].GetX();
		tmpPlayerY = GamePlay.instance.players[0].GetY();

		// Strict bounds: 2 units either side in x, and from 2 below to 4 above in y, around the
		// position captured in Start.
		if(pos.x - 2f < tmpPlayerX && tmpPlayerX < pos.x + 2f && pos.y -2f < tmpPlayerY && tmpPlayerY < pos.y + 4f){
			return true;
		}
		return false;
	}
}
