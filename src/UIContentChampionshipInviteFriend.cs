/*
 * RefreshData binds a friend and clears the invited flag. RefreshStatus recomputes the row
 * whenever the friend's status or invited state changes, and SetInvited goes through it. The
 * select toggle can be on only while the friend is online and not yet invited. Callers read the
 * choice through IsSelect and GetUserId.
 */
using UnityEngine;

/// <summary>
/// One friend in the championship room's invite list: face, name, where he is, a select toggle
/// (online friends only) and the invited mark.
/// </summary>
public class UIContentChampionshipInviteFriend : MonoBehaviour
{
	public UIFace uiFace;
	public UILabel lblName;
	public UILabel lblStatus;
	public UICustomToggle btnSelect;
	public GameObject objInvited;

	private GameUserData userData;
	private bool isInvited;

	void OnDestroy()
	{
		uiFace = null;
		lblName = null;
		lblStatus = null;
		btnSelect = null;
		objInvited = null;
		userData = null;
	}

	void Start()
	{
		btnSelect.SetDelegateOnClick(OnClickSelect);
	}

	private void OnClickSelect(GameObject go)
	{
		if (IsOnLine() && isInvited == false)
		{
			btnSelect.SetToggleButton();
		}
	}

	public void RefreshData(GameUserData userData_p)
	{
		userData = userData_p;
		isInvited = false;
		uiFace.SetData(userData_p.photoUrl, false);
		lblName.text = userData_p.nickName;
		btnSelect.SetToggle(false);
		RefreshStatus(userData_p.status);
	}

	public void RefreshStatus(UserStatus status_p)
	{
		userData.RefreshStatus(status_p);
		lblStatus.text = TextDataManager.instance.GetText("TEXT_USER_STATUS_" + status_p);
		bool canSelect = IsOnLine() && isInvited == false;
		// A toggle that is already on stays on only while selecting is still allowed, so a friend
		// who goes offline or gets invited drops out of the selection.
		btnSelect.SetToggle(btnSelect.isOn && canSelect);
		btnSelect.gameObject.SetActive(canSelect);
		objInvited.SetActive(isInvited);
	}

	public void SetInvited()
	{
		isInvited = true;
		RefreshStatus(userData.status);
	}

	public string GetUserId()
	{
		return userData.userID;
	}

	public bool IsOnLine()
	{
		return userData.status != UserStatus.OFF;
	}

	public bool IsInvited()
	{
		return isInvited;
	}

	public bool IsSelect()
	{
		return btnSelect.isOn;
	}
}
