/*
 * Spawns a reusable set of bouncing coins for a kick-coin reward, moves them every frame, and
 * shows a "+amount" label that fades in, rises and fades out. Init activates the object, then
 * starts two coroutines side by side: one sets up and bounces the coins, the other animates the
 * label. The coin coroutine grows the pool from the hidden template, gives each coin a size tier,
 * starts the endless bounce loop and plays a sound for the currency type. Every coin shares one
 * acquire-sound callback, and it plays at most once per Init. Disable hides the coins but keeps
 * the pool for the next Init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIBounceCoinMaker : MonoBehaviour
{
    public UIBounceCoin bounceCoinSrc;
    public GameObject objAcquireValue;
    public UILabel lblValue;
    public UILabel lblType;

    private KickCoinData kickCoinData;

    /// <summary>
    /// The pool only grows: coins past the current count are disabled rather than destroyed.
    /// </summary>
    private List<UIBounceCoin> bounceCoins = new List<UIBounceCoin>();

    private BounceCurrencyOptions option;
    private bool isInGame;
    private bool isPlayedAcquireSound;
    private float startTime;
    private float endTime;
    private float timeRate;

    public void Init(KickCoinData data_p, BounceCurrencyOptions option_p, bool isInGame_p)
    {
        gameObject.SetActive(true);

        kickCoinData = data_p;
        option = option_p;
        isInGame = isInGame_p;
        isPlayedAcquireSound = false;

        InitBounceCoins();
        ShowAcquireAmount();
    }

    private void InitBounceCoins()
    {
        // Coroutines are started by name, so stopping the same name first cancels a run left over
        // from an earlier Init before the new one starts.
        StopCoroutine("InitBounceCoinsProcess");
        StartCoroutine("InitBounceCoinsProcess");
    }

    private IEnumerator InitBounceCoinsProcess()
    {
        bounceCoinSrc.gameObject.SetActive(false);

        int _coinCount = kickCoinData.totalCoinCount;

        // Example: with 8 pooled coins and totalCoinCount 5, nothing is created, and coins 5 to 7
        // are disabled in the loop below.
        while(bounceCoins.Count < _coinCount)
        {
            UIBounceCoin _bounceCoin = Instantiate(bounceCoinSrc) as UIBounceCoin;

            _bounceCoin.transform.parent = bounceCoinSrc.transform.parent;
            _bounceCoin.transform.localPosition = Vector3.zero;
            _bounceCoin.transform.localScale = Vector3.one;
            _bounceCoin.gameObject.name = "UIBounceCoin: " + bounceCoins.Count;

            bounceCoins.Add(_bounceCoin);
        }

        yield return null;

        for(int i = 0; i < bounceCoins.Count; i++)
        {
            if(i < _coinCount)
            {
                // Tiers go by index. With small 3, midium 2 and total 6, indices 0–2 get tier 0,
                // 3–4 get tier 1 and 5 gets tier 2.
                if(i < kickCoinData.smallCoinCount)
                {
                    bounceCoins[i].Init(new BounceCoinData(kickCoinData.type, 0), isInGame, PlayAcquireSound);
                }
                else if(i < kickCoinData.smallCoinCount + kickCoinData.midiumCoinCount)
                {
                    bounceCoins[i].Init(new BounceCoinData(kickCoinData.type, 1), isInGame, PlayAcquireSound);
                }
                else
                {
                    bounceCoins[i].Init(new BounceCoinData(kickCoinData.type, 2), isInGame, PlayAcquireSound);
                }
            }
            else
            {
                bounceCoins[i].Disable();
            }
        }

        StartBounce();

        PlayBounceCoinSound();
    }

    private void PlayBounceCoinSound()
    {
        // CRYSTAL reuses the ruby sound, and any other type plays nothing.
        switch(kickCoinData.type)
        {
            case "RUBY": 
                SystemPopupManager.instance.audioManager.PlaySound("SFX_BOX_RUBY");
                break;
            case "GOLD": 
                SystemPopupManager.instance.audioManager.PlaySound("SFX_BOX_COIN");
                break;
            case "CRYSTAL": 
                SystemPopupManager.instance.audioManager.PlaySound("SFX_BOX_RUBY");
                break;
        }
    }

    private void PlayAcquireSound()
    {
        // Every coin gets this callback, and Init resets the flag, so only the first coin to call
        // it in each round plays the sound.
        if(!isPlayedAcquireSound)
        {
            isPlayedAcquireSound = true;

            SystemPopupManager.instance.audioManager.PlaySound("SFX_EFFECT_RESULT_GOLD");
        }
    }

    public void StartBounce()
    {
        StopCoroutine("BounceProcess");
        StartCoroutine("BounceProcess");
    }

    private IEnumerator BounceProcess()
    {
        // Each coin gets its random motion once per start; the loop after that runs until it is
        // stopped or the object is deactivated.
        for(int i = 0; i < bounceCoins.Count; i++)
        {
            bounceCoins[i].SetRandomMovingDatas(option);
        }

        while(true)
        {
            for(int i = 0; i < bounceCoins.Count; i++)
            {
                // Inactive coins, such as disabled extras, are skipped.
                if(bounceCoins[i].gameObject.activeSelf) bounceCoins[i].Refresh();
            }

            yield return null;
        }
    }

    private void ShowAcquireAmount()
    {
        // The label group stays hidden until the coroutine turns it on.
        objAcquireValue.gameObject.SetActive(false);

        lblValue.alpha = 1;
        lblValue.text = string.Format("+{0}", Util.GetCommaString(kickCoinData.amount));
        lblType.text = TextDataManager.instance.GetText(string.Format("TEXT_CURRENCY_{0}", kickCoinData.type));

        switch(kickCoinData.type)
        {
            case "GOLD": 
                lblType.color = Util.HexToColor("fff59c");
                break;
            case "RUBY": 
                lblType.color = Util.HexToColor("ff9ccd");
                break;
            case "CRYSTAL": 
                lblType.color = Util.HexToColor("9cffcb");
                break;
        }

        // The type label starts at the value label's position and is shifted right by that label's
        // width plus 5, so it sits just after the number.
        Vector3 _lblTypePos = lblValue.transform.localPosition;
        _lblTypePos.x += lblValue.width + 5;
        lblType.transform.localPosition = _lblTypePos;

        StopCoroutine("ShowAcquireAmountProcess");
        StartCoroutine("ShowAcquireAmountProcess");
    }

    /// <summary>
    /// Fades both labels in over 0.2 s, holds for 0.2 s, then over 0.35 s moves the group from y 0
    /// to 170 at x 295 while fading it out, and finally hides it.
    /// </summary>
    private IEnumerator ShowAcquireAmountProcess()
    {
        objAcquireValue.gameObject.SetActive(true);
        objAcquireValue.transform.localPosition = new Vector3(295, 0, 0);

        startTime = Time.time;
        endTime = startTime + 0.2f;

        while(Time.time < endTime)
        {
            timeRate = MathDatas.easeIn(Time.time - startTime, 0, 1, 1, 0.2f);

            lblValue.alpha = timeRate;
            lblType.alpha = timeRate;

            yield return null;
        }

        // Hiding the group at the end covers the case where the last frame of the fade-out stops
        // just short of alpha 0.
        yield return new WaitForSeconds(0.2f);

        startTime = Time.time;
        endTime = startTime + 0.35f;

        while(Time.time < endTime)
        {
            timeRate = MathDatas.easeIn(Time.time - startTime, 0, 1, 1, 0.35f);

            objAcquireValue.transform.localPosition = new Vector3(295, Mathf.Lerp(0, 170, timeRate), 0);
            lblValue.alpha = 1 - timeRate;
            lblType.alpha = 1 - timeRate;

            yield return null;
        }

        objAcquireValue.gameObject.SetActive(false);
    }

    public void Disable()
    {
        // The pooled coins are only hidden, so the next Init can reuse them without creating new
        // ones.
        DisableAllBounceCoins();
        StopCoroutine("BounceProcess");
        gameObject.SetActive(false);
    }

    private void DisableAllBounceCoins()
    {
        bounceCoinSrc.gameObject.SetActive(false);

        for(int i = 0; i < bounceCoins.Count; i++)
        {
            bounceCoins[i].Disable();
        }
    }
}
