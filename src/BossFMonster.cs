/*
 * Controls a Spine-animated monster that carries one randomly chosen item in its mouth while
 * moving at the player's speed. Init loads and parents the skeleton, and StartBossFMonsterMoving
 * spawns the hidden item and enables Refresh. Each Refresh opens the mouth when the camera comes
 * near and closes it once the camera passes far enough below. It then moves the monster and pins
 * the item to the skeleton's "item" bone. When a bullet hits the item, the item calls
 * StartCloseAnimation, which also sets isMouthClose and stops the camera-based close.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class BossFMonster : FieldCharacter {
	private BossFItem bossFItem;
	public GameObject mouthOpenEffect;
	private bool isRefresh;
	private float itemSetTimer;
	private bool isMouthClose;
	private bool isMouthOpen;

	private Bone itemBone;

	public BossFMonster()
	{

	}

	public void Init(string spineType_p, float posX_p, float posY_p)
	{
		mouthOpenEffect.SetActive (false);

		// An animation kept from an earlier Init is reused, so spineType_p only matters the first
		// time.
		if (charAni == null) {

			if (spineType_p == "1") {
				charAni = ResourceManager.instance.GetCharacterAnimation ("BFMONS_01", false);
			} else {
				charAni = ResourceManager.instance.GetCharacterAnimation ("BFMONS_02", false);
			}
		}

		if (charAni != null) {
			charAni.gameObject.transform.transform.parent = rotationBody.transform;
			charAni.gameObject.transform.transform.localPosition = GamePlay.vec3Zero;
			charAni.gameObject.transform.transform.localScale = GamePlay.vec3One;
			charAni.gameObject.SetActive (true);

			charAni.Init ();
			charAni.skelAni.timeScale = 2f;
			itemBone = charAni.GetBone ("item");
		}
		Init();
		transform.parent = GameObjectManager.instance.bossItemRoot;
		transform.localPosition = GamePlay.vec3Zero;
		transform.localScale = GamePlay.vec3One;
		isMouthOpen = false;
		isRefresh = false;
		isMouthClose = false;
		itemSetTimer = 0f;
	}

	private string SetRandomItem()
	{
		string tmpStr = string.Empty;
		// Numbers 0–69 give a coin (70%), 70–84 a ruby (15%) and 85–99 a crystal (15%).
		int selectNum = Random.Range (0, 100);

		if( selectNum < 70 )
		{
			tmpStr = "coin_calculate";
		}
		else if( selectNum < 85  )
		{
			tmpStr = "ruby";
		}
		else
		{
			tmpStr = "crystal";
		}

		return tmpStr;
	}
	public void StartBossFMonsterMoving(float posX_p, float posY_p)
	{
		SetX (posX_p);
		SetY (posY_p);
		RenderPos ();

		// The item is spawned at x = -100 and hidden. ItemSettingProcess shows it after the mouth
		// opens.
		bossFItem = GameObjectManager.instance.SetNewBossFItem (SetRandomItem (), 2, -100f, 0f, false);
		bossFItem.SetParentMonster (this);
		bossFItem.SetActive (false);
		SetMoveDx( GamePlay.instance.players [0].GetNowSpeed () );
		SetMoveDyWithoutG( 10f );
		StartAnimation ("idle", true);
		RenderPos ();
		isRefresh = true;
	}

	public void StartCloseAnimation()
	{
		isMouthClose = true;
		StartAnimation ("close");
		StartCoroutine (StartCloseAnimationProcess ());
	}

	private IEnumerator StartCloseAnimationProcess()
	{
		while (!charAni.IsAniEndTime ()) {
			yield return null;
		}
		StartAnimation ("idle", true);
	}

	private void RefreshMouthOpenCheck()
	{
		if (isMouthOpen) {
			return;
		} else {
			// The mouth opens when the camera's Y lies strictly between GetY() - 20 and GetY() +
			// 8. For a monster at Y 50, that is a camera between 30 and 58.
			if( GameCameraManager.instance.GetY() < GetY() + 8f && GameCameraManager.instance.GetY() > GetY() - 20f )
			{
				StartAnimation ("open");
				isMouthOpen = true;
				StartCoroutine (ItemSettingProcess ());
				GamePlay.instance.audioManager.PlaySound ("SFX_6BOSS_MINI_OPEN");
				mouthOpenEffect.SetActive (true);
			}
		}
	}

	private IEnumerator ItemSettingProcess()
	{
		// The item appears 0.1 seconds after the mouth opens, unless it was already hit.
		itemSetTimer = GamePlay.time + 0.1f;

		while (itemSetTimer > GamePlay.time) {
			yield return null;
		}

		if (!bossFItem.IsBubbleHit ()) {
			bossFItem.SetActive (true);
		}
	}

	private void RefreshMouthCloseCheck()
	{
		if (isMouthOpen) {
			if (isMouthClose) {
				return;
			}
			// The mouth closes once the camera is more than 6 units below the monster. After a
			// hit, isMouthClose is already set, so this close and its item removal are skipped.
			if (GameCameraManager.instance.GetY() + 6f < GetY()) {
				isMouthClose = true;
				StartAnimation ("close");
				StartCoroutine (ItemRemoveProcess ());
				GamePlay.instance.audioManager.PlaySound ("SFX_6BOSS_MINI_CLOSE");
			}
		}
	}

	private IEnumerator ItemRemoveProcess()
	{
		itemSetTimer = GamePlay.time + 0.1f;

		while (itemSetTimer > GamePlay.time) {
			yield return null;
		}

		bossFItem.SetActive (false);
	}


	public void Refresh()
	{
		if (isRefresh) {
			RefreshMouthOpenCheck ();
			RefreshMouthCloseCheck ();
			RefreshMovingDatas ();
			RenderPos ();
			RefreshItemPos ();
		}
	}

	private void RefreshItemPos()
	{
		if (isMouthOpen) {
			// The bone's world coordinates are added to the monster's position as an offset.
			bossFItem.SetX (GetX () + itemBone.WorldX );
			bossFItem.SetY (GetY () + itemBone.WorldY);
			bossFItem.RenderPos ();

			// Bullet checks stop once closing begins, so a closing mouth's item cannot be hit.
			if (!isMouthClose) {
				bossFItem.RefreshMonsterAttached ();
			}
		}
	}

}
