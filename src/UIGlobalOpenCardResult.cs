/*
 * Drives one card slot in the box-result popup. RefreshData resets the slot face down and plays a
 * pop-in; a tap or StartFlip then turns it by squeezing and re-expanding its x scale. An item card
 * counts its experience up to the new total. A costume card fades its background, raises three
 * platform pieces and shows the costume name. New or crystal badges then pop in, and their
 * callbacks release the popup's click lock, open the unlock popup or grant crystals. Every flip
 * ends by asking the popup to update its buttons.
 */
using System.Collections;
using UnityEngine;

public class UIGlobalOpenCardResult : MonoBehaviour
{
	private const float CARD_APPEAR_SEC = 0.3f;
	private const float CARD_FLIP_SEC = 0.3f;
	private const float BADGE_SEC = 0.2f;
	private const float CONVERT_SEC = 1f;

    public AnimatedAlpha animatedAlpha;

	public GameObject objBadge;
	public GameObject objNewBadge;
    public GameObject objCrystalBadge;

	public UILabel lblCrystal;

	public UICard uiCard;

	public UIEffect cardEff;
    public UIEffect trailEff;
    public UIEffect newEff;

    public UICustomButton btnFlip;

    public GameObject objPlatform;
    public UISprite[] platforms;
    public UILabel lblPlatformName;

    private OpenBoxResultData resultData;

    /// <summary>
    /// Set as soon as a flip starts, so repeated taps and StartFlip calls are ignored; SetCoverSide
    /// clears it when the slot is reused.
    /// </summary>
    private bool isFlipped;
    /// <summary>
    /// Records whether this flip came from skip-all or Escape; if so, the crystal badge leaves the
    /// crystal grant to the popup.
    /// </summary>
    private bool isAutoFlip;
    /// <summary>
    /// Experience shown at the start of the count-up.
    /// </summary>
    private int startCount;

    private delegate void OnCompleteBadge();
    /// <summary>
    /// One slot only, so starting a badge replaces any earlier callback.
    /// </summary>
    private OnCompleteBadge onCompleteBadge = null;


    private void OnDestroy()
    {
        uiCard = null;

        objBadge = null;
        objNewBadge = null;
        objCrystalBadge = null;

        lblCrystal = null;
        animatedAlpha = null;
        cardEff = null;
        trailEff = null;
        newEff = null;
		resultData = null;
        btnFlip = null;
    }

    /// <summary>
    /// Taps are ignored after this card has flipped and while a costume card elsewhere holds the
    /// popup's lock.
    /// </summary>
    private void OnClickFlipCard(GameObject go_p)
    {
        if (!isFlipped && !UIGlobalOpenCard.instance.IsBtnClickLock())
        {
            StartFlip();
        }
    }

    /// <summary>
    /// Reactivates the slot and fills it face down. Costumes load by id; other items look up their
    /// object data and show the acquired count. The card texture stays hidden until the flip
    /// reveals it.
    /// </summary>
    public void RefreshData(OpenBoxResultData data_p)
	{
        gameObject.SetActive(true);
        resultData = data_p;
        if(data_p.isCostume) {
            uiCard.RefreshDataForCostume(data_p.id);
        } else {
		    uiCard.RefreshData(GameData.GetObjectData(data_p.id));
		    uiCard.RefreshCardAcquireCount(data_p.acquireCount);
        }
        
		uiCard.uiTexture.gameObject.SetActive(false);
		btnFlip.SetDelegateOnClick(OnClickFlipCard);
		btnFlip.SetPlaySound("SFX_BOX_CARDONE");
		btnFlip.isEnabled = true;

        SetCoverSide();

        cardEff.Init();
        trailEff.Init();
        newEff.Init();

        // The flip changes only the x scale, so copying y onto every axis restores square
        // proportions if a flip was left part-way when the slot was disabled.
        float t = uiCard.transform.localScale.y;
        uiCard.transform.localScale = Vector3.one * t;

		AppearCard();
	}

    private void AppearCard()
    {
        StopCoroutine("AppearCardProcess");
        StartCoroutine("AppearCardProcess");
    }

    /// <summary>
    /// Over 0.3 s the slot shrinks from 1.35 to 1 (start 1.35, change -0.35) while fading in. Both
    /// values are then pinned, because the last frame may fall short.
    /// </summary>
    private IEnumerator AppearCardProcess()
    {
        SystemPopupManager.instance.audioManager.PlaySound("SFX_BOX_CARD_LIST");

        float startTime = Time.time;
        float endTime = startTime + CARD_APPEAR_SEC;
        while (Time.time <= endTime)
        {
            float value = MathDatas.easeOut(Time.time - startTime, 1.35f, -0.35f, 1f, CARD_APPEAR_SEC);
            this.transform.localScale = Vector3.one * value;
            animatedAlpha.alpha = MathDatas.easeOut(Time.time - startTime, 0f, 1f, 1f, CARD_APPEAR_SEC);
            yield return null;
        }

        transform.localScale = Vector3.one;
        animatedAlpha.alpha = 1f;

        yield break;
    }

