using System.Collections;
using UnityEngine;

/// <summary>
/// A mode card of the special mode screen (UISpecialButtonBattle, UISpecialButtonThema): it shows
/// its cover until it flips over, then the mode; a click opens the mode behind the loading curtain.
/// </summary>
public class UISpecialButtonBase : MonoBehaviour
{
	public delegate void OnCompleteFlip();

	private const float FLIP_SEC = 0.3f;

	public UICustomButton btnSelect;
	public GameObject objCover;

	private OnCompleteFlip onCompleteFlip;

	protected virtual void OnDestroy()
	{
		btnSelect = null;
		objCover = null;
		onCompleteFlip = null;
	}

	protected virtual void Start()
	{
		btnSelect.SetDelegateOnClick(OnClickSelect);
	}

	private void OnClickSelect(GameObject go)
	{
		UIPopupSpecialLoading.instance.Open(transform.localPosition, OpenMode);
	}

	/// <summary>
	/// Runs once the loading curtain covers the screen.
	/// </summary>
	protected virtual void OpenMode()
	{
	}

	public virtual void RefreshData()
	{
	}

	public void SetCover(bool isCover_p)
	{
		objCover.SetActive(isCover_p);
	}

	public void StartFlip(OnCompleteFlip onCompleteFlip_p)
	{
		onCompleteFlip = onCompleteFlip_p;
		StopCoroutine("FlipProcess");
		StartCoroutine("FlipProcess");
	}

	/// <summary>
	/// Ends a flip at once, mode side up, without its callback.
	/// </summary>
	public void StopFlip()
	{
		StopCoroutine("FlipProcess");
		SetCover(false);
		transform.localScale = Vector3.one;
	}

	private IEnumerator FlipProcess()
	{
		float startTime = Time.time;
		while (Time.time - startTime < FLIP_SEC)
		{
			// The card narrows to its edge cover up, then widens again mode up.
			float rate = (Time.time - startTime) / FLIP_SEC;
			SetCover(rate < 0.5f);
			transform.localScale = new Vector3(Mathf.Abs(Mathf.Cos(rate * Mathf.PI)), 1f, 1f);
			yield return null;
		}
		StopFlip();
		if (onCompleteFlip != null)
		{
			onCompleteFlip();
		}
	}
}
