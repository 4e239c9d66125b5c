using UnityEngine;

/// <summary>
/// The team tabs of a play screen: one toggle per play setting; a click selects that team.
/// </summary>
public class UITeamSetting : MonoBehaviour
{
	public delegate void OnClickTeam(int team_p);

	public UICustomToggle[] btnTeams;

	private OnClickTeam onClickTeam;

	void OnDestroy()
	{
		btnTeams = null;
		onClickTeam = null;
	}

	void Start()
	{
		for (int i = 0; i < btnTeams.Length; i++)
		{
			int team = i;
			btnTeams[i].SetDelegateOnClick(go => OnClick(team));
		}
	}

	public void Init(int team_p, OnClickTeam onClickTeam_p)
	{
		onClickTeam = onClickTeam_p;
		for (int i = 0; i < btnTeams.Length; i++)
		{
			btnTeams[i].gameObject.SetActive(i < GameData.playSettingList.Count);
		}
		RefreshToggles(team_p);
	}

	private void OnClick(int team_p)
	{
		RefreshToggles(team_p);
		if (onClickTeam != null)
		{
			onClickTeam(team_p);
		}
	}

	private void RefreshToggles(int team_p)
	{
		for (int i = 0; i < btnTeams.Length; i++)
		{
			btnTeams[i].SetToggle(i == team_p);
		}
	}
}
