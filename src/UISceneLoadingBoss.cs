/*
 * Runs the loading screen for boss stages, from showing a stage-specific tip image to a pulsing
 * start prompt that dismisses it. StartLoading picks the image by the ready stage id and starts
 * LoadingProcess, which creates a progress effect and hands off to RefreshLoadingProcess. That
 * loop moves the bar and effect until progress hits one or sixty seconds pass, then
 * CompleteLoading shows the start panel and StartAlphaProcess pulses the prompt. Clicking start
 * asks SceneManager to hide loading; FinishLoading clears textures, unloads assets and stops all
 * three coroutines by name.
 */
using System.Collections;
using UnityEngine;

public class UISceneLoadingBoss : MonoBehaviour {
    public UIButton btnStart;
    public UITexture uiTexture;
    public UITexture uiTextureLeft;
    public UITexture uiTextureRight;
    public UIProgressBar loadingBar;
    public UIPanel startPanel;
    public UISprite sprStart;
    public GameObject loadingEffSrc;

    public float alphaRate = 0.03f;

    public float minScaleValue = 1f;
    public float maxScaleValue = 1.3f;
    public float scaleRate = 0.01f;

    private GameObject loadingEff;
    private float _loadingEndTime;
    private float _value;

    /// <summary>
    /// Arc height and half-angle in radians for the effect's vertical path while loading.
    /// </summary>
    public float radiusY;
    public float thetaY;

    float scaleValue = 1f;

    /// <summary>
    /// Both start false, so the prompt first fades down and the first scale step clamps to
    /// minScaleValue and turns upward.
    /// </summary>
    bool isAlphaPlus;
    bool isScalePlus;

    void OnDestroy()
    {
        btnStart = null;
        uiTexture = null;
        uiTextureLeft = null;
        uiTextureRight = null;
        startPanel = null;
        sprStart = null;
        loadingEffSrc = null;
        loadingEff = null;
    }

	// Use this for initialization
	void Start () {
        // Registered once, so the handler stays attached across repeated StartLoading and
        // FinishLoading cycles.
        UIEventListener.Get(btnStart.gameObject).onClick += OnClickStart;
	}

    void OnClickStart(GameObject go)
    {
        SceneManager.instance.HideLoading();
    }

    public void StartLoading()
    {
        gameObject.SetActive(true);
        SceneManager.instance.loadingShaderEffect.enabled = false;

        string imagePath = string.Empty;
        // Only the six listed stage ids get a tip image; any other leaves the textures as they
        // were.
        switch ((string)GamePlayData.readyStageId)
        {
            case "A11":
                imagePath = "UI_LoadingTip_Kuppo";
                break;
            case "B11":
                imagePath = "UI_LoadingTip_Ghost";
                break;
            case "C11":
                imagePath = "UI_LoadingTip_Cloudy";
                break;
            case "D11":
                imagePath = "UI_LoadingTip_Nemo";
                break;
            case "E11":
                imagePath = "UI_LoadingTip_Dragon";
                break;
            case "F11":
                imagePath = "UI_LoadingTip_PP";
                break;
            default:
                break;
        }

        if (!string.IsNullOrEmpty(imagePath))
        {
            uiTexture.mainTexture = ResourceManager.instance.GetLoadingImage(imagePath);
            uiTexture.material = new Material(Shader.Find(uiTexture.shader.name));

            // The side textures load only when the high-performance resolution option is on.
            if (EssentialObjectManager.instance.IsHighPerformanceResolutionWithOption())
            {
                uiTextureLeft.mainTexture = ResourceManager.instance.GetLoadingImage(imagePath + "_left");
                uiTextureLeft.material = new Material(Shader.Find(uiTextureLeft.shader.name));

                uiTextureRight.mainTexture = ResourceManager.instance.GetLoadingImage(imagePath + "_right");
                uiTextureRight.material = new Material(Shader.Find(uiTextureRight.shader.name));
            }
        }

        StartCoroutine("LoadingProcess");
    }

