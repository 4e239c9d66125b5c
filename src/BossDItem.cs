/*
 * Drives an item that flies from its spot to a point beside the boss, recovers the boss, plays hit
 * effects and then deactivates itself. Init places it, caches the player and the boss (also as
 * BossD, for its berserk step and effect anchors) and shows the item sprite;
 * StartBossAttackProcess runs the flight coroutine.
 */
using UnityEngine;
using System.Collections;

public class BossDItem : FieldObject
{
	private FieldHitBox hitbox;

	private Player targetPlayer;
	private BossCommon targetBoss;
	private BossD bossD;

	public TrailRenderer trailRenderer;

	private bool isAlive;
	private bool isAppearing;
	
	private Vector3 flipVec = new Vector3(-1f, 1f, 1f);

	public GameObject itemObj;
	public tk2dSpriteAnimator itemSprite;

	private bool lastAttack;

	private float startBossAttackTime;
	private float endBossAttackTime;
	private float waitingStartTime;
	private float waitingEndTime;
	private float totalBossAttackSec = 0.27f;
	private Vector3 startBossAttackPos = new Vector3();
	private Vector3 endBossAttackPos = new Vector3();

	private float waitingSec;

	private float calculatePos_x;

	public void Init( float x_p, float y_p, float dx_p, Item.TYPE itemType_p)
	{
		Init();
		
		hitbox = new FieldHitBox();
		// A 1.5-unit box on each side; itemObj is hidden when the type is NONE.
		hitbox.SetBoxRange (1.5f, 1.5f, 1.5f, 1.5f);
		SetX(x_p);
		SetY(y_p);
		targetPlayer = GamePlay.instance.players[0];
		targetBoss = GameObjectManager.instance.GetBoss();

		bossD = GameObjectManager.instance.GetBoss () as BossD;

		if (itemType_p != Item.TYPE.NONE) 
		{
			itemObj.SetActive (true);
			SetItemSprite(itemType_p);
		} 
		else
		{
			itemObj.SetActive (false);
		}
	}

	void SetItemSprite(Item.TYPE itemType_p)
	{
		string spriteName = string.Empty;

		switch (itemType_p) 
		{
		case Item.TYPE.COIN1:
			spriteName = "coin1";
			break;
		case Item.TYPE.COIN4:
			spriteName = "coin4";
			break;
		case Item.TYPE.RUBY:
			spriteName = "ruby";
			break;
		case Item.TYPE.CRYSTAL:
			spriteName = "crystal";
			break;
		}

		itemSprite.Play (spriteName);

	}

	public void StartBossAttackProcess()
	{
		// Clears the trail so it shows no streak from an earlier position. The restart by name
		// prevents two flights at once.
		trailRenderer.Clear ();
		StopCoroutine ("BossAttackProcess");
		StartCoroutine ("BossAttackProcess");
	}

	IEnumerator BossAttackProcess()	
	{
		// Waits one frame before sampling the start position.
		yield return null;
		totalBossAttackSec = 0.27f;
		startBossAttackTime = GamePlay.time;
		endBossAttackTime = startBossAttackTime + totalBossAttackSec;
		startBossAttackPos.x = GetX ();
		startBossAttackPos.y = GetY ();

		// The offset shrinks as the boss grows; any other step keeps the last value.
		switch (bossD.GetBerserkStep ()) 
		{
		case 0:
			calculatePos_x = 3f;
			break;
		case 1:
			calculatePos_x = 2.5f;
			break;
		case 2:
			calculatePos_x = 2f;
			break;
		default:
			break;
		}


		while (GamePlay.time <= endBossAttackTime)
		{
			// The target is recomputed every frame so the flight tracks the moving boss. At step 0
			// with boss x 100, the end x is 98 and the end y is boss y - 2; easeOut spans the 0.27
			// s.
			endBossAttackPos.x = targetBoss.GetX () - 5 + calculatePos_x;
			endBossAttackPos.y = targetBoss.GetY() - 2f;
			SetX (MathDatas.easeOut (GamePlay.time - startBossAttackTime, startBossAttackPos.x, endBossAttackPos.x - startBossAttackPos.x, 0f, totalBossAttackSec));
			SetY (MathDatas.easeOut (GamePlay.time - startBossAttackTime, startBossAttackPos.y, endBossAttackPos.y - startBossAttackPos.y, 0f, totalBossAttackSec));

			RenderPos ();
			yield return null;
		}

		// After arrival, the hit effect appears at fx_01 - 5, fx_02 - 5.5 or boss x - 3 depending
		// on the step, moving at the player's speed.
		targetBoss.Recovery (0.5f);
		GamePlay.instance.audioManager.PlaySound ("SFX_EFFECT_BOSS_NEM_ATTACK");
		switch (bossD.GetBerserkStep()) 
		{
		case 0:
			GameGlobalEffectManager.instance.StartModeEffect (0, bossD.GetFxPos01().position.x - 5, bossD.GetFxPos01().position.y - 2f).SetMoving(targetPlayer.GetNowSpeed(), 0);
			break;
		case 1:
			GameGlobalEffectManager.instance.StartModeEffect (0, bossD.GetFxPos02().position.x - 5.5f, bossD.GetFxPos02().position.y - 2f).SetMoving(targetPlayer.GetNowSpeed(), 0);
			break;
		case 2:
			GameGlobalEffectManager.instance.StartModeEffect (0, targetBoss.GetX() - 3, targetBoss.GetY() - 2f).SetMoving(targetPlayer.GetNowSpeed(), 0);
			break;
		default:
			break;
		}
		UIGamePlayBase.instance.uiBossD.bossInfo.StartThunderEffect ();

		waitingStartTime = GamePlay.time;
		// Lingers 0.15 s, then deactivates.
		waitingEndTime = waitingStartTime + 0.15f; 
		while (GamePlay.time <= waitingEndTime)
		{
			yield return null;
		}

		SetActive (false);
	}
}
