/*
 * Runs the boss fight-phase minigame. Show stores a completion callback and starts
 * FightPhaseProcess. That coroutine's first round clones the slot template, waits out the intro
 * animation, moves the button panel onto a higher-depth panel and starts a 15-second countdown.
 * Each round gives every slot a random Fire, Ice or Median prompt, then judges the held buttons
 * against the current slot once per frame until the last slot is judged, and starts another round.
 * Press handlers only record button state. CheckFight and SetFightResultOne judge it, count
 * successes and set a one-second miss lockout that input and Hide both wait on. End returns the
 * count.
 */
using System.Collections;

using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;

public class UIGameBossFightPhase : MonoBehaviour
{
    private const float FIGHT_PHASE_READY_TERM = 1.0f;
    private const float FIGHT_PHASE_MAKESLOT_TERM = 0.1f;
    private const float FIGHT_PHASE_FIGHT_CHECK_TIME = 0.1f;

    /// <summary>
    /// Seconds from the first round's start until the callback fires and the countdown begins
    /// (TOTAL), and until the buttons are moved and slots start filling (SLOT).
    /// </summary>
    private const float FIGHT_PHASE_TOTAL_ANIMATION_TIME = 5.1f;
    private const float FIGHT_PHASE_SLOT_ANIMATION_TIME = 4.08f;
    /// <summary>
    /// Reused for every slot reveal, so no new WaitForSeconds is made per slot.
    /// </summary>
    private readonly YieldInstruction waitForSlot = new WaitForSeconds(0.1f);
    private readonly YieldInstruction waitForReady = new WaitForSeconds(1.0f);


    public Animator uiAnimator;

    public GameObject pnlFightBtns;
    public UIButton btnFightFire;
    public UIButton btnFightIce;
    public GameObject pnlSlots;
    public UIFightPhaseSlot[] fightPhaseSlots;
    public GameObject pnlFightInfo;
    public UISlider sliderRemainTime;
    public AnimatedSlideValue slideValue;
    public UILabel lblBigRemainTime;
    public UILabel lblSmallRemainTime;

    public GameObject[] effects;

    /// <summary>
    /// Random.Range(1, 4) in FightPhaseProcess yields only 1 to 3, so prompts are Fire, Ice or
    /// Median. Failed is written over a prompt on a miss, and None is not set in this class.
    /// </summary>
    public enum FightSlotType
    {
        None,
        Fire,
        Ice,
        Median,
        Failed
    }

    public delegate void OnCompleteDirection();

    /// <summary>
    /// Invoked once, after the first round's intro, then cleared so a later round cannot call it
    /// again.
    /// </summary>
    private OnCompleteDirection onDirection;

    private int randNum;

    private Coroutine coPhase;

    private Vector3 clockRotation = new Vector3(0, 0, -30);

    /// <summary>
    /// Set by SetFightResultOne after the last slot is judged; it ends the per-frame check loop of
    /// the current round.
    /// </summary>
    private bool isFinished;
    /// <summary>
    /// Game-time deadlines for the first-round intro (waitTime, finishTime) and for the countdown
    /// (targetTime).
    /// </summary>
    private float waitTime;
    private float finishTime;
    private float targetTime;

    /// <summary>
    /// Time of the first press of a pair. Together with FIGHT_PHASE_FIGHT_CHECK_TIME it bounds how
    /// long a Median slot waits for the second button.
    /// </summary>
    private float pressStartTime;
    /// <summary>
    /// True from the first press until a slot is judged; CheckFight does nothing while it is false.
    /// </summary>
    private bool isPressStarted;
    private bool isFirePressed;
    private bool isIcePressed;

    private ObscuredInt totalSuccessCount = 0;
    /// <summary>
    /// Game time until which presses and checks are ignored after a miss, and until which Hide
    /// waits.
    /// </summary>
    private ObscuredFloat missTime = 0f;
    /// <summary>
    /// True while slots are being filled; presses are ignored then.
    /// </summary>
    private ObscuredBool isAnimationTime = false;

    private System.Collections.Generic.List<FightSlotType> slotTypeList = new System.Collections.Generic.List<FightSlotType>();

    /// <summary>
    /// Index into both slotTypeList and fightPhaseSlots of the slot being judged.
    /// </summary>
    private ObscuredInt slotIndex = 0;

    private Vector3 damageUIPos = new Vector3(-137.0f, 172.0f, 0.0f);

