/*
 * Runs a guild fairy screen that shows a circular carousel of fairy previews with matching page
 * dots. RefreshData resets the selection to the first entry and fills the localized texts. It then
 * starts two coroutines that clone preview and page-dot widgets until there is one per objDatas
 * entry, and restarts the detail effects. Preview widgets go to the circle scroll and load one per
 * frame. The scroll callbacks keep nowIndex in step with the scroll's page, and on a page change
 * they re-sort, re-animate, redraw the dots and restart the effects.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class UIGuildFairy : MonoBehaviour
{
	public UILabel lblDesc;
	public UILabel lblDesc2;
	public UICircleScrollCamp uiCircleScroll;

	public UIPreviewGuildFairy uiPreviewFairySrc;

	/// <summary>
	/// Clones are kept between refreshes and the list only grows, so a later RefreshData reuses
	/// them instead of instantiating again.
	/// </summary>
	private List<UIPreviewGuildFairy> uiPreviewFairys = new List<UIPreviewGuildFairy>();
	/// <summary>
	/// The first element is the clone template and the parent for new dots, so at least one dot
	/// must be assigned here before RefreshPageDotsProceess runs.
	/// </summary>
	public List<UIPageDot> uiPageDots;

	public UILabel lblFairyName;
	public UISlider sldExp;
	public UILabel lblExp;

	public UILabel lblAbilityText;

	public UISprite sprAbility1;
	public UILabel lblAbility1;
	
	public UISprite sprAbility2;
	public UILabel lblAbility2;
	
	public UILabel lblFairyDesc;
	public UISprite sprFace;

	public UILabel lblTodayDonationText;
	public UILabel lblCardName;
	public UILabel lblDonationDesc;
	public UICustomButton btnDonation;
	public UISprite sprDonation;
	public UILabel lblDonationText;
	public UILabel lblDonation;

	public GameObject objLevelUp;
	public UILabel lblPrice;
	public UICustomButton btnLevelUp;
	public UISprite sprLevelUp;
	public UILabel lblLevelUp;

	public GameObject objCompletedLevelUp;
	public UILabel lblCompletedLevelUp;

	public UIEffect uiEffectPlatform;
	public UIEffect uiEffectEquipped;
	public UIEffect uiEffectComingSoon;

	/// <summary>
	/// The count sets how many previews and page dots are built, and each string is passed to
	/// LoadPreview for the preview at the same index.
	/// </summary>
	private List<string> objDatas = new List<string>{"NPC_1", "NPC_4", "NPC_5", "NPC_6", "NPC_7", "NPC_8"};

	/// <summary>
	/// Index of the selected page; it is used directly to index uiPreviewFairys, so it must stay
	/// below the number of built previews.
	/// </summary>
	private int nowIndex;

	void Start()
	{
		btnDonation.SetDelegateOnClick(OnClickDonation);
		btnLevelUp.SetDelegateOnClick(OnClickLevelUp);
	}

	private void OnClickDonation(GameObject go)
	{
	    UIPopupGuildDonation.instance.Open(string.Empty);
	}
	
	private void OnClickLevelUp(GameObject go)
	{

	}

	/// <summary>
	/// Sets the selection to zero before anything else, so the scroll, dots and select animation
	/// all start on the first fairy.
	/// </summary>
	public void RefreshData()
	{
		nowIndex = 0;

		RefreshTextDatas();
		RefreshPreview();
		RefreshPageDots();
		RefreshDetails();
	}

	private void RefreshTextDatas()
	{
		lblDesc.text = TextDataManager.instance.GetText("UI_GUILD_FAIRY_DESC");
		lblDesc2.text = TextDataManager.instance.GetText("UI_GUILD_FAIRY_DESC2");
		lblAbilityText.text = TextDataManager.instance.GetText("UI_GUILD_FAIRY_ABILITY");
	}

	/// <summary>
	/// Each effect is initialized again before it starts, so calling this on every page change
	/// restarts all three effects.
	/// </summary>
	private void RefreshDetails()
	{
	    uiEffectPlatform.Init();
	    uiEffectPlatform.StartEffect(true);
	    uiEffectEquipped.Init();
	    uiEffectEquipped.StartEffect(true);
	    uiEffectComingSoon.Init();
	    uiEffectComingSoon.StartEffect(true);
	}

	private void RefreshFairyDetail()
	{
		lblFairyName.text = nowIndex.ToString();
	}

	private void RefreshDonation()
	{
		bool lockDonation = false;

		if (lockDonation)
		{
			btnDonation.isEnabled = false;
			sprDonation.color = Util.HexToColor("434551");
			lblDonationText.color = Util.HexToColor("51535d");
			lblDonation.color = Util.HexToColor("51535d");
		}
		else
		{
			btnDonation.isEnabled = true;
			sprDonation.color = Util.HexToColor("7f53ef");
			lblDonationText.color = Util.HexToColor("ffffff");
			lblDonation.color = Util.HexToColor("ffffff");
		}
	}

	private void RefreshLevelUp()
	{
		bool isMaxLevel = false;

		if (isMaxLevel)
		{
			objLevelUp.gameObject.SetActive(false);
			objCompletedLevelUp.gameObject.SetActive(true);
		}
		else
		{
			objLevelUp.gameObject.SetActive(true);
			objCompletedLevelUp.gameObject.SetActive(false);

			bool lockLevelUp = false;
			bool overLevelUp = true;

			if (lockLevelUp)
			{
				btnLevelUp.isEnabled = false;
				sprLevelUp.color = Util.HexToColor("434551");
				lblLevelUp.color = Util.HexToColor("51535d");
				lblLevelUp.text = TextDataManager.instance.GetText("UI_GUILD_FAIRY_LOW_GUILD_LEVEL");
			}
			else if (!overLevelUp)
			{
				btnLevelUp.isEnabled = false;
				sprLevelUp.color = Util.HexToColor("434551");
				lblLevelUp.color = Util.HexToColor("51535d");
				lblLevelUp.text = TextDataManager.instance.GetText("UI_GUILD_FAIRY_LEVEL_UP");
			}
			else
			{
				btnLevelUp.isEnabled = true;
				sprLevelUp.color = Util.HexToColor("7f53ef");
				lblLevelUp.color = Util.HexToColor("ffffff");
				lblLevelUp.text = TextDataManager.instance.GetText("UI_GUILD_FAIRY_LEVEL_UP");
			}
		}
	}

	private void RefreshPreview()
	{
		// StopCoroutine with a string only stops coroutines started with that same string, which
		// is why both calls use the name; stopping first keeps a repeated refresh from running two
		// builds over the same list.
		StopCoroutine("RefreshPreviewProcess");
		StartCoroutine("RefreshPreviewProcess");
	}

	private IEnumerator RefreshPreviewProcess()
	{
		// Unity's Instantiate copies the source's active state, so clones made below stay inactive
		// until they are switched on after the frame wait.
		uiPreviewFairySrc.gameObject.SetActive(false);

		// Tops the pool up to one preview per entry; with 6 entries the first run creates clones
		// named 0 to 5 and later runs create none.
		while (uiPreviewFairys.Count < objDatas.Count)
		{
			UIPreviewGuildFairy uiPreviewFairy = Instantiate(uiPreviewFairySrc) as UIPreviewGuildFairy;
			uiPreviewFairy.transform.parent = uiPreviewFairySrc.transform.parent;
			uiPreviewFairy.transform.localPosition = Vector3.zero;
			uiPreviewFairy.transform.localScale = Vector3.one;
			uiPreviewFairy.gameObject.name = "UIPreviewGuildFairy: " + uiPreviewFairys.Count;
			uiPreviewFairys.Add(uiPreviewFairy);
		}

		// Waits one frame between creating the clones and resetting them.
		yield return null;

		for (int i = 0; i < uiPreviewFairys.Count; i++)
		{
			// Each preview starts at the parent origin with zero scale and disabled, before the
			// circle scroll is initialized.
			uiPreviewFairys[i].transform.localPosition = Vector3.zero;
			uiPreviewFairys[i].transform.localScale = Vector3.zero;
			uiPreviewFairys[i].Disable();

			if (i < objDatas.Count)
			{
				uiPreviewFairys[i].gameObject.SetActive(true);
			}
		}

		// The scroll opens on nowIndex and reports start, scrolling, completion and front-content
		// events to the handlers below; the last argument is null.
		uiCircleScroll.Init(nowIndex, OnStartScoll, OnScrolling, OnCompleteScroll, OnFrontContent, null);

		yield return null;

		// Loads one preview per frame to spread the loading cost; only previews made active above
		// are loaded.
		for (int i = 0; i < uiPreviewFairys.Count; i++)
		{
			if (uiPreviewFairys[i].gameObject.activeSelf)
			{
				uiPreviewFairys[i].LoadPreview(objDatas[i]);
				yield return null;
			}
		}

		// Runs only after every preview has loaded, so sorting and the select animation see the
		// full set.
		RefreshSortingOrder();
		RefreshSelectAnimation();
	}

	private void RefreshPageDots()
	{
		// The name must match the coroutine's method name exactly, including its spelling, for the
		// string-based stop and start to work.
		StopCoroutine("RefreshPageDotsProceess");
		StartCoroutine("RefreshPageDotsProceess");
	}

	private IEnumerator RefreshPageDotsProceess()
	{
		while (uiPageDots.Count < objDatas.Count)
		{
			UIPageDot uiPageDot = Instantiate(uiPageDots[0]) as UIPageDot;
			uiPageDot.transform.parent = uiPageDots[0].transform.parent;
			// Dots are 23 local units apart; the clone added when the list holds 5 dots sits at x
			// = 115.
			uiPageDot.transform.localPosition = Vector3.right * 23 * uiPageDots.Count;
			uiPageDot.transform.localScale = Vector3.one;
			uiPageDot.gameObject.name = "UIPageDot: " + uiPageDots.Count;
			uiPageDots.Add(uiPageDot);
		}

		yield return null;

		for (int i = 0; i < uiPageDots.Count; i++)
		{
			if (i < objDatas.Count)
			{
				uiPageDots[i].Init(i);
				uiPageDots[i].Refresh(nowIndex);
			}
			else
			{
				uiPageDots[i].Disable();
			}
		}

		// Centers the row by shifting its parent left by half the span between the first and last
		// dots: with 6 entries that is -(5 * 23 * 0.5) = -57.5.
		uiPageDots[0].transform.parent.localPosition = new Vector3(-((objDatas.Count - 1) * 23 * 0.5f), 0, 0);
	}

	private void OnStartScoll()
	{

	}

	private void OnScrolling()
	{
		// Called for every scroll update, so order and blur follow each preview's current angle on
		// the circle.
		RefreshSortingOrder();
	}

	private void OnCompleteScroll()
	{
		// Acts only when the settled page differs from the stored one, so a scroll that returns to
		// the same page changes nothing.
		if (nowIndex != uiCircleScroll.GetNowPage())
		{
			nowIndex = uiCircleScroll.GetNowPage();

			RefreshSortingOrder();
			RefreshSelectAnimation();
			RefreshPageDots();
			RefreshDetails();
		}
	}

	private void OnFrontContent()
	{
		Lobby.instance.audioManager.PlaySound("SFX_STAGE_SELECT");
	}

	/// <summary>
	/// Each active preview gets its sorting order and a fixed reflection setting, and its blur
	/// comes from its angle returned by the circle scroll.
	/// </summary>
	private void RefreshSortingOrder()
	{
		for (int i = 0; i < uiPreviewFairys.Count; i++)
		{
			if (uiPreviewFairys[i].gameObject.activeSelf)
			{
				uiPreviewFairys[i].SetSortingOrder();
				uiPreviewFairys[i].SetReflect(0, -0.2f, 0.35f);
				uiPreviewFairys[i].SetBlur(uiCircleScroll.GetAngle(i));
			}
		}
	}

	private void RefreshSelectAnimation()
	{
		// Indexes the preview list with nowIndex, so the previews must already be built when this
		// runs.
		uiPreviewFairys[nowIndex].StartSelectAnimation();

		for (int i = 0; i < uiPreviewFairys.Count; i++)
		{
			// Passes true for every preview except the selected one.
			uiPreviewFairys[i].RefreshReflectAnimation(i != nowIndex);
		}
	}
}
