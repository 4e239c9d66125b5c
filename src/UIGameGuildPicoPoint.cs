/*
 * Shows a floating point label at a world position that rises 20 units and fades out over 0.9
 * seconds. StartDisplay sets the label's timing, position, text, color and font size. Refresh must
 * then run each frame to move and fade the label, and it deactivates the label once the end time
 * passes.
 */
using UnityEngine;

public class UIGameGuildPicoPoint : UIGameObject
{
    public UILabel lblPicoPoint;

	private float startDisplayTime;
	private float endDisplayTime;
	private float totalDisplaySec;

	private float startDisplayY;
	private float endDisplayY;
	private float timeRate;

	protected override void OnDestroy()
	{
		base.OnDestroy();

		lblPicoPoint = null;
	}

	public void Init()
	{
		base.Init();
	}

	public void StartDisplay(int picoPoint_p, bool isGolden_p, bool isBig_p, Vector3 worldPos_p, Camera sourceCamera_p)
	{
		totalDisplaySec = 0.9f;
		startDisplayTime = GamePlay.time;
		endDisplayTime = startDisplayTime + totalDisplaySec;

		SetPosInUIRoot(sourceCamera_p, worldPos_p);
		RenderWorldPos();
		
		SetActive(true);

		ResetPos();
		startDisplayY = GetY();
		endDisplayY = startDisplayY + 20f;

		if (picoPoint_p > 0)
		{
			lblPicoPoint.text = "+" + picoPoint_p.ToString();
			if(isGolden_p == true)
			{
				lblPicoPoint.color = Util.HexToColor("F7D02E");
			}
			else
			{
				lblPicoPoint.color = Util.HexToColor("ffffff");
			}
		}
		else
		{
			lblPicoPoint.text = picoPoint_p.ToString();
			lblPicoPoint.color = Util.HexToColor("d4ff4e");
		}

		if(isBig_p == true)
		{
			lblPicoPoint.fontSize = 50;
		}
		else
		{
			lblPicoPoint.fontSize = 30;
		}
	}

	public void Refresh()
	{
		if(GamePlay.time < endDisplayTime)
		{
			timeRate = (GamePlay.time - startDisplayTime)/totalDisplaySec;
			SetY(Mathf.Lerp(startDisplayY, endDisplayY, timeRate));
			RenderPos();

			// The value is 1 or more until timeRate reaches 0.8, then falls to 0 at the end time;
			// at timeRate 0.9 it is 5 - 4.5 = 0.5.
			lblPicoPoint.alpha = 5f-timeRate*5f;
		}
		else
		{
			SetActive(false);
		}
	}
}
