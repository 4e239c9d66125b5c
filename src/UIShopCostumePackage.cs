/*
 * Runs a costume package event panel with four product slots, keyed CHAR, RIDE, PET and CAPSULE,
 * and one final costume reward. RefreshDatas reads the event data, refreshes or disables each
 * slot, shows the reward's face icon and toggles the receive button. It also brightens the
 * background by a quarter for each key missing from the status dictionary. Claiming the reward
 * sends an event packet, then plays a coroutine that slides the bottom panel down, shows an
 * opening effect, calls RefreshDatas again and may open a costume unlock popup. Product purchases
 * call back OnCompletePurchasePackage, which refreshes the lobby menus and the currency display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIShopCostumePackage : MonoBehaviour
{
	/// <summary>
	/// Slot order is fixed by RefreshDatas: index 0 is CHAR, 1 RIDE, 2 PET and 3 CAPSULE, so the
	/// array needs at least four entries.
	/// </summary>
	public UIShopCostumePackageProduct[] uiProducts;

	public UICustomButton btnReceive;
	public GameObject objReceiveDeactive;

	public UILabel lblDesc;

	public UICustomButton btnInfo;

	public UISprite sprBackground;

	public GameObject bottomBody;
	public UISprite sprBottom;

	public UILabel lblFinalReward;
	public UISprite sprFace;
	public UICustomButton btnFace;

	CostumePackageEventData data = null;

	public GameObject effBackgroundOpenSrc;
    /// <summary>
    /// Created from effBackgroundOpenSrc on the first reward animation, parented under this object,
    /// then reused.
    /// </summary>
    private GameObject effBackgroundOpen;
    

	void Start()
	{
		btnReceive.SetDelegateOnClick(OnClickReceive);
		btnInfo.SetDelegateOnClick(OnClickInfo);
		btnFace.SetDelegateOnClick(OnClickFace);
	}

	void OnClickReceive(GameObject go)
	{
		// Builds the packet from the data read by the last RefreshDatas call.
		WebServer.instance.SendEvent(data.CreateSendEventPacket(), OnCompleteSendEvent);
	}

	void OnCompleteSendEvent()
	{
		StartRewardAnimation();
	}

	void OnClickInfo(GameObject go)
	{
		UIGlobalWebView.instance.Open(GameData.GetGuideUrl("GUIDEURL_SHOP_1"), null);
	}

	void OnClickFace(GameObject go)
	{
		// Opens the costume info popup only when finalReward resolves to costume data.
		CostumeData costumeData = GameData.GetCostumeData(data.finalReward);
        if (costumeData != null)
		    UIPopupCostumeInfo.instance.Open(costumeData);
	}


	void OnCompletePurchasePackage()
	{
		Lobby.instance.RefreshMenuDatas();
		if (GameData.isChangedCurrency)
			UIGlobalCurrency.instance.OpenWithCenterNotice();
	}

	public void RefreshDatas()
	{
		if(!GameData.eventDataDic.ContainsKey("EVT_SEASON2PACKAGE"))
			return;

		data = GameData.eventDataDic["EVT_SEASON2PACKAGE"] as CostumePackageEventData;

		if(data == null)
			return;

		// The panel is switched on only after valid event data is found. If the data is missing,
		// the method returns and the panel keeps its current active state.
		gameObject.SetActive(true);

		if(data.packageStatusDic.ContainsKey("CHAR"))
		{
			uiProducts[0].RefreshData(data.packageStatusDic["CHAR"], OnCompletePurchasePackage);
		}
		else
		{
			uiProducts[0].Disable();
		}

		if(data.packageStatusDic.ContainsKey("RIDE"))
		{
			uiProducts[1].RefreshData(data.packageStatusDic["RIDE"], OnCompletePurchasePackage);
		}
		else
		{
			uiProducts[1].Disable();
		}

		if(data.packageStatusDic.ContainsKey("PET"))
		{
			uiProducts[2].RefreshData(data.packageStatusDic["PET"], OnCompletePurchasePackage);
		}
		else
		{
			uiProducts[2].Disable();
		}

		if(data.packageStatusDic.ContainsKey("CAPSULE"))
		{
			uiProducts[3].RefreshData(data.packageStatusDic["CAPSULE"], OnCompletePurchasePackage);
		}
		else
		{
			uiProducts[3].Disable();
		}

		lblFinalReward.text = UIUtil.GetCostumeNameText(data.finalReward);

		sprFace.atlas = UIUtil.GetFaceIconAtlas(data.finalReward);
		sprFace.spriteName = UIUtil.GetFaceIconSpriteName(data.finalReward);

		if(data.possibleReward)
		{
			objReceiveDeactive.gameObject.SetActive(false);
			btnReceive.gameObject.SetActive(true);
		}
		else
		{
			objReceiveDeactive.gameObject.SetActive(true);
			btnReceive.gameObject.SetActive(false);
		}

		
		
		lblDesc.text = TextDataManager.instance.GetText("UI_SHOP_COSTUME_PACKAGE_DESC");

		// When the target is brighter than the current red channel, the change is animated;
		// otherwise it is set at once. So only increases fade in.
		float brightness = GetBrightnessWithPurchases();
		if(sprBackground.color.r < brightness)
		{
			StartCoroutine(ChangeBrightnessProcess(brightness));
		}
		else
		{
			sprBackground.color = new Color(brightness, brightness, brightness, 1);
		}

		// The bottom alpha trails brightness by 0.25, with a floor of 0.25. Brightness 0.75 gives
		// 0.5, and brightness 0.25 or 0.5 gives 0.25.
		float alpha = GetBrightnessWithPurchases() - 0.25f;
		if(alpha < 0.25f)
			alpha = 0.25f;
			sprBottom.alpha =alpha;
	}

	IEnumerator ChangeBrightnessProcess(float targetBrightness_p)
	{
		float totalSec = 0.55f;

		float startTime = Time.time;
		float endTime = startTime + totalSec;
		
		float brightness = sprBackground.color.r;

		while(Time.time < endTime)
		{
			// Each frame eases from the sprite's current red value toward the target within the
			// 0.55 s window. The value is then set exactly after the loop.
			brightness = MathDatas.easeIn(Time.time - startTime, sprBackground.color.r, (targetBrightness_p - sprBackground.color.r), 1, totalSec);
			sprBackground.color = new Color(brightness, brightness, brightness, 1);
			yield return null;
		}

		sprBackground.color = new Color(targetBrightness_p, targetBrightness_p, targetBrightness_p, 1);

		yield return null;

		// After the fade, an available reward makes the receive button pop in. It scales from 0 to
		// 1.1 over 0.25 s, shrinks by 0.1 over 0.05 s, and is then set to exactly one.
		if(data.possibleReward)
		{
			objReceiveDeactive.gameObject.SetActive(false);
			btnReceive.gameObject.SetActive(true);

			btnReceive.gameObject.transform.localScale = Vector3.zero;

			totalSec = 0.25f;
			startTime = Time.time;
			endTime = startTime + totalSec;
			
			while(Time.time < endTime)
			{
				float scale = MathDatas.easeOut(Time.time - startTime, 0, 1.1f, 1, totalSec);
				btnReceive.gameObject.transform.localScale = new Vector3(scale, scale, scale);
				yield return null;
			}
			
			totalSec = 0.05f;
			startTime = Time.time;
			endTime = startTime+totalSec;
			
			while(Time.time < endTime)
			{
				float scale = MathDatas.easeIn(Time.time - startTime, 1.1f, -0.1f, 1, totalSec);
				btnReceive.gameObject.transform.localScale = new Vector3(scale, scale, scale);
				yield return null;
			}

			btnReceive.gameObject.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Adds 0.25 for each of the four keys missing from the dictionary, then raises the result to
	/// at least 0.25. All keys present gives 0.25, two missing gives 0.5, and none present gives
	/// 1.0.
	/// </summary>
	float GetBrightnessWithPurchases()
	{
		float brightness = 0;
		if(!data.packageStatusDic.ContainsKey("CHAR"))
		{
			brightness += 0.25f;
		}

		if(!data.packageStatusDic.ContainsKey("RIDE"))
		{
			brightness += 0.25f;
		}

		if(!data.packageStatusDic.ContainsKey("PET"))
		{
			brightness += 0.25f;
		}

		if(!data.packageStatusDic.ContainsKey("CAPSULE"))
		{
			brightness += 0.25f;
		}

		if(brightness < 0.25f)
			brightness = 0.25f;


		return brightness;
	}

	void StartRewardAnimation()
	{
		// Stopping by name first makes a repeated claim restart the animation instead of running
		// two at once.
		StopCoroutine("RewardAnimationProcess");
		StartCoroutine("RewardAnimationProcess");
	}



	IEnumerator RewardAnimationProcess()
	{
		if(effBackgroundOpen == null)
		{
			effBackgroundOpen = Instantiate(effBackgroundOpenSrc) as GameObject;
			effBackgroundOpen.transform.parent = gameObject.transform;
			effBackgroundOpen.transform.localPosition = Vector3.zero;
			effBackgroundOpen.transform.localScale = Vector3.one;
		}
        effBackgroundOpen.SetActive(true);
		
		float totalSec = 0.35f;
		
		float startTime = Time.time;
		float endTime = startTime + totalSec;
		while(Time.time < endTime)
		{
			// Slides bottomBody from y 0 to -200 over 0.35 s, then pins it at -200. RefreshDatas
			// does not move it back.
			bottomBody.transform.localPosition = new Vector3(0, MathDatas.easeIn(Time.time - startTime, 0, -200, 1, totalSec), 0);
			yield return null;
		}
		
		bottomBody.transform.localPosition = new Vector3(0, -200, 0);
		
		yield return new WaitForSeconds(1.5f);
	
		effBackgroundOpen.SetActive(false);
		
		// Event data is re-read after the 1.5 s hold, so the slot states and background brightness
		// update only then.
		RefreshDatas();

        // The unlock popup opens only when the result list holds exactly one entry and that entry
        // is a costume.
        if (GameData.openBoxResultDatas.Count == 1 && GameData.openBoxResultDatas[0].isCostume)
            UIGlobalUnLock.instance.OpenCostumeFromReward(GameData.openBoxResultDatas[0]);

		Lobby.instance.RefreshMenuDatas();
	}
}