    public void FinishLoading()
    {
        gameObject.SetActive(false);

        if (uiTexture.mainTexture != null)
        {
            uiTexture.mainTexture = null;
        }
        if (uiTexture.material != null)
        {
            uiTexture.material = null;
        }

        if (uiTextureLeft.mainTexture != null)
        {
            uiTextureLeft.mainTexture = null;
        }
        if (uiTextureLeft.material != null)
        {
            uiTextureLeft.material = null;
        }

        if (uiTextureRight.mainTexture != null)
        {
            uiTextureRight.mainTexture = null;
        }
        if (uiTextureRight.material != null)
        {
            uiTextureRight.material = null;
        }

        ResourceManager.instance.UnloadClearSceneAllAssets(true);
        startPanel.gameObject.SetActive(false);
        btnStart.gameObject.SetActive(false);
        loadingBar.gameObject.SetActive(false);

        // Reset so the next StartLoading does not begin with a full bar.
        loadingBar.value = 0;
        
        StopCoroutine("StartAlphaProcess");
        StopCoroutine("LoadingProcess");
        StopCoroutine("RefreshLoadingProcess");
    }

    IEnumerator LoadingProcess()
    {
        // The effect is created once and reused; its start x of -568 matches the left end of
        // GetLerpValueX.
        if (loadingEff == null)
        {
            loadingEff = Instantiate(loadingEffSrc) as GameObject;
            loadingEff.transform.parent = transform;
            loadingEff.transform.localPosition = new Vector3(-568f, -220f);
            loadingEff.transform.localScale = Vector3.one;
        }
        yield return null;

        while(loadingEff == null)
        {
            yield return null;
        }

        yield return null;

        StartCoroutine("RefreshLoadingProcess");
    }

    IEnumerator RefreshLoadingProcess()
    {
        // Sixty-second cap: loading completes even if progress never reaches one.
        _loadingEndTime = Time.time + 60;

        loadingBar.gameObject.SetActive(true);

        yield return null;

        _value = 0;
        while (_value < 1 && Time.time < _loadingEndTime)
        {
            RefreshLoading();
            yield return null;
        }

        yield return null;

        CompleteLoading();
    }

    void RefreshLoading()
    {
        // Weights scene progress at 20% and object loading at 80%, so scene 1.0 with objects 0.5
        // gives 0.2 + 0.4 = 0.6.
        _value = SceneManager.instance.GetLoadingProgressValue() * .2f + GamePlay.objectLoadedProgressValue * .8f;

        loadingBar.value = _value;
        // The 30 is a fixed upward offset added to the arc's height.
        loadingEff.transform.localPosition = new Vector3(GetLerpValueX(_value), GetLerpValueY(_value) + 30);
    }

    float GetLerpValueX(float value_p)
    {
        return Mathf.Lerp(-568, 568, value_p);
    }

    float GetLerpValueY(float value_p)
    {
        return radiusY * Mathf.Sin(GetLerpThetaY(value_p));
    }

    /// <summary>
    /// Angle is centred on 3π/2, where sine is -1, so the path is lowest at value 0.5. With thetaY
    /// = π/2 both ends give sine 0, so y runs 30, 30 - radiusY, 30.
    /// </summary>
    float GetLerpThetaY(float value_p)
    {
        return Mathf.Lerp(3 * Mathf.PI / 2 - thetaY, 3 * Mathf.PI / 2 + thetaY, value_p);
    }

    void CompleteLoading()
    {
        loadingBar.value = 1f;
        // Parks the effect at the bar's right end regardless of where progress stopped.
        loadingEff.transform.localPosition = new Vector3(568, -190);

        startPanel.gameObject.SetActive(true);

        StartCoroutine("StartAlphaProcess");
    }

    IEnumerator StartAlphaProcess()
    {
        btnStart.gameObject.SetActive(true);
        // Never ends on its own; FinishLoading stops it by name.
        while (true)
        {
            if (isAlphaPlus)
            {
                sprStart.alpha += alphaRate;
            }
            else
            {
                sprStart.alpha -= alphaRate;
            }

            // Direction flips at the 0 and 1 bounds, so with alphaRate 0.03 each fade takes about
            // 34 frames.
            if (sprStart.alpha >= 1f)
            {
                isAlphaPlus = false;
            }
            else if (sprStart.alpha <= 0f)
            {
                isAlphaPlus = true;
            }

            if (isScalePlus)
            {
                scaleValue += scaleRate;
            }
            else
            {
                scaleValue -= scaleRate;
            }

            // Scale is clamped before reversing; with the defaults, 1 to 1.3 at 0.01 takes 30
            // frames each way.
            if (scaleValue >= maxScaleValue)
            {
                scaleValue = maxScaleValue;
                isScalePlus = false;
            }
            else if (scaleValue <= minScaleValue)
            {
                scaleValue = minScaleValue;
                isScalePlus = true;
            }

            sprStart.transform.localScale = GamePlay.vec3One * scaleValue;
            yield return null;
        }
    }
}
