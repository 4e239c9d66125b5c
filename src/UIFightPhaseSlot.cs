/*
 * Shows one slot of a boss fight phase. SetSlot resets the slot's transform, alpha, effects and
 * any running animation, then picks the icon and center color for Fire, Ice or Median. SetOrder
 * toggles effects[4]. SetResult either tints the slot and runs a 0.4-second fly-away animation, or
 * hides the sprites and shows the failure effect for the stored type. effects must hold at least
 * five entries: 0 to 2 are failures per type, 3 is success and 4 is order.
 */
using UnityEngine;
using System.Collections;

public class UIFightPhaseSlot : MonoBehaviour 
{
	#region Inspectors
	public UIPanel pnlSlot;
	public UISprite spColorCenter;
	public UISprite spColorLeft;
	public UISprite spIcon;
	public GameObject[] effects;
	#endregion
	
	#region Privates
	/// <summary>
	/// Stored by SetSlot and read by SetResult to choose the failure effect.
	/// </summary>
	UIGameBossFightPhase.FightSlotType slotType;
	Color colorFire = new Color(0.9450f, 0.2730f, 0.2380f);
	Color colorIce = new Color(0.0000f, 0.6400f, 0.8125f);
	Color colorSuccess = new Color(0.1290f, 0.2110f, 0.3240f);
	Coroutine coSuccess;
	float startTime;
	Vector3 startPos = GamePlay.vec3Zero;
	Vector3 curPos = GamePlay.vec3Zero;
	/// <summary>
	/// World-space target of the success animation, which interpolates transform.position rather
	/// than localPosition.
	/// </summary>
	Vector3 destPos = new Vector3(-43.2f, 0.1f, 0f);
	float curAngle;
	float curFactor;	
	#endregion
	
	#region Methods	
	void OnDestroy()
	{
		pnlSlot = null;
		spColorCenter = null;
		spColorLeft = null;
		spIcon = null;
		
		if(effects != null)
		{
			for(int i = 0; i < effects.Length; i++)
			{
				effects[i] = null;
			}
		}
	}

	public void SetSlot(UIGameBossFightPhase.FightSlotType slotType_p)
	{
		slotType = slotType_p;
		
		gameObject.SetActive(true);
		
		spColorCenter.gameObject.SetActive(true);
		spColorLeft.gameObject.SetActive(false);
		spIcon.gameObject.SetActive(true);
		
		SetOrder(false);
		
		for(int i = 0; i < effects.Length; i++)
		{
			effects[i].SetActive(false);
		}

		// Stops a previous success animation, which would otherwise deactivate this reused slot
		// when it ends.
		if(coSuccess != null)
		{
			StopCoroutine(coSuccess);
			coSuccess = null;
		}
		
		// Undoes the rotation, movement and fade left by a success animation.
		pnlSlot.transform.rotation = Quaternion.Euler(0, 0, 0);
		pnlSlot.transform.localPosition = GamePlay.vec3Zero;
		pnlSlot.transform.localScale = GamePlay.vec3One;
		pnlSlot.alpha = 1;


		switch(slotType_p)
		{
		case UIGameBossFightPhase.FightSlotType.Fire :
			spIcon.spriteName = "Boss05_Icon_FireBall";
			spColorLeft.gameObject.SetActive(false);
			spColorCenter.color = colorFire;
			break;
			
		case UIGameBossFightPhase.FightSlotType.Ice :
			spIcon.spriteName = "Boss05_Icon_IceBall";
			spColorLeft.gameObject.SetActive(false);
			spColorCenter.color = colorIce;
			break;
			
		case UIGameBossFightPhase.FightSlotType.Median :
			spIcon.spriteName = "Boss05_Icon_FireIceBall";
			// Median shows the left sprite beside an ice-colored center.
			spColorLeft.gameObject.SetActive(true);
			spColorCenter.color = colorIce;
			break;
		}
	}

	public void SetOrder(bool isOrder)
	{
		effects[4].SetActive(isOrder);
	}

	public void SetResult(bool isSuccess)
	{
		if(isSuccess)
		{
			spColorLeft.gameObject.SetActive(false);
			spColorCenter.color = colorSuccess;
			
			effects[3].SetActive(true);
			
			// Restarts the animation if a success is reported twice.
			if(coSuccess != null)
			{
				StopCoroutine(coSuccess);
				coSuccess = null;
			}
			
			coSuccess = StartCoroutine(SuccessDirectionProcess());
		}
		else
		{
			spColorLeft.gameObject.SetActive(false);
			spColorCenter.gameObject.SetActive(false);
			spIcon.gameObject.SetActive(false);
			
			switch(slotType)
			{
			case UIGameBossFightPhase.FightSlotType.Fire :
				effects[0].SetActive(true);
				break;
				
			case UIGameBossFightPhase.FightSlotType.Ice :
				effects[1].SetActive(true);
				break;
				
			case UIGameBossFightPhase.FightSlotType.Median :
				effects[2].SetActive(true);
				break;
			}
		}
	}

	/// <summary>
	/// Linear over 0.4 seconds. At 0.2 seconds curFactor is 0.5, so the panel is halfway to destPos
	/// with alpha 0.75 and rotated 180 degrees. The loop exits before curFactor reaches 1, then the
	/// slot hides and a global effect plays at the first player's center.
	/// </summary>
	IEnumerator SuccessDirectionProcess()
	{
		startTime = GamePlay.time;
		curPos = pnlSlot.transform.position;
		
		startPos.x = pnlSlot.transform.position.x;
		startPos.y = pnlSlot.transform.position.y;
		
		curAngle = 0;
		
		while(startTime + 0.4f > GamePlay.time)
		{
			curFactor = (GamePlay.time - startTime) / 0.4f;
			
			curPos.x = startPos.x + (destPos.x - startPos.x) * curFactor;
			curPos.y = startPos.y + (destPos.y - startPos.y) * curFactor;
			
			pnlSlot.transform.position = curPos;		
			pnlSlot.alpha = 1f + -0.5f * curFactor;
			
			pnlSlot.transform.rotation = Quaternion.Euler(0, 0, 360f * curFactor);
			
			yield return null;
		}

		// SetSlot reactivates the slot later.
		gameObject.SetActive(false);
		
		GameGlobalEffectManager.instance.StartModeEffect(9, GamePlay.instance.players[0].GetCenterX(), GamePlay.instance.players[0].GetCenterY(), 1, null);
	}
	#endregion
}
