/// <summary>
/// Shows a speech bubble for a player, NPC or boss, types a line of dialogue into it and keeps it
/// over its target on screen. Init must run first: it fixes the target type, the game camera and
/// the fonts, and hides the body. SetData stores a TextBoxData row and a callback, then runs
/// RelayProcess. RelayProcess waits the start delay, sets up the region NPC and the player
/// animation, then calls StartAlert, or fires the callback at once when the row has no text.
/// StartAlert starts AlertProcess, which tracks the target each frame and then hides the bubble and
/// fires the callback, and LabelProcess, which reveals the label. startTime and endTime are shared
/// by the timing coroutines.
/// </summary>
public class UISpeechbubble : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Fired when a line ends: after AlertProcess hides the bubble, or straight from RelayProcess
    /// when the row's text id yields no text.
    /// </summary>
    public delegate void OnCompleteSpeechbubble();

    /// <summary>
    /// Set by SetData. StartAlert reads the NPC target, position and emoticon fields from it, so
    /// the NPC path needs SetData to have run first.
    /// </summary>
    private TextBoxData textBoxData;

    public UnityEngine.GameObject body;
    public UILabel label;
    public TweenScale tweenScale;
    public TypewriterEffect writeEffect;

    /// <summary>
    /// Copied from UIGamePlayBase only while still null; StartAlert picks one of them for boss
    /// bubbles only.
    /// </summary>
    private UnityEngine.Font avenFont;
    private UnityEngine.Font rixHeadGulimEBFont;

    /// <summary>
    /// Cached positions: the Set methods change only these copies, and RenderPos or RenderWorldPos
    /// writes them to the transform.
    /// </summary>
    private UnityEngine.Vector3 pos;
    private UnityEngine.Vector3 worldPos;
    private UnityEngine.Camera sourceCam;
    private UnityEngine.GameObject sourceObject;
    public enum TARGET
    {
        PLAYER,
        NPC,
        BOSS
    }
    /// <summary>
    /// Chooses the target lookup in StartAlert, the offsets in AlertProcess and the reveal wait in
    /// LabelProcess.
    /// </summary>
    private TARGET type;
    /// <summary>
    /// Typing seconds in StartAlert, or visible seconds in Show; afterDelay is the extra time the
    /// finished text stays up.
    /// </summary>
    private float time;
    private float afterDelay;

    /// <summary>
    /// Offset from the boss body bone, read in StartAlert and added every frame in AlertProcess.
    /// </summary>
    private UnityEngine.Vector3 seePosition;
    private bool isSeeRight;
    public OnCompleteSpeechbubble onCompleteSpeechbubble;
    /// <summary>
    /// Created once by SetEmoticonAni and parented under the first player or NPC it is made for,
    /// then reused.
    /// </summary>
    private CharacterAnimation emoticonAni;

    private float tmpTextSpeed;
    private float tmpEndDelay;
    private float tmpStartDelay;
    /// <summary>
    /// Set in RelayProcess from the region NPC; PlaySoundNPC_Emotion reads the part after the first
    /// underscore, so it needs one.
    /// </summary>
    private string npcCode;

    /// <summary>
    /// Scratch vectors rewritten every frame of AlertProcess.
    /// </summary>
    private UnityEngine.Vector3 tmpTargetVec;
    private UnityEngine.Vector3 tmpViewportVec;
    private UnityEngine.Vector3 tmpWorldVec;
    private BossCommon tmpTargetBoss;
    private Player tmpTargetPlayer;
    private Npc tmpTargetNpc;

    /// <summary>
    /// Written by RelayProcess, AlertProcess and ShowProcess alike, so each run overwrites the
    /// others' values.
    /// </summary>
    private float startTime;
    private float endTime;
	
    private void Awake()
    {
        // The prefab holds the typewriter on the label it types into.
        if (writeEffect.gameObject != label.gameObject)
        {
            // Puts a new typewriter on the label and points writeEffect at it, so every later
            // writeEffect call drives the label.
            writeEffect = label.gameObject.AddComponent<TypewriterEffect>();
        }
    }

    private void OnDestroy()
    {
        body = null;
        label = null;
        tweenScale = null;
        writeEffect = null;
        sourceCam = null;
        sourceObject = null;
        onCompleteSpeechbubble = null;
        emoticonAni = null;
    }

    /// <summary>
    /// Init
    /// </summary>
    /// <param name="type_p">0: 플레이어, 1: NPC, 2: 보스</param>
    public void Init(int type_p)
    {
        isSeeRight = true;
        // Cast with no range check: 0 is PLAYER, 1 NPC, 2 BOSS; any other number matches none of
        // the type branches.
        type = (TARGET)type_p;
        pos = gameObject.transform.localPosition;
        worldPos = gameObject.transform.position;
        // The game camera whose view AlertProcess projects the target position from.
        sourceCam = GameCameraManager.instance.GetMainGameCamera();

        // The typewriter's finish event calls OnFinished by name, which does nothing in this
        // class.
        EventDelegate resetOnFinish = new EventDelegate(this, "OnFinished");
        writeEffect.onFinished.Add(resetOnFinish);

        // 폰트는 한번만 가져온다.
        if (avenFont == null)
        {
            avenFont = UIGamePlayBase.instance.avenFont;
        }
        if (rixHeadGulimEBFont == null)
        {
            rixHeadGulimEBFont = UIGamePlayBase.instance.rixHeadGulimEBFont;
        }

        // 처음엔 보이지 않기로하고 시작
        body.SetActive(false);
    }

    public void SetX(float x_p)
    {
        pos.x = x_p;
    }

    public void SetY(float y_p)
    {
        pos.y = y_p;
    }

    public void SetWorldX(float x_p)
    {
        worldPos.x = x_p;
    }

    public void SetWorldY(float y_p)
    {
        worldPos.y = y_p;
    }

    public void RenderPos()
    {
        gameObject.transform.localPosition = pos;
    }

    public void RenderWorldPos()
    {
        gameObject.transform.position = worldPos;
    }

    public void SetData(TextBoxData textBoxData_p, OnCompleteSpeechbubble onCompleteSpeechbubble_p)
    {
        textBoxData = textBoxData_p;
        onCompleteSpeechbubble = onCompleteSpeechbubble_p;

        // Parsed with invariant culture, so "1.5" is 1.5 seconds in any locale and "1,000" is
        // 1000; text that does not parse, null included, gives 0 and no wait.
        if (float.TryParse(textBoxData.startDelay, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out tmpStartDelay) == false)
        {
            tmpStartDelay = 0;
        }

        // A coroutine started by name is stopped by name, so a new SetData cancels the previous
        // line's relay before starting its own.
        StopCoroutine("RelayProcess");
        StartCoroutine("RelayProcess");
    }

    System.Collections.IEnumerator RelayProcess()
    {
        if (tmpStartDelay > 0)
        {
            // Waits on GamePlay.time, not real time: a start delay of 0.5 set at time 10 waits
            // until GamePlay.time reaches 10.5.
            startTime = GamePlay.time;
            endTime = startTime + tmpStartDelay;

            while (GamePlay.time < endTime)
            {
                yield return null;
            }
        }

        // NPC 특화 텍스트 박스일 경우 NPC 대사창 체크
        Npc tmpNpc = GameObjectManager.instance.GetRegionNpc();
        if (tmpNpc != null)
        {
            // Moves the region NPC to the row's npcX and npcY with the row's options and keeps its
            // code for voice lookup.
            tmpNpc.Init(tmpNpc.GetNpcCode(), Util.ParseFloat(textBoxData.npcX), Util.ParseFloat(textBoxData.npcY), SetNpcOption(), 0);
            npcCode = tmpNpc.GetNpcCode();
        }

        // Plays the player animation only when charAni is set and IsHitStopTrigger is true;
        // charDir "Y" passes true to SetDirection, anything else false.
        if (string.IsNullOrEmpty(textBoxData.charAni) == false && GamePlay.instance.players[0].IsHitStopTrigger() == true)
        {
            GamePlay.instance.players[0].StartAnimationProcess(textBoxData.charAni, "front_idle", false);
            GamePlay.instance.players[0].SetDirection(textBoxData.charDir == "Y");
        }

        // A text speed that does not parse becomes 0, which makes StartAlert show the whole text
        // at once; an end delay that does not parse becomes 1 second.
        if (float.TryParse(textBoxData.textSpeed, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out tmpTextSpeed) == false)
        {
            tmpTextSpeed = 0;
        }
        if (float.TryParse(textBoxData.endDelay, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out tmpEndDelay) == false)
        {
            tmpEndDelay = 1;
        }

        body.SetActive(false);
        // The text must exist and be non-empty; otherwise nothing is shown and the callback runs
        // at once.
        if (string.IsNullOrEmpty(textBoxData.textId) == false && string.IsNullOrEmpty(TextDataManager.instance.GetText(textBoxData.textId)) == false)
        {
            StartAlert(TextDataManager.instance.GetText(textBoxData.textId), tmpTextSpeed, tmpEndDelay);    // 이게 다 읽힌 다음에
        }
        else
        {
            if (onCompleteSpeechbubble != null)
            {
                onCompleteSpeechbubble();
            }
        }
    }

    /// <summary>
    /// Reduces the emotion name to a keyword, testing the substrings in this order: "happy_02"
    /// becomes "happy". A name matching none is left as is, hits no case and plays nothing.
    /// </summary>
    private void PlaySoundPlayer_Emotion(Player player_p, string emotion_p)
    {
        if (emotion_p.Contains("happy") == true)
        {
            emotion_p = "happy";
        }
        else if (emotion_p.Contains("confusion") == true)
        {
            emotion_p = "confusion";
        }
        else if (emotion_p.Contains("curious") == true)
        {
            emotion_p = "curious";
        }
        else if (emotion_p.Contains("special") == true)
        {
            emotion_p = "special";
        }
        else if (emotion_p.Contains("idle") == true)
        {
            emotion_p = "idle";
        }

        switch (emotion_p)
        {
            case "happy":
                player_p.PlaySound_HAPPY(true);
                break;
            case "curious":
                player_p.PlaySound_CURIOUS(true);
                break;
            case "confusion":
                player_p.PlaySound_CONFUSION(true);
                break;
            case "special":
                player_p.PlaySound_SPECIAL(true);
                break;
            case "idle":
                player_p.PlaySound_IDLE();
                break;
        }
    }

    private void PlaySoundNPC_Emotion(string emotion_p)
    {
        // Same reduction with upper-case keys and a longer list, first match winning, so
        // "npc_sigh_a" becomes "SIGH".
        if (emotion_p.Contains("happy") == true)
        {
            emotion_p = "HAPPY";
        }
        else if (emotion_p.Contains("confusion") == true)
        {
            emotion_p = "CONFUSION";
        }
        else if (emotion_p.Contains("curious") == true)
        {
            emotion_p = "CURIOUS";
        }
        else if (emotion_p.Contains("special") == true)
        {
            emotion_p = "SPECIAL";
        }
        else if (emotion_p.Contains("sigh") == true)
        {
            emotion_p = "SIGH";
        }
        else if (emotion_p.Contains("angry") == true)
        {
            emotion_p = "ANGRY";
        }
        else if (emotion_p.Contains("cry") == true)
        {
            emotion_p = "CRY";
        }
        else if (emotion_p.Contains("ability") == true)
        {
            emotion_p = "ABILITY";
        }
        else if (emotion_p.Contains("quite") == true)
        {
            emotion_p = "QUITE";
        }
        else if (emotion_p.Contains("love") == true)
        {
            emotion_p = "LOVE";
        }
        else if (emotion_p.Contains("idle") == true)
        {
            emotion_p = "IDLE";
        }

        string voiceKey = "";
        // The code's second part picks the voice set: "X_5" gives "NPC01_", "X_2" gives "NPC02_";
        // any other part leaves voiceKey empty.
        switch (npcCode.Split('_')[1])
        {
            case "1":
            case "5":
            case "7":
                voiceKey = "NPC01_" + emotion_p;
                break;
            case "4":
            case "2":
            case "6":
            case "8":
                voiceKey = "NPC02_" + emotion_p;
                break;
        }

        GamePlay.instance.audioManager.PlayRandomSound(voiceKey);
    }

    private void OnFinished()
    {

    }


    public void Hide()
    {
        // Stops the alert, relay and show coroutines, then clears the text and hides the body.
        StopCoroutine("AlertProcess");
        StopCoroutine("RelayProcess");
        StopCoroutine("ShowProcess");

        label.text = string.Empty;
        body.SetActive(false);
    }


    public void Show(string text_p, float time_p)
    {
        // Unlike StartAlert, Show does no target tracking, and ShowProcess hides the body after
        // time_p seconds without firing the callback.
        writeEffect.ResetToBeginning();
        label.text = text_p;
        time = time_p;
        body.SetActive(true);

        StopCoroutine("ShowProcess");
        StartCoroutine("ShowProcess");
    }

    public void StartAlert(string text_p, float time_p, float afterDelay_p = 0, int fontType_p = 0)
    {
        // Bosses supply the bubble offset and facing; fontType_p 0 picks the first font and any
        // other value the second.
        if (type == TARGET.BOSS)
        {
            tmpTargetBoss = GameObjectManager.instance.GetBoss();
            seePosition = tmpTargetBoss.GetSpeechPosition();
            isSeeRight = tmpTargetBoss.IsSpeechRight();

            if (fontType_p == 0)
            {
                label.trueTypeFont = avenFont;
            }
            else
            {
                label.trueTypeFont = rixHeadGulimEBFont;
            }

            if (isSeeRight == true)
            {
                // The flip is only set when the boss faces right; nothing here clears it when
                // false.
                tweenScale.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Horizontally;
            }
        }
        else if (type == TARGET.PLAYER)
        {
            tmpTargetPlayer = GamePlay.instance.players[0];
        }
        else if (type == TARGET.NPC)
        {
            tmpTargetNpc = GameObjectManager.instance.GetNpc(textBoxData.target);
            if (tmpTargetNpc != null)
            {
                isSeeRight = tmpTargetNpc.GetIsSeeRight();
            }
            else
            {
                // When no NPC matches the row's target, a new one is spawned at npcX and npcY with
                // the row's options.
                tmpTargetNpc = GameObjectManager.instance.SetNewNpc(textBoxData.target, Util.ParseFloat(textBoxData.npcX), Util.ParseFloat(textBoxData.npcY), SetNpcOption(), 0);
            }
        }

        // A positive time types the text over that many seconds with the label hidden until
        // LabelProcess shows it; zero or less sets the text at once.
        if (time_p > 0)
        {
            label.gameObject.SetActive(false);
            writeEffect.enabled = true;
            writeEffect.text = text_p;
            writeEffect.time = time_p;
            writeEffect.ResetToBeginning();
        }
        else
        {
            writeEffect.enabled = false;
            label.text = text_p;
        }

        time = time_p;
        afterDelay = afterDelay_p;

        body.SetActive(true);
        if (tweenScale != null)
        {
            tweenScale.ResetToBeginning();
            tweenScale.PlayForward();
        }

        // Only the first alert for a player or NPC creates the emoticon; bosses never get one.
        if (emoticonAni == null)
        {
            if (type == TARGET.PLAYER)
            {
                SetEmoticonAni(tmpTargetPlayer.gameObject);
            }
            else if (type == TARGET.NPC)
            {
                SetEmoticonAni(tmpTargetNpc.gameObject);
            }
        }

        if (emoticonAni != null)
        {
            if (textBoxData != null && string.IsNullOrEmpty(textBoxData.emoticonani) == false)  // 지정 이모티콘 애니메이션이 있으면 그것을 출력
            {
                emoticonAni.gameObject.SetActive(true);
                // Placed at emoticonx and emoticony with a uniform scale, so emoticonscl "2" gives
                // scale (2,2,2); type "loop" makes it loop.
                emoticonAni.gameObject.transform.localPosition = new UnityEngine.Vector3(Util.ParseFloat(textBoxData.emoticonx), Util.ParseFloat(textBoxData.emoticony));
                emoticonAni.gameObject.transform.localScale = GamePlay.vec3One * Util.ParseFloat(textBoxData.emoticonscl);
                emoticonAni.StartAnimation(textBoxData.emoticonani, textBoxData.emoticonanitype == "loop");
            }
            else
            {
                HideEmoticonCharAni();
            }
        }

        // Restarting by name makes a repeated StartAlert replace the previous timing and reveal.
        StopCoroutine("AlertProcess");
        StartCoroutine("AlertProcess");
        StopCoroutine("LabelProcess");
        StartCoroutine("LabelProcess");
    }

    private void SetEmoticonAni(UnityEngine.GameObject targetObj)
    {
        if (emoticonAni == null)
        {
            emoticonAni = ResourceManager.instance.GetCharacterAnimation("Emoticon");
            if (emoticonAni != null)
            {
                emoticonAni.gameObject.transform.parent = targetObj.transform;
                emoticonAni.gameObject.transform.localPosition = GamePlay.vec3Zero;
                emoticonAni.gameObject.transform.localScale = GamePlay.vec3One;
                emoticonAni.Init();
            }
        }
    }

    public void HideEmoticonCharAni()
    {
        if (emoticonAni != null)
        {
            emoticonAni.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs for time plus afterDelay in GamePlay.time: a text speed of 2 and end delay of 1 keep
    /// the bubble up 3 seconds. The local end copy stays fixed if ShowProcess rewrites endTime.
    /// </summary>
    private System.Collections.IEnumerator AlertProcess()
    {
        startTime = GamePlay.time;
        endTime = startTime + (time + afterDelay);
        float alertEndTime = endTime;

        while (GamePlay.time < alertEndTime)
        {
            if (type == TARGET.BOSS)
            {
                tmpTargetVec.x = tmpTargetBoss.GetBodyBoneWorldX() + seePosition.x;
                tmpTargetVec.y = tmpTargetBoss.GetBodyBoneWorldY() + seePosition.y;
            }
            else if (type == TARGET.PLAYER)
            {
                if (tmpTargetPlayer.IsRide() == true)
                {
                    // The x offset grows with camera size above 15: at size 25 it adds (25 - 15) *
                    // 0.38 = 3.8; riding adds 1.5 more to x and 2 more to y.
                    tmpTargetVec.x = tmpTargetPlayer.GetX() + 7.5f + ((GameCameraManager.instance.GetCameraSize() - 15) * 0.38f);
                    tmpTargetVec.y = tmpTargetPlayer.GetY() + 10;
                }
                else
                {
                    tmpTargetVec.x = tmpTargetPlayer.GetX() + 6 + ((GameCameraManager.instance.GetCameraSize() - 15) * 0.38f);
                    tmpTargetVec.y = tmpTargetPlayer.GetY() + 8;
                }
            }
            else if (type == TARGET.NPC)
            {
                tmpTargetVec.x = tmpTargetNpc.GetX();
                // NPC bubbles drop 0.2 per unit of camera size above 15.
                tmpTargetVec.y = tmpTargetNpc.GetY() - ((GameCameraManager.instance.GetCameraSize() - 15) * 0.2f);
            }

            tmpTargetVec.z = -100;
            // Projects from the game camera to viewport and back out through the UI camera, so the
            // bubble follows the target as either camera moves; only x and y are applied.
            tmpViewportVec = sourceCam.WorldToViewportPoint(tmpTargetVec);
            tmpWorldVec = UIGamePlayBase.instance.mainCamera.ViewportToWorldPoint(tmpViewportVec);
            SetWorldX(tmpWorldVec.x);
            SetWorldY(tmpWorldVec.y);
            RenderWorldPos();

            yield return null;
        }

        // Looping emoticons stay visible after the bubble hides; others are hidden here.
        if (textBoxData != null && string.IsNullOrEmpty(textBoxData.emoticonani) == false && textBoxData.emoticonanitype != "loop")
        {
            HideEmoticonCharAni();
        }
        // Hide runs before the callback, so a new line the callback starts is not cleared by it.
        Hide();
        if (onCompleteSpeechbubble != null)
        {
            onCompleteSpeechbubble();
        }
    }

    public void SetOnonCompleteSpeechbubble(OnCompleteSpeechbubble onCompleteSpeechbubble_p)
    {
        onCompleteSpeechbubble = onCompleteSpeechbubble_p;
    }

    System.Collections.IEnumerator LabelProcess()
    {
        if (type == TARGET.BOSS) // 보스 첫 나타는시 엔젤 스타트 모션 나온 후 출력되게 한다.
        {
            // Non-boss bubbles wait 0.1 seconds; either wait ends by re-enabling the label that
            // StartAlert hid while typing.
            float waitTime = GamePlay.time + 0.35f;
            while (GamePlay.time < waitTime)
            {
                yield return null;
            }
        }
        else
        {
            float waitTime = GamePlay.time + 0.1f;
            while (GamePlay.time < waitTime)
            {
                yield return null;
            }
        }
        label.gameObject.SetActive(true);
    }

    System.Collections.IEnumerator ShowProcess()
    {
        startTime = GamePlay.time;
        endTime = startTime + time;

        while (GamePlay.time < endTime)
        {
            yield return null;
        }

        // Hides only the body; no callback is fired.
        body.SetActive(false);
    }

    private System.Collections.Generic.Dictionary<string, string> npcOption;
    private System.Collections.Generic.Dictionary<string, string> SetNpcOption()
    {
        // Builds a new dictionary on every call from the row's NPC fields, replacing the previous
        // one kept in npcOption.
        npcOption = new System.Collections.Generic.Dictionary<string, string>();
        npcOption.Add("N_SEC", textBoxData.npcSpeed);        // 이동 속도
        npcOption.Add("N_SEE_R", textBoxData.npcDir);         // 방향
        npcOption.Add("N_ANI", textBoxData.npcAni);          // 에니 명
        return npcOption;
    }
    private static System.Collections.Generic.Dictionary<string, int> abn;

}