    /// <summary>
    /// True only for the first round after Show. It gates slot cloning, the intro wait, the
    /// callback and the timer start.
    /// </summary>
    private bool isFirst = true;

    /// <summary>
    /// Running position for cloned slots. It gains 100 on x per slot index, so on a first Show slot
    /// 1 sits at x -200 and slot 2 at x -100. It is never reset and is only applied to slots that
    /// are null.
    /// </summary>
    private Vector3 phaseSlotPos = new Vector3(-300.0f, 0, 0);

    private Coroutine coTimeCheck;

    private Coroutine coHide;

    void OnDestroy()
    {
        uiAnimator = null;
        pnlFightBtns = null;
        btnFightFire = null;
        btnFightIce = null;
        pnlSlots = null;
        if (fightPhaseSlots != null)
        {
            for (int i = 0; i < fightPhaseSlots.Length; i++)
            {
                fightPhaseSlots[i] = null;
            }
        }
        pnlFightInfo = null;
        sliderRemainTime = null;
        slideValue = null;
        lblBigRemainTime = null;
        lblSmallRemainTime = null;
        if (effects != null)
        {
            for (int i = 0; i < effects.Length; i++)
            {
                effects[i] = null;
            }
        }
    }

    private void Start()
    {
        // UIEventListener.Get adds or returns the listener on the button; onPress reports both
        // press and release.
        UIEventListener.Get(btnFightFire.gameObject).onPress += OnPressFightFire;
        UIEventListener.Get(btnFightIce.gameObject).onPress += OnPressFightIce;
    }

    public void Init()
    {
        Hide();
    }

    /// <summary>
    /// Resets the success count and the input block on every Show, but slot clones made by an
    /// earlier Show are kept.
    /// </summary>
    public void Show(OnCompleteDirection callback_p)
    {
        onDirection = callback_p;

        this.gameObject.SetActive(true);

        slideValue.enabled = true;


        uiAnimator.enabled = true;
        uiAnimator.SetTrigger("start");


        totalSuccessCount = 0;
        isAnimationTime = false;

        GamePlay.instance.audioManager.PlaySound("SFX_EFFECT_BOSS_UI");

        StartFightPhase();
    }

	public void Restart()
    {
        RestartFightPhase();
    }

    /// <summary>
    /// Undoes the first round's reparenting so the button panel goes back under this object, then
    /// plays the end animation. The running round is not stopped here; Hide does that.
    /// </summary>
    public int End()
    {
        pnlFightBtns.transform.parent = this.transform;
        pnlFightBtns.transform.localPosition = GamePlay.vec3Zero;
        pnlFightBtns.transform.localScale = GamePlay.vec3One;

        uiAnimator.enabled = true;
        uiAnimator.SetTrigger("end");

        return totalSuccessCount;
    }