	private void SetCoverSide()
	{
		objBadge.gameObject.SetActive(false);
		objNewBadge.gameObject.SetActive(false);
        objCrystalBadge.gameObject.SetActive(false);
		uiCard.SetCoverSide();
        objPlatform.SetActive(false);
        isFlipped = false;
	}

	/// <summary>
	/// The badge container stays hidden here; AnimateBadgeProcess shows it once a badge is started.
	/// </summary>
	private void SetInfoSide()
	{
		objBadge.gameObject.SetActive(false);
		objNewBadge.gameObject.SetActive(resultData.isNew);
        objCrystalBadge.gameObject.SetActive(resultData.isCrystal);
        uiCard.SetInfoSide(resultData.isCostume);
	}

	public void StartFlip(bool isAutoFlip_p = false)
	{
        if (!isFlipped)
        {
            isAutoFlip = isAutoFlip_p;
            btnFlip.isEnabled = false;
            isFlipped = true;
            StartCoroutine("FlipProcess");
        }
	}

	public bool IsFlipped()
	{
		return isFlipped;
	}

	/// <summary>
	/// Costume cards take the click lock for the whole reveal. Each flip turns the card edge-on,
	/// swaps its face, then widens it again before the item or costume branch runs.
	/// </summary>
	private IEnumerator FlipProcess()
	{
        if (resultData.isCostume)
        {
            // A costume card blocks taps on other cards; the lock is released when its new or
            // crystal badge finishes, or after the reveal when it has neither.
            UIGlobalOpenCard.instance.SetBtnClickLock(true);
        }

        if (!resultData.isCostume)
        {
            // Counting starts from the total before this box. Example: total 12 with 3 acquired
            // starts at 9 and counts up to 12.
            startCount = resultData.totalCount - resultData.acquireCount;
            uiCard.RefreshCardExp(startCount);
        }

        float startTime = Time.time;
        float totalSec = 0.15f;
        float endTime = startTime + totalSec;
        float baseScale = uiCard.transform.localScale.y;
		while (Time.time <= endTime)
        {
            // First half: x scale eases from 1 to 0 over 0.15 s. The face swaps while the card is
            // edge-on, then the second half eases from 0 back to 1.
            float value = MathDatas.easeIn(Time.time - startTime, 1f, -1f, 1f, totalSec);
            uiCard.transform.localScale = new Vector3(baseScale * value, baseScale, baseScale);
            yield return null;
        }

        uiCard.transform.localScale = new Vector3(0f, baseScale, baseScale);
        SetInfoSide();

        uiCard.uiTexture.gameObject.SetActive(true);

        startTime = Time.time;
        endTime = startTime + totalSec;
        while (Time.time <= endTime)
        {
            float value = MathDatas.easeOut(Time.time - startTime, 0f, 1f, 1f, totalSec);
            uiCard.transform.localScale = new Vector3(baseScale * value, baseScale, baseScale);
            yield return null;
        }

        uiCard.transform.localScale = Vector3.one * baseScale;

        if (resultData.isCostume)
        {
            newEff.StartEffect(true);
            SystemPopupManager.instance.audioManager.PlaySound("SFX_EFFECT_CARDGET");

            yield return new WaitForSeconds(0.95f);

            totalSec = 0.35f;

            startTime = Time.time;
            endTime = startTime + totalSec;
            while (Time.time <= endTime)
            {
                float value = MathDatas.easeOut(Time.time - startTime, 1f, -1f, 1f, totalSec);
                uiCard.sprBackground.alpha = value;
                yield return null;
            }

            uiCard.sprBackground.alpha = 0f;

            objPlatform.SetActive(true);

            for (int i = 0; i < platforms.Length; i++)
            {
                platforms[i].gameObject.SetActive(false);
                platforms[i].gameObject.transform.localScale = Vector3.zero;
            }

			lblPlatformName.text = string.Empty;

            totalSec = 0.5f;

            startTime = Time.time;
            endTime = startTime + totalSec;

            // Progress runs from 0 to 1 over 0.5 s. A piece appears once progress passes its start
            // rate and grows over the next 0.6 of progress, ending at 0.6, 0.9 and 0.8 for pieces
            // 0, 1 and 2. These three-entry arrays cover platforms[0] to platforms[2].
            float[] startRates = { 0f, 0.3f, 0.2f };
            float[] movingRates = { 0.6f, 0.6f, 0.6f };
            int[] moveSteps = { 0, 0, 0 };

            while (Time.time <= endTime)
            {
                float value = (Time.time - startTime) / totalSec;

                for (int i = 0; i < platforms.Length; i++)
                {
                    if (moveSteps[i] == 0)
                    {
                        if (startRates[i] < value)
                        {
                            moveSteps[i] = 1;
                            platforms[i].gameObject.SetActive(true);
                        }
                    }
                    else if (moveSteps[i] == 1)
                    {
                        if (startRates[i] + movingRates[i] <= value)
                        {
                            moveSteps[i] = 2;
                            platforms[i].transform.localScale = Vector3.one;
                        }
                        else
                        {
                            float v = MathDatas.easeOut(value - startRates[i], 0f, 1f, 1f, movingRates[i]);

                            switch (i)
                            {
                                case 0:
                                    {
                                        platforms[i].transform.localScale = new Vector3(1f, v, 1f);

                                        // Piece 0 grows upward and lifts the costume texture by up
                                        // to 30 units as it does.
                                        uiCard.uiTexture.transform.localPosition = Vector3.up * (v * 30f);
                                    }
                                    break;
                                case 1:
                                    {
										platforms[i].transform.localScale = new Vector3(v, 1f, 1f);
                                    }
                                    break;
                                case 2:
                                    {
										platforms[i].transform.localScale = new Vector3(v, 1f, 1f);

                                        // The costume name appears once piece 2 is more than
                                        // halfway grown.
                                        if (v > 0.5f)
                                        {
                                            lblPlatformName.text = UIUtil.GetCostumeNameText(resultData.id);
                                        }
                                    }
                                    break;
                            }
                        }
                    }


                }
                yield return null;
            }

            // A new badge takes precedence over a crystal badge, and that badge's callback
            // releases the lock. With no badge, the lock is released here.
            if (resultData.isNew)
            {
                StartNewBadge(OnCompleteNewBadge);
            }
            else if (resultData.isCrystal)
            {
                StartCrystalBadge(OnCompleteCrystalBadge);
            }
            else
            {
                UIGlobalOpenCard.instance.SetBtnClickLock(false);
            }
        }
        else
        {
            totalSec = 0.35f;
            startTime = Time.time;
            endTime = startTime + totalSec;
            // Counts experience from the start value to the total over 0.35 s with ease-in,
            // truncating to whole numbers, then pins it to the total.
            while (Time.time < endTime)
            {
                uiCard.RefreshCardExp((int)MathDatas.easeIn(Time.time - startTime, startCount, resultData.totalCount - startCount, 1f, totalSec));
                yield return null;
            }
			uiCard.RefreshCardExp(resultData.totalCount);

            if (resultData.isCrystal)
            {
                StartCrystalBadge(OnCompleteCrystalBadge);
            }
        }

		// Runs right after any badge has started, not after it ends.
		UIGlobalOpenCard.instance.ShowButtons();
	}

