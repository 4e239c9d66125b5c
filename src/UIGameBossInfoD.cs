/*
 * Drives the heads-up display for a boss fight: ruby, crystal and gold counters, the boss health
 * bar and icon, and short pickup and boss effects. Init must run first, because it fetches the
 * boss, prepares the labels and caches each icon's viewport point; Refresh does nothing until
 * then. The Get…StoragePos methods turn those cached points back into world positions through any
 * camera. Gauge and thunder effects are throttled against GamePlay.time.
 */
using UnityEngine;

public class UIGameBossInfoD : MonoBehaviour
{
	public UISprite			sprBossIcon;

	public UISprite			sprRubyIcon;
	public UIContinuityLabel	lblRuby;
	public GameEffect[]		effPickupRubys;
	/// <summary>
	/// Viewport point of the ruby icon, cached by Init; GetRubyStoragePos converts it back to world
	/// space through whichever camera it is given.
	/// </summary>
	public Vector3				coinViewPortVecRuby;

	public UISprite			sprCrystalIcon;
	public UIContinuityLabel lblCrystal;
	public GameEffect[]		effPickupCrystals;
	public Vector3				coinViewPortVecCrystal;

	public UISprite			sprGoldIcon;
	public UIContinuityLabel	lblGold;
	public GameEffect[]		effPickupGolds;
	public Vector3				coinViewPortVecGold;

	public UIProgressBar		barBossHp;
	public UISprite 			sprBossHp;
	public UILabel 			lblBossHp;

	/// <summary>
	/// Set in Init by an as cast, so it stays null if GetBoss returns anything other than BossD.
	/// </summary>
	BossD targetBoss;

	public GameObject			bossGaugeEffect;
	public GameObject			bossThunderEffect;

	bool						isInit;

	GameTimeObject			timePickupGold = new GameTimeObject();
	GameTimeObject			timePickupRuby = new GameTimeObject();
	GameTimeObject			timePickupCrystal = new GameTimeObject();

	/// <summary>
	/// Round-robin positions in the effect arrays, wrapped to 0 on reaching the length; with three
	/// gold effects, successive pickups use slots 0, 1, 2, 0.
	/// </summary>
	int						effPickupGold_Index;
	int						effPickupRuby_Index;
	int						effPickupCrystal_Index;

	bool						isPickupGoldEffecting;
	bool						isPickupRubyEffecting;
	bool						isPickupCrystalEffecting;

	/// <summary>
	/// Each timer holds the GamePlay.time before which a restart request is ignored.
	/// </summary>
	float					gagueEffectTimer;
	float					thunderEffectTimer;

	/// <summary>
	/// Drops references to scene objects and the boss, clearing each effect slot but keeping the
	/// arrays themselves.
	/// </summary>
	void OnDestroy()
	{
		sprBossIcon		= null;

		sprRubyIcon		= null;
		lblRuby			= null;
		if( effPickupRubys != null )
		{
			for( int i = 0; i < effPickupRubys.Length; i++ )
			{
				effPickupRubys[i] = null;
			}
		}

		sprCrystalIcon	= null;
		lblCrystal		= null;
		if( effPickupCrystals != null )
		{
			for( int i = 0; i < effPickupCrystals.Length; i++ )
			{
				effPickupCrystals[i] = null;
			}
		}

		sprGoldIcon		= null;
		lblGold			= null;
		if( effPickupGolds != null )
		{
			for( int i = 0; i < effPickupGolds.Length; i++ )
			{
				effPickupGolds[i] = null;
			}
		}

		barBossHp		= null;

		targetBoss		= null;
	}

	// Use this for initialization
	public void Init ()
	{
		targetBoss = GameObjectManager.instance.GetBoss() as BossD;

		lblRuby.Init();

		lblCrystal.Init();

		lblGold.Init();

		// end effect coin viewport value
		coinViewPortVecGold		= UIGamePlayBase.instance.mainCamera.WorldToViewportPoint( sprGoldIcon.transform.position );
		coinViewPortVecRuby		= UIGamePlayBase.instance.mainCamera.WorldToViewportPoint( sprRubyIcon.transform.position );
		coinViewPortVecCrystal	= UIGamePlayBase.instance.mainCamera.WorldToViewportPoint( sprCrystalIcon.transform.position );

		// Refresh checks this flag, so counters and health bar stay untouched until Init has run.
		isInit = true;
	}