    public void DisableSlots()
    {
        for (int i = 0; i < fightPhaseSlots.Length; ++i)
        {
            fightPhaseSlots[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stopping coPhase ends the round loop. During a miss lockout, deactivation is deferred to
    /// HideProcess until missTime passes.
    /// </summary>
    public void Hide()
    {
        if (coPhase != null)
        {
            StopCoroutine(coPhase);
            coPhase = null;
        }

        if (missTime > GamePlay.time)
        {
            coHide = StartCoroutine(HideProcess());
        }
        else
        {
            DoHide();
        }
    }

    private IEnumerator HideProcess()
    {
        while(missTime > GamePlay.time)
        {
            yield return null;
        }

        DoHide();
    }

    /// <summary>
    /// In Unity, deactivating the GameObject also stops every coroutine on this component,
    /// including the countdown.
    /// </summary>
    private void DoHide()
    {
        this.gameObject.SetActive(false);
        pnlSlots.SetActive(false);
    }

    private void StartFightPhase()
    {
        isFirst = true;
        RestartFightPhase();
    }

    /// <summary>
    /// Stops any round already running before starting a new one. It is also reached from the end
    /// of FightPhaseProcess through Restart, which replaces the finished round with a fresh one.
    /// </summary>
    private void RestartFightPhase()
    {
        if (coPhase != null)
        {
            StopCoroutine(coPhase);
        }

        coPhase = StartCoroutine(FightPhaseProcess());
    }

    private IEnumerator FightPhaseProcess()
    {
        // Each round starts from slot 0 with an empty prompt list.
        slotIndex = 0;
        isFinished = false;

        slotTypeList.Clear();

        if (isFirst == true)
        {
            pnlSlots.SetActive(true);

			// Slot 0 is the template. It is hidden here, and each null entry after it is filled
			// with a clone under the same parent and scale.
			fightPhaseSlots[0].gameObject.SetActive(false);

            for (int i = 1; i < fightPhaseSlots.Length; ++i)
            {
				phaseSlotPos.x += 100.0f;

                if (fightPhaseSlots[i] != null)
                    continue;

				fightPhaseSlots[i] = Instantiate(fightPhaseSlots[0]) as UIFightPhaseSlot;

				fightPhaseSlots[i].transform.parent = fightPhaseSlots[0].transform.parent;
				fightPhaseSlots[i].transform.localScale = fightPhaseSlots[0].transform.localScale;
				fightPhaseSlots[i].transform.localPosition = phaseSlotPos;
                fightPhaseSlots[i].gameObject.SetActive(false);

            }

            // With game time at 10.0, the buttons move at 14.08 and the callback and countdown
            // come at 15.1, after the slot reveals.
            waitTime = GamePlay.time + FIGHT_PHASE_SLOT_ANIMATION_TIME;
            finishTime = GamePlay.time + FIGHT_PHASE_TOTAL_ANIMATION_TIME;


            while (waitTime > GamePlay.time)
            {
                yield return null;
            }

            // Moved under UIGamePlayBase's pnlDepth30 with a reset local transform; End moves it
            // back.
            pnlFightBtns.transform.parent = UIGamePlayBase.instance.pnlDepth30;
            pnlFightBtns.transform.localPosition = GamePlay.vec3Zero;
            pnlFightBtns.transform.localScale = GamePlay.vec3One;

            // The off/on toggle runs OnDisable and OnEnable on the panel's components under the
            // new parent.
            pnlFightBtns.SetActive(false);
            pnlFightBtns.SetActive(true);

        }

        // Input is blocked while prompts are revealed, one every 0.1 s.
        isAnimationTime = true;

        for (int i = 0; i < fightPhaseSlots.Length; i++)
        {
            randNum = Random.Range(1, 4);

            slotTypeList.Add((FightSlotType)randNum);
            fightPhaseSlots[i].SetSlot((FightSlotType)randNum);
            fightPhaseSlots[i].gameObject.SetActive(true);

            yield return waitForSlot;
        }

        isAnimationTime = false;

        // The callback fires once, then the slide animation and animator are turned off and the
        // 15-second countdown starts. Later rounds skip this.
        if (isFirst == true)
        {
            while (finishTime > GamePlay.time)
            {
                yield return null;
            }

            if (onDirection != null)
            {
                onDirection();
                onDirection = null;
            }

            slideValue.enabled = false;

            uiAnimator.enabled = false;

            coTimeCheck = StartCoroutine(CheckPhaseTimer());

            isFirst = false;
        }

        // SetOrder(true) marks the slot being judged; SetFightResultOne moves the mark forward.
        fightPhaseSlots[0].SetOrder(true);

        isFinished = false;
        // One CheckFight per frame; the loop ends when the last slot is judged.
        while (isFinished == false)
        {
            CheckFight();

            yield return null;
        }

        // A new round with fresh prompts starts at once; rounds go on until Hide stops coPhase.
        Restart();
    }

    IEnumerator CheckPhaseTimer()
    {
        // The countdown only drives the display. When it ends, the labels keep their last values.
        targetTime = GamePlay.time + 15.0f;

        while (targetTime > GamePlay.time)
        {
            // With 7.456 s left, the slider shows about 0.497, the big label 7 and the small label
            // .46.
            sliderRemainTime.value = (targetTime - GamePlay.time) / 15.0f;

            lblBigRemainTime.text = Mathf.FloorToInt(targetTime - GamePlay.time).ToString();
            // This takes the digits after the separator; the invariant culture always writes the
            // decimal part after a '.'.
            lblSmallRemainTime.text = "." + (targetTime - GamePlay.time).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture).Split('.')[1];

            yield return null;
        }
    }

    /// <summary>
    /// Only records state; judging waits for the next CheckFight. The first press of either button
    /// starts the pair timer, and the effect is switched off and on to restart it on every press.
    /// Release clears only this button's flag.
    /// </summary>
    private void OnPressFightFire(GameObject go_p, bool isPress_p)
    {
        if (isAnimationTime == true)
            return;

        if (missTime > GamePlay.time)
            return;
        
        if (isPress_p == true)
        {
            if (isPressStarted == false)
            {
                pressStartTime = GamePlay.time;
                isPressStarted = true;
            }

            isFirePressed = true;

            effects[0].SetActive(false);
            effects[0].SetActive(true);

        }
        else
        {
            isFirePressed = false;
        }
    }

    /// <summary>
    /// Mirrors OnPressFightFire for the ice button and effects[1].
    /// </summary>
    private void OnPressFightIce(GameObject go_p, bool isPress_p)
    {
        if (isAnimationTime == true)
            return;

        if (missTime > GamePlay.time)
            return;
        
        if (isPress_p == true)
        {
            if (isPressStarted == false)
            {
                pressStartTime = GamePlay.time;
                isPressStarted = true;
            }

            isIcePressed = true;

            effects[1].SetActive(false);
            effects[1].SetActive(true);

        }
        else
        {
            isIcePressed = false;
        }
    }

    /// <summary>
    /// Judges the current slot from the buttons held at this frame. If a pair was started but both
    /// buttons are released by now, it is a miss. A Median slot needs both buttons; with one held
    /// it waits until FIGHT_PHASE_FIGHT_CHECK_TIME after the first press. So fire at 3.00 and ice
    /// at 3.05 succeed, while a lone press fails on the first frame after 3.10. Fire or Ice slots
    /// need exactly their own button; holding the other one as well fails.
    /// </summary>
    private void CheckFight()
    {
        if (isPressStarted == false)
            return;

        if (missTime > GamePlay.time)
            return;

        if (isFirePressed == false && isIcePressed == false)
        {
            SetFightResultOne(false);
        }
        else if (slotTypeList[slotIndex] == FightSlotType.Median)
        {
            if (isFirePressed == true && isIcePressed == true)
            {
                SetFightResultOne(true);
            }
            else
            {
                if (pressStartTime + FIGHT_PHASE_FIGHT_CHECK_TIME < GamePlay.time)
                {
                    SetFightResultOne(false);
                }
            }
        }
        else if (slotTypeList[slotIndex] == FightSlotType.Fire && isFirePressed == true && isIcePressed == false)
        {
            SetFightResultOne(true);
        }
        else if (slotTypeList[slotIndex] == FightSlotType.Ice && isFirePressed == false && isIcePressed == true)
        {
            SetFightResultOne(true);
        }
        else
        {
            SetFightResultOne(false);
        }
    }

    /// <summary>
    /// Clears press state so the next slot needs a fresh press. A miss marks the prompt Failed,
    /// plays the miss animation and sets missTime one second ahead, which blocks presses,
    /// CheckFight and Hide until it passes. A success adds to the count and shows damage text at
    /// damageUIPos.
    /// </summary>
    private void SetFightResultOne(bool isSuccess)
    {
        isPressStarted = false;

        isFirePressed = false;
        isIcePressed = false;

        if (isSuccess == false)
        {
            slotTypeList[slotIndex] = FightSlotType.Failed;

			uiAnimator.enabled = true;
			uiAnimator.SetTrigger("miss");

            missTime = GamePlay.time + 1.0f;

            GamePlay.instance.audioManager.PlaySound("SFX_EFFECT_BOSS_BTN_MISS");
        }
        else
        {
            totalSuccessCount++;

            UIGamePlayBase.instance.uiCommon.SetEtcText(UIGameEtcText.TextType.BOSSEDAMAGE, damageUIPos, true);
            
			GamePlay.instance.audioManager.PlaySound("SFX_EFFECT_BOSS_BTN_OK");
        }

        fightPhaseSlots[slotIndex].SetResult(isSuccess);
        fightPhaseSlots[slotIndex].SetOrder(false);

        // Judging the last slot ends the round; otherwise the mark moves to the next slot.
        if (slotIndex == slotTypeList.Count - 1)
        {
            isFinished = true;
        }
        else
        {
            slotIndex++;
            fightPhaseSlots[slotIndex].SetOrder(true);
        }


    }

    /// <summary>
    /// Plays the slot-set sound; nothing in this class calls it.
    /// </summary>
    public void EventSoundPlay()
    {
        GamePlay.instance.audioManager.PlaySound("SFX_EFFECT_BOSS_UI_SET");
    }
}
