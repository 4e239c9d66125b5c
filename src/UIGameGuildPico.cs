using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pico guild battle's point count at the top of the HUD; each pico picked up floats its points
/// (UIGameGuildPicoPoint) from where it was.
/// </summary>
public class UIGameGuildPico : MonoBehaviour
{
	public UILabel lblPoint;
	public TweenScale tweenPoint;

	private List<UIGameGuildPicoPoint> picoPoints = new List<UIGameGuildPicoPoint>();

	void OnDestroy()
	{
		lblPoint = null;
		tweenPoint = null;
		picoPoints.Clear();
	}

	public void Init()
	{
		lblPoint.text = "0";
		gameObject.SetActive(false);
	}

	public void Open()
	{
		gameObject.SetActive(true);
	}

	public void Refresh()
	{
		for (int i = 0; i < picoPoints.Count; ++i)
		{
			if (picoPoints[i].gameObject.activeSelf)
			{
				picoPoints[i].Refresh();
			}
		}
	}

	/// <summary>
	/// The count becomes total_p; a gain pulses it.
	/// </summary>
	public void RefreshPicoPoint(int total_p, bool isGain_p)
	{
		lblPoint.text = total_p.ToString();
		if (isGain_p)
		{
			tweenPoint.ResetToBeginning();
			tweenPoint.PlayForward();
		}
	}

	public void StartDisplayPicoPoint(int point_p, bool isGolden_p, bool isBig_p, Vector3 worldPos_p)
	{
		UIGameGuildPicoPoint picoPoint = picoPoints.Find(point => point.gameObject.activeSelf == false);
		if (picoPoint == null)
		{
			picoPoint = ResourceManager.instance.LoadResource<UIGameGuildPicoPoint>("UIInGame/UIGameGuildPicoPoint");
			picoPoint.transform.parent = UIGamePlayBase.instance.pnlDepth10;
			picoPoint.transform.localScale = GamePlay.vec3One;
			picoPoint.Init();
			picoPoints.Add(picoPoint);
		}
		picoPoint.StartDisplay(point_p, isGolden_p, isBig_p, worldPos_p, GameCameraManager.instance.GetMainGameCamera());
	}
}
