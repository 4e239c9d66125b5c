/*
 * Handles a coin, ruby or crystal item that sits in a mouth monster or a boss slot, can become a
 * floating bubble, and is collected by flying to the player. An attached item checks for a player
 * bullet on each of its refresh calls. A hit pays a reward, spawns a bubbled copy at the same spot
 * and hides this one. The bubbled copy flies toward a point near the top of the camera and then
 * drifts with a bobbing animation. Once StartAquire has run, it homes onto the player and is
 * hidden on contact. SetBossSlot and StartAquire share timeObject in their coroutines, so their
 * timed phases must not overlap.
 */
using UnityEngine;
using System.Collections;

public class BossFItem : FieldObject
{
	private FieldHitBox hitBox = new FieldHitBox();
	public GameObject bubbleSprite;
	public tk2dSpriteAnimator itemSprite;
	private Vector3 startAquireEffectPos = new Vector3();
	private Vector3 endAquireEffectPos = new Vector3();
	private float startAquireEffectTime;
	private float endAquireEffectTime;
	private float totalMakeWingStarTime;
	private float totalAquireEffectSec;
	private int value;
	private Animation ani;
	private BossFBullet hitBossFBullet;
	private Player tmpPlayer;
	private float magnetTotalSec;
	private float magnetStartTime;
	private float magnetEndTime;
	private Vector3 magnetStartPos = Vector3.zero;
	private Vector3 magnetMovePos = Vector3.zero;
	private GameTimeObject timeObject = new GameTimeObject();
	private Vector3 tmpVec = new Vector3();
	private BossFMonster parentMonster;
	private bool bubbledRefresh;
	private bool isBubbled;
	private bool isBubbleHit;
	private bool isBossAttached;
	private string itemCode;

	public BossFItem()
	{

	}

	public void Init(string spriteName_p, int value_p, float x_p, float y_p, bool bubbled_p)
	{
		Init ();

		hitBox.SetBoxRange(-1.5f, 1.5f, 1.5f, -1.5f);
		bubbleSprite.SetActive (false);

		itemSprite.Play (spriteName_p);
		itemCode = spriteName_p;

		isBubbled = bubbled_p;
		isBubbleHit = false;
		value = value_p;

		ani = GetComponent<Animation> ();

		transform.localScale = GamePlay.vec3One * 0.75f;

		// Value 1 draws coins at 0.5 and gems at 1, and any other value draws coins at 1 and gems
		// at 2. In both cases a coin is half the size of a gem with the same value.
		if( value == 1 )
		{
			if( spriteName_p == "coin_calculate" ) {
				itemSprite.transform.localScale = GamePlay.vec3One * 0.5f;
			} else {
				itemSprite.transform.localScale = GamePlay.vec3One;
			}
		}
		else
		{
			if( spriteName_p  == "coin_calculate" ) {
				itemSprite.transform.localScale = GamePlay.vec3One;
			} else {
				itemSprite.transform.localScale = GamePlay.vec3One * 2f;
			}
		}
		SetX( x_p );	
		SetY( y_p );	
		RenderPos();

		if (isBubbled) {
			BubbleChange ();
		}
	}

	public void Refresh()
	{
		// Motion only starts after the bubble fly-in coroutine sets bubbledRefresh.
		if (bubbledRefresh) {
			RefreshMovingDatas ();
			RenderPos ();
		}

		// The overlap test waits until StartAquire has stored the player. The player's hitbox is
		// refreshed first, so the test uses its current position.
		if (tmpPlayer != null) {
			tmpPlayer.RefreshHitBox ();

			hitBox.RefreshData (GetX (), GetY (), 0f);

			if (hitBox.IsHit (tmpPlayer.hitbox)) {
				gameObject.SetActive (false);
			}
		}
	}

	public void StartAquire()
	{
		tmpPlayer = GamePlay.instance.players [0];
		StartCoroutine (AquireProcess ());
	}

