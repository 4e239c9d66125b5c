using UnityEngine;

/// <summary>
/// The bubble shot button of boss F's stage: a tap shoots a bubble at the StarFish's items
/// (GamePlay.ShootBossFBullet); it charges and readies as boss E's ride skill does.
/// </summary>
public class UIBossFSkill : UIBossESkill
{
	void Start()
	{
		UIEventListener.Get(gameObject).onClick += OnClickShot;
	}

	void OnClickShot(GameObject go_p)
	{
		GamePlay.instance.ShootBossFBullet();
	}
}
