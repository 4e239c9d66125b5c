using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Field effects by index: StartEffect copies one of the common sources, StartModeEffect one of
/// the play mode's own (modeEffect), places it on the field (or under parent_p) and drops it when
/// its time is out. Refresh moves and times them each frame.
/// </summary>
public class GameGlobalEffectManager : MonoBehaviour
{
	public static class Index
	{
		public const int GGEffectPickupItem = 0;
		public const int GGEffectMonsterDie = 1;
		public const int GGEffectHurdleCrash = 2;
		public const int GGEffectBossEBulletMissing = 3;
		// The boss stages' own (StartModeEffect).
		public const int GGEffectTroughAttackResult = 1;
	}

	public static GameGlobalEffectManager instance;

	public GameGlobalEffect[] effectSources;
	public GameGlobalModeEffect modeEffect;

	private List<GameGlobalEffect> usingEffects = new List<GameGlobalEffect>();

	void Awake()
	{
		instance = this;
		for (int i = 0; i < effectSources.Length; ++i)
		{
			effectSources[i].gameObject.SetActive(false);
		}
		modeEffect.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public GameGlobalEffect StartEffect(int index_p, float x_p, float y_p, float durationSec_p = 1f, Transform parent_p = null)
	{
		return StartEffect(effectSources[index_p], index_p, x_p, y_p, durationSec_p, parent_p);
	}

	public GameGlobalEffect StartModeEffect(int index_p, float x_p, float y_p, float durationSec_p = 1f, Transform parent_p = null)
	{
		return StartEffect(modeEffect.effectSources[index_p], index_p, x_p, y_p, durationSec_p, parent_p);
	}

	GameGlobalEffect StartEffect(GameGlobalEffect source_p, int index_p, float x_p, float y_p, float durationSec_p, Transform parent_p)
	{
		GameGlobalEffect effect = Instantiate(source_p);
		effect.transform.parent = parent_p != null ? parent_p : transform;
		effect.Init();
		effect.SetIsParent(parent_p != null, index_p);
		effect.StartEffect(x_p, y_p, durationSec_p);
		usingEffects.Add(effect);
		return effect;
	}

	public void Refresh()
	{
		for (int i = usingEffects.Count - 1; i >= 0; --i)
		{
			usingEffects[i].CheckMoving();
			if (usingEffects[i].IsTimeOut())
			{
				Destroy(usingEffects[i].gameObject);
				usingEffects.RemoveAt(i);
			}
		}
	}
}