	public void Show ()
	{
		gameObject.SetActive( true );
	}

	public void Hide ()
	{
		gameObject.SetActive( false );
	}

	public void Refresh ()
	{
		if( isInit )
		{
			lblRuby.RefreshToScoreProcess();

			lblCrystal.RefreshToScoreProcess();

			lblGold.RefreshToScoreProcess();

			RefreshBossHpBar();
		}
	}

	public void StartEffectPickupGold()
	{
		effPickupGolds[ effPickupGold_Index ].StartEffect( .2f );
		effPickupGold_Index++;
		if( effPickupGold_Index >= effPickupGolds.Length )
		{
			effPickupGold_Index = 0;
		}

		isPickupGoldEffecting = true;

		timePickupGold.StartTime( .15f, 1, 0 );
	}

	public void StartEffectPickupRuby()
	{
		effPickupRubys[ effPickupRuby_Index ].StartEffect( .2f );
		effPickupRuby_Index++;
		if( effPickupRuby_Index >= effPickupRubys.Length )
		{
			effPickupRuby_Index = 0;
		}

		isPickupRubyEffecting = true;

		timePickupRuby.StartTime( .15f, 1, 0 );
	}

	public void StartEffectPickupCrystal()
	{
		effPickupCrystals[ effPickupCrystal_Index ].StartEffect( .2f );
		effPickupCrystal_Index++;
		if( effPickupCrystal_Index >= effPickupCrystals.Length )
		{
			effPickupCrystal_Index = 0;
		}

		isPickupCrystalEffecting = true;

		timePickupCrystal.StartTime( .15f, 1, 0 );
	}

	void RefreshBossHpBar()
	{
		// The bar fills by the health ratio, e.g. 250 of 1000 gives 0.25.
		barBossHp.value = targetBoss.GetHealth() / targetBoss.GetMaxHealth();
		// The ##0 format prints no decimals and at least one digit, so zero health shows as 0.
		lblBossHp.text = targetBoss.GetHealth().ToString("##0");
	}

	public Vector3 GetCoinStoragePos( Camera targetCam_p )
	{
		return targetCam_p.ViewportToWorldPoint( coinViewPortVecGold );
	}

	public Vector3 GetRubyStoragePos( Camera targetCam_p )
	{
		return targetCam_p.ViewportToWorldPoint( coinViewPortVecRuby );
	}

	public Vector3 GetCrystalStoragePos( Camera targetCam_p )
	{
		return targetCam_p.ViewportToWorldPoint( coinViewPortVecCrystal );
	}

	public void SetQubeColorUI()
	{
		// The step is shifted by one for the sprite suffix: step 0 selects Ingame_Stage4_Boss_O01
		// or G01.
		int berserkStep = targetBoss.GetBerserkStep() + 1;

		// Any colour other than O or G leaves both sprites as they were.
		if (BossD.qubeColor == "O") {
			sprBossIcon.spriteName = "Ingame_Stage4_Boss_O0" + berserkStep.ToString();
			sprBossHp.spriteName = "Ingame_Gage_Stage4_O";	
		} else if (BossD.qubeColor == "G") {
			sprBossIcon.spriteName = "Ingame_Stage4_Boss_G0" + berserkStep.ToString();
			sprBossHp.spriteName = "Ingame_Gage_Stage4_G";	
		}
	}

	public void StartGaugeEffect()
	{
		// Requests within 0.1 seconds of the last start are dropped.
		if (gagueEffectTimer > GamePlay.time)
			return;

		gagueEffectTimer = GamePlay.time + 0.1f;
		// Deactivating then reactivating runs the object's disable and enable handling again,
		// restarting an effect that is already playing.
		bossGaugeEffect.SetActive (false);
		bossGaugeEffect.SetActive (true);
	}

	public void StartThunderEffect()
	{
		if (thunderEffectTimer > GamePlay.time)
			return;

		// Thunder uses a longer 0.5 second lockout.
		thunderEffectTimer = GamePlay.time + 0.5f;
		bossThunderEffect.SetActive (false);
		bossThunderEffect.SetActive (true);
	}
}
