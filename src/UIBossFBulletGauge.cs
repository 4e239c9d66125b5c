using UnityEngine;

/// <summary>
/// The bubble shots left in boss F's spin phase: one icon a shot, lit while the shot is there.
/// </summary>
public class UIBossFBulletGauge : MonoBehaviour
{
	public UISprite[] sprBullets;
	public UILabel lblBullet;

	void OnDestroy()
	{
		sprBullets = null;
		lblBullet = null;
	}

	public void Init()
	{
		Hide();
	}

	public void StartShow()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// A full gauge for the boss's shots of the phase.
	/// </summary>
	public void InitBullets()
	{
		SetBullets((GameObjectManager.instance.GetBoss() as BossF).GetBubbleBullet());
	}

	public void SetBullets(int count_p)
	{
		for (int i = 0; i < sprBullets.Length; i++)
		{
			sprBullets[i].gameObject.SetActive(i < count_p);
		}
		lblBullet.text = count_p.ToString();
	}
}