	private IEnumerator AquireProcess()
	{
		// The first timer argument grows by 0.05 for each unit the item lies ahead of the player,
		// so 20 units ahead gives 1. The loop waits until the timer reports its end.
		timeObject.StartTime ((GetX()-tmpPlayer.GetX())*0.05f, 1f, 0f);

		while (!timeObject.IsEndTime ()) {
			yield return null;
		}

		// The flight time is 0.2, plus 0.01 per unit of horizontal gap, plus 0.005 per unit of
		// player speed below 25, floored at 0.1. For example, a gap of 30 at speed 35 gives 0.2 +
		// 0.3 - 0.05 = 0.45 seconds.
		magnetTotalSec = 0.2f;
		magnetTotalSec += MathDatas.Abs (tmpPlayer.GetX () - GetX ()) * 0.01f;
		magnetTotalSec += (25f - tmpPlayer.GetNowSpeed ()) * 0.005f;

		if (magnetTotalSec < 0.1f) {
			magnetTotalSec = 0.1f;
		}

		magnetStartTime = GamePlay.time;
		magnetEndTime = magnetStartTime + magnetTotalSec;

		magnetStartPos.x = GetX ();
		magnetStartPos.y = GetY ();

		while (GamePlay.time < magnetEndTime) {
			// The offset is recomputed every frame from the player's current centre, so the item
			// homes onto a moving player instead of a fixed point.
			magnetMovePos.x = tmpPlayer.GetCenterX() - magnetStartPos.x;
			magnetMovePos.y = tmpPlayer.GetCenterY() - magnetStartPos.y;

			SetX( MathDatas.easeIn( GamePlay.time - magnetStartTime, magnetStartPos.x, magnetMovePos.x, 1f, magnetTotalSec ) );
			SetY( MathDatas.easeIn( GamePlay.time - magnetStartTime, magnetStartPos.y, magnetMovePos.y, 2f, magnetTotalSec ) );
			RenderPos();
			yield return null;
		}

		GamePlay.instance.audioManager.PlaySound ("SFX_INGAME_SKILL_BUBBLE_PANG");
		SetActive (false);
	}

	public void SetParentMonster( BossFMonster monster_p )
	{
		parentMonster = monster_p;
		SetZ (parentMonster.GetZ () - 1f);
	}

