/*
 * Shows a system loading overlay whose spinner appears either at once or only after the overlay
 * has stayed on for waitSec seconds. On(false) starts a timer coroutine, and Off deactivates the
 * object, which also stops that coroutine, so an On/Off pair shorter than two seconds never shows
 * the spinner.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 시스템 로딩 표시.
/// </summary>
public class UILoading : MonoBehaviour
{
	private static UILoading _instance = null;

	public static UILoading instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ResourceManager.instance.LoadResource<UILoading>(
					"UISystem/UILoading");
			}
			return _instance;
		}
	}
	
	public UISprite sprBackground;
	public GameObject objLoading;

	private bool isOn = false;

	private float startTime = 0;
	private float endTime = 0;
	private float waitSec = 2.0f; // 2초 이내에 on/off되는 경우에는 로딩을 보여주지 않습니다.

	private void OnDestroy()
	{
		_instance = null;
		
		sprBackground = null;
		objLoading = null;
	}

	private void Open()
	{
		// While the scene loading shader effect is enabled, the overlay is not reparented or
		// activated, though On still goes on to set its visuals.
		if (SceneManager.instance != null &&
			SceneManager.instance.loadingShaderEffect.enabled)
		{
			return;
		}
		gameObject.SetActive(true);
		transform.parent = SystemPopupManager.instance.globalLoadingCamera.transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		objLoading.gameObject.SetActive(false);
	}

	public void On(bool isShowLoading_p)
	{
		Open();

		if (isShowLoading_p)
		{
			ShowLoading(true);
		}
		else
		{
			ShowLoading(false);
			
			// Restarting resets the wait, so each repeated On(false) call pushes the spinner back
			// by a full waitSec.
			StopCoroutine("WaitLoadingProcess");
			StartCoroutine("WaitLoadingProcess");
		}
	}

	private void ShowLoading(bool isShowLoading_p)
	{
		if (isShowLoading_p)
		{
			sprBackground.color = Util.HexToColor("00000066");
			objLoading.gameObject.SetActive(true);
			objLoading.transform.localEulerAngles = Vector3.zero;

			isOn = true;
		}
		else
		{
			sprBackground.color = Util.HexToColor("00000000");
			objLoading.gameObject.SetActive(false);
		}
	}

	private IEnumerator WaitLoadingProcess()
	{
		startTime = Time.time;
		endTime = startTime + waitSec;
		while (Time.time <= endTime)
		{
			yield return null;
		}

		ShowLoading(true);

		yield break;
	}

	public void Off()
	{
		gameObject.SetActive(false);
		
		isOn = false;
	}

	private void Update()
	{
		if (isOn)
		{
			// Spins at 200 degrees per second about the z axis, independent of frame rate.
			objLoading.transform.Rotate(Vector3.forward * 200 * Time.deltaTime);
		}
	}
}
