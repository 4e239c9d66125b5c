/*
 * Drives a boss health gauge. Init reads the boss's current and max health, and Refresh then
 * updates the bar and the label. On a hit, Refresh starts two coroutines: one slides a trailing
 * back fill down to the new health, the other briefly swaps the boss portrait and tints it red.
 * lastBossHp is shared state: it is where the trailing fill currently sits, and it seeds the next
 * damage animation. StartOpening counts the label up from zero. SetSpriteBoss switches which
 * portraits HitProcess uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIBossHpGauge : MonoBehaviour
{
	public UIProgressBar pgbHpBar;

	public UILabel lblBossHp;

	public UISprite spriteBoss;

	public UISprite spriteVs;

	public UISprite spriteRed;

	public UISprite spriteBack;

	public UISprite spriteColor;

	public TweenFill[] tweenFills;

	private float bossMaxHp;

	private bool isOpeing;

	private bool isBerserked;

	private Color32 redColor = new Color32(0x78, 0, 0, 0xff);

	private Color32 normalColor = new Color32(0x65, 0xc1, 0xdb, 0xff);

	private BossCommon.BossType bossType;

	private float bossHp;

	private float lastBossHp;

	private float opeingStartTime;

	private float opeingEndTime;

	private float opeingTotalSec;

	private float bossHpText;

	private float waitingStartTime;

	private float waitingEndTime;

	private float waitingSec;

	private float effectStartTime;

	private float effectEndTime;

	private float effectStartValue;

	private float effectEndValue;

	private Coroutine damageEffectCoroutine;

	private void OnDestroy()
	{
		pgbHpBar = null;
		lblBossHp = null;
		spriteBoss = null;
		spriteVs = null;
		spriteRed = null;
		spriteBack = null;
		spriteColor = null;
		if (tweenFills != null)
		{
			for (int i = 0; i < tweenFills.Length; i++)
			{
				tweenFills[i] = null;
			}
		}
	}

	public void Init(BossCommon.BossType bossType_p)
	{
		bossType = bossType_p;
		isOpeing = false;
		isBerserked = false;
		// Both health values start equal, so the first hit animates from the health read here.
		lastBossHp = (bossHp = GameObjectManager.instance.GetBoss().GetHealth());
		bossMaxHp = GameObjectManager.instance.GetBoss().GetMaxHealth();
		for (int i = 0; i < tweenFills.Length; i++)
		{
			// Each fill tween's target is the health fraction, for example 750 of 1000 gives 0.75.
			tweenFills[i].to = bossHp / bossMaxHp;
		}
	}

	public void Refresh(float health_p, bool attack_p)
	{
		bossHp = health_p;
		lblBossHp.text = string.Format("{0}/{1}", bossHp, bossMaxHp);
		pgbHpBar.value = bossHp / bossMaxHp;
		if (attack_p)
		{
			// Coroutines cannot start on an inactive object, so the else branch sets the trailing
			// fill at once instead.
			if (base.gameObject.activeInHierarchy)
			{
				// Stopping the previous effect first stops two coroutines from writing lastBossHp
				// and the fill at once. The new effect starts from wherever the trailing value had
				// reached.
				if (damageEffectCoroutine != null)
				{
					StopCoroutine(damageEffectCoroutine);
				}
				damageEffectCoroutine = StartCoroutine(StartDamageEffect(lastBossHp, bossHp));
				// HitProcess is started by name so that it can be stopped by name here and in
				// Stop.
				StopCoroutine("HitProcess");
				StartCoroutine("HitProcess");
			}
			else
			{
				spriteBack.fillAmount = bossHp / bossMaxHp;
				lastBossHp = bossHp;
			}
		}
		else
		{
			// With no hit, the trailing value jumps to the new health and no animation plays.
			lastBossHp = bossHp;
		}
	}

	public void StartOpening()
	{
		StartCoroutine("StartOpeingProcess");
	}

	private IEnumerator StartOpeingProcess()
	{
		opeingTotalSec = 0.83f;
		opeingStartTime = GamePlay.time;
		opeingEndTime = opeingStartTime + opeingTotalSec;
		while (GamePlay.time < opeingEndTime)
		{
			// Over 0.83 s, the label counts up from 0 to the current health.
			bossHpText = Mathf.Lerp(0f, bossHp, (GamePlay.time - opeingStartTime) / opeingTotalSec);
			// Adding 0.5 before the int cast rounds to nearest, so 41.6 is shown as 42.
			lblBossHp.text = string.Format("{0:f0}/{1}", (int)(bossHpText + 0.5f), bossMaxHp);
			yield return null;
		}
		lblBossHp.text = string.Format("{0:f0}/{1}", bossHp, bossMaxHp);
		isOpeing = true;
	}

	private IEnumerator HitProcess()
	{
		if (bossType == BossCommon.BossType.Kuppo)
		{
			if (isBerserked)
			{
				spriteBoss.spriteName = "Boss_BossImage_Cupo04";
			}
			else
			{
				spriteBoss.spriteName = "Boss_BossImage_Cupo03";
			}
		}
		else if (bossType == BossCommon.BossType.BlueDragon)
		{
			if (isBerserked)
			{
				spriteBoss.spriteName = "Boss_BossImage_Dragon03";
			}
			else
			{
				spriteBoss.spriteName = "Boss_BossImage_Dragon04";
			}
		}
		// The portrait keeps the hit sprite and red tint while GamePlay.time stays at or below
		// start + 0.12 s, then the resting sprite for the current berserk state comes back.
		spriteColor.color = redColor;
		waitingStartTime = GamePlay.time;
		waitingEndTime = waitingStartTime + 0.12f;
		while (GamePlay.time <= waitingEndTime)
		{
			yield return null;
		}
		if (bossType == BossCommon.BossType.Kuppo)
		{
			if (isBerserked)
			{
				spriteBoss.spriteName = "Boss_BossImage_Cupo02";
			}
			else
			{
				spriteBoss.spriteName = "Boss_BossImage_Cupo01";
			}
		}
		else if (bossType == BossCommon.BossType.BlueDragon)
		{
			if (isBerserked)
			{
				spriteBoss.spriteName = "Boss_BossImage_Dragon01";
			}
			else
			{
				spriteBoss.spriteName = "Boss_BossImage_Dragon02";
			}
		}
		spriteColor.color = normalColor;
	}

	public void SetSpriteBoss()
	{
		// Setting this flag changes which pair of sprites HitProcess shows on later hits.
		isBerserked = true;
		if (bossType == BossCommon.BossType.Kuppo)
		{
			spriteBoss.spriteName = "Boss_BossImage_Cupo02";
		}
		else if (bossType == BossCommon.BossType.BlueDragon)
		{
			spriteBoss.spriteName = "Boss_BossImage_Dragon01";
		}
		spriteVs.spriteName = "Boss_Text_VS_Anger";
	}

	private IEnumerator StartDamageEffect(float startHp_p, float endHp_p)
	{
		// Waits one frame before reading the start time.
		yield return null;
		effectStartTime = GamePlay.time;
		effectEndTime = effectStartTime + 0.5f;
		effectStartValue = startHp_p;
		effectEndValue = endHp_p;
		while (GamePlay.time < effectEndTime)
		{
			// Eases from the old to the new health over 0.5 s. The value is stored in lastBossHp
			// so that an interrupted effect can resume from it.
			lastBossHp = MathDatas.easeOut(GamePlay.time - effectStartTime, effectStartValue, effectEndValue - effectStartValue, 1f, 0.5f);
			spriteBack.fillAmount = lastBossHp / bossMaxHp;
			yield return null;
		}
		// When the time runs out, the fill snaps to the exact current health.
		spriteBack.fillAmount = bossHp / bossMaxHp;
	}

	public void Stop()
	{
		if (damageEffectCoroutine != null)
		{
			StopCoroutine(damageEffectCoroutine);
		}
		StopCoroutine("HitProcess");
	}
}