	public void RefreshBossAttached()
	{
		// Items already hit are skipped, so one item cannot pay out twice. The bullet that hit is
		// disabled so it cannot also hit another item.
		if (isBubbleHit) {
			return;
		}

		hitBox.RefreshData (GetX (), GetY (), 0f);
		hitBossFBullet = GameObjectManager.instance.GetHitPlayerBossFBullet (hitBox);

		if (hitBossFBullet != null) {
			BubbleHit ();
			hitBossFBullet.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// BossFMonster calls this on each of its refresh calls while its mouth is open and not yet
	/// closing.
	/// </summary>
	public void RefreshMonsterAttached()
	{
		if (isBubbleHit) {
			return;
		}

		hitBox.RefreshData (GetX (), GetY (), 0f);
		hitBossFBullet = GameObjectManager.instance.GetHitPlayerBossFBullet (hitBox);

		if (hitBossFBullet != null) {
			BubbleHit ();
			hitBossFBullet.gameObject.SetActive (false);
		}
	}

	public void SetBossSlot( int phase, int slot_p )
	{
		// Forcing value 2 selects the larger-scale branch below. The item starts at zero scale so
		// that SetBossSlotProcess can grow it in.
		value = 2;
		transform.localScale = GamePlay.vec3Zero;
		isBossAttached = true;
		string itemStr = string.Empty;

		switch (phase)
		{
		case 1:
			itemStr = "coin_calculate";
			break;
		case 2:
			itemStr = "crystal";
			// Slots are turned in 72-degree steps. Crystals are shifted by two steps, so slot 0
			// sits at 144 degrees while a ruby in slot 0 sits at 0.
			transform.localEulerAngles = Vector3.forward*( slot_p + 2 )*72f;
			break;
		case 3:
			itemStr = "ruby";
			transform.localEulerAngles = Vector3.forward*slot_p*72f;
			break;
		}
		itemSprite.Play (itemStr);
		itemCode = itemStr;

		if( value == 1 )
		{
			if( itemCode == "coin_calculate" ) {
				itemSprite.transform.localScale = GamePlay.vec3One * 0.5f;
			} else {
				itemSprite.transform.localScale = GamePlay.vec3One;
			}
		}
		else
		{
			if( itemCode  == "coin_calculate" ) {
				itemSprite.transform.localScale = GamePlay.vec3One;
			} else {
				itemSprite.transform.localScale = GamePlay.vec3One * 2f;
			}
		}
		isBubbled = false;
		isBubbleHit = false;
		gameObject.SetActive (true);
		StartCoroutine (SetBossSlotProcess ());
	}

	private IEnumerator SetBossSlotProcess()
	{
		timeObject.StartTime (0.2f, 0.75f);

		while (!timeObject.IsEndTime ()) {
			// The scale follows the timer's linear value and then snaps to 0.75, the same base
			// scale that Init uses.
			transform.localScale = GamePlay.vec3One * timeObject.GetLinearValue ();
			yield return null;
		}

		transform.localScale = GamePlay.vec3One * 0.75f;
	}

	public FieldHitBox GetHitbox()
	{
		return hitBox;
	}

	private void BubbleChange()
	{
		SetActive (true);
		bubbleSprite.SetActive (true);
		startAquireEffectPos.x = GetX ();
		startAquireEffectPos.y = GetY ();
		startAquireEffectTime = GamePlay.time;
		totalAquireEffectSec = 0.3f;
		endAquireEffectTime = startAquireEffectTime + totalAquireEffectSec;

		// The target is 10 units right of and 14 units above the camera's world position, jittered
		// by up to 8 units sideways and 1 unit vertically.
		endAquireEffectPos = GameCameraManager.instance.GetCameraWorldPos() + Vector3.up * 14f + Vector3.right * 10f;

		float tmpX = Random.Range( -8f, 8f );
		float tmpY = Random.Range( -1f, 1f );
		endAquireEffectPos += Vector3.right*tmpX + Vector3.up*tmpY;

		// The item takes the player's current speed, so once bubbledRefresh starts its movement it
		// keeps pace with the player.
		SetMoveDx( GamePlay.instance.players [0].GetNowSpeed () );
		StartCoroutine (BubbleAquiringProcess ());
	}

	private IEnumerator BubbleAquiringProcess()
	{
		while (GamePlay.time < endAquireEffectTime) {
			// X eases out while Y eases in over the 0.3-second window, so the bubble sweeps
			// sideways first and rises late.
			SetX( MathDatas.easeOut( GamePlay.time - startAquireEffectTime, startAquireEffectPos.x, endAquireEffectPos.x - startAquireEffectPos.x, 0f, totalAquireEffectSec ) );
			SetY( MathDatas.easeIn( GamePlay.time - startAquireEffectTime, startAquireEffectPos.y, endAquireEffectPos.y - startAquireEffectPos.y, 1f, totalAquireEffectSec ) );
			RenderPos();
			yield return null;
		}

		SetZ (GetZ () + 2f);

		if (Random.Range (0, 2) == 0) {
			ani.Play ("M_Boss_F_Bubble_01");
		} else {
			ani.Play ("M_Boss_F_Bubble_02");
		}

		bubbledRefresh = true;
	}

	public void BubbleHit()
	{
		// This is set first, so both attached refresh methods skip the item from now on.
		isBubbleHit = true;

		if (parentMonster != null) {
			// The link is cleared after closing the mouth, so the monster is told only once.
			parentMonster.StartCloseAnimation ();
			parentMonster = null;
		}
		GiveReward ();
		// The copy gets value 0, so Init takes the non-1 scale branch (coins at 1, gems at 2), and
		// bubbled true starts its fly-in at this position.
		GameObjectManager.instance.SetNewBossFItem (itemCode, 0, GetX (), GetY (), true);
		GamePlay.instance.audioManager.PlaySound ("SFX_INGAME_SKILL_BUBBLE");
		SetActive (false);
	}

	private void GiveReward()
	{
		// A coin adds 100 gold, while a ruby and a crystal add 10 to boss item counts 0 and 1. Any
		// other code gives nothing.
		switch (ItemCode ()) {
		case "coin_calculate":
			GamePlay.instance.AddGold (100f);
			break;
		case "ruby":
			GameObjectManager.instance.GetBoss ().SetBossItemCount (0, 10);
			break;
		case "crystal":
			GameObjectManager.instance.GetBoss ().SetBossItemCount (1, 10);
			break;
		}
	}

	public bool IsBubbled()
	{
		return isBubbled;
	}

	public bool IsBubbleHit()
	{
		return isBubbleHit;
	}

	public void RemoveItem()
	{
		// Only items that have not been hit are removed. They shrink to zero scale and stay active
		// rather than being deactivated.
		if (!isBubbleHit) {
			StartCoroutine (RemoveItemProcess());
		}
	}

	private IEnumerator RemoveItemProcess()
	{
		transform.localScale = GamePlay.vec3Zero;
		isBubbleHit = false;
		yield return null;
	}

	public void SetBossAttach()
	{
		isBossAttached = true;
	}

	public bool IsBossAttached()
	{
		return isBossAttached;
	}

	public string ItemCode()
	{
		return itemCode;
	}
}