    /// <summary>
    /// Opens the unlock popup for the new costume, then releases the popup's click lock.
    /// </summary>
    private void OnCompleteNewBadge()
    {
		UIGlobalUnLock.instance.OpenNewCostume(GameData.GetCostumeData(resultData.id));
        UIGlobalOpenCard.instance.SetBtnClickLock(false);
    }

    private void OnCompleteCrystalBadge()
    {
        UIGlobalOpenCard.instance.SetBtnClickLock(false);
        // Only a hand-flipped card grants its own crystals; after an auto flip the popup grants
        // the remainder in ShowButtons.
        if (!isAutoFlip)
        {
            UIGlobalOpenCard.instance.StartAcquireCrystal(resultData.crystalCount);
        }
    }

    private void StartNewBadge(OnCompleteBadge onCompleteBadge_p)
    {
        onCompleteBadge = onCompleteBadge_p;
        AnimateBadge();
    }

    private void StartCrystalBadge(OnCompleteBadge onCompleteBadge_p)
    {
        onCompleteBadge = onCompleteBadge_p;

        // Shows the crystal amount on the badge, for example "x30" for 30 crystals.
        lblCrystal.text = string.Format("x{0}", resultData.crystalCount);

        AnimateBadge();
    }

    private void AnimateBadge()
    {
        StopCoroutine("AnimateBadgeProcess");
        StartCoroutine("AnimateBadgeProcess");
    }

    /// <summary>
    /// Pops the badge in from 0 to 1 over BADGE_SEC with ease-out-back, which can overshoot before
    /// settling. It then pins the scale to 1 and runs the stored callback.
    /// </summary>
    private IEnumerator AnimateBadgeProcess()
    {
        objBadge.gameObject.SetActive(true);

        float startTime = Time.time;
        float endTime = startTime + BADGE_SEC;
        while (Time.time <= endTime)
        {
            float value = MathDatas.easeOutBack(Time.time - startTime, 0f, 1f, 1f, BADGE_SEC);
            objBadge.transform.localScale = Vector3.one * value;
            yield return null;
        }

        objBadge.transform.localScale = Vector3.one;

        if (onCompleteBadge != null)
        {
            onCompleteBadge();
        }
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
