using System.Collections.Generic;

/// <summary>
/// A character of the region standing or walking on the field. Its options: N_SEE_R ("Y" faces
/// right), N_ANI (the animation, idle when empty) and N_SEC (a walking speed, units a second).
/// </summary>
public class Npc : FieldCharacter
{
	private string npcCode;

	public void Init(string npcCode_p, float x_p, float y_p, Dictionary<string, string> options_p, float z_p)
	{
		base.Init();
		npcCode = npcCode_p;
		SetX(x_p);
		SetY(y_p);
		SetZ(z_p);
		SetCharacter(null);

		string value;
		options_p.TryGetValue("N_SEE_R", out value);
		SetDirection(value == "Y");
		options_p.TryGetValue("N_ANI", out value);
		StartAnimation(string.IsNullOrEmpty(value) ? "idle" : value);
		options_p.TryGetValue("N_SEC", out value);
		SetMoveDx(Util.ParseFloat(value));
		RenderPos();
		SetActive(true);
	}

	public string GetNpcCode()
	{
		return npcCode;
	}

	public void Refresh()
	{
		if (GetMoveDx() != 0f)
		{
			RefreshMovingDatas();
			RenderPos();
		}
	}
}
