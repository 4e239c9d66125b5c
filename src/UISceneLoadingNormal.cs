/*
 * Drives the scene-change loading screen: either a normal background with a random tip, or a set
 * of championship images. ShowCubeTransition animates the loading shader effect by easing
 * _TransitionRate from 0 to 1 over two seconds and then calls the supplied callback.
 * HideCubeTransition eases the rate back to 0 and finally asks SceneManager to hide the loading.
 * The championship path turns the shader effect off and skips the exit animation.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// UI Scene loading normal.
/// UI씬용 로딩 프리팹 처리
/// </summary>
public class UISceneLoadingNormal : MonoBehaviour
{
	// __public_____________________________ __public__ //
    public UITexture normalLoadingBG;
	
	public UISprite sprNormalLoadingTipBg;
	public UILabel lblNormalLoading;
	public UILabel lblNormalLoadingTip;

	public GameObject objNormalLoadingTip;
	public GameObject objNormalLoadingTriangle0;
	public GameObject objNormalLoadingTriangle1;
	public GameObject objContentBody;
	public Camera normalLoadingCamera;
	public UIRoot uiRoot;

	public GameObject championshipBaseLoading; // uiChampTexture, uiChampTextureLeft, uiChampTextureRight 부모
	public UITexture uiChampTexture;
	public UITexture uiChampTextureLeft;
	public UITexture uiChampTextureRight;

	public delegate void OnCompleteCubeTransition();
	public OnCompleteCubeTransition onCompleteCubeTransition;
	
	// __private____________________________ __private__ //
	private Vector3 contentBodyScale = new Vector3(1f ,1f, 1f);

	// __system_func____________________ __system_func__ //
	private void OnDestroy()
	{
        normalLoadingBG = null;
		
		sprNormalLoadingTipBg = null;
		lblNormalLoading = null;
		lblNormalLoadingTip = null;

		objNormalLoadingTip = null;
		objNormalLoadingTriangle0 = null;
		objNormalLoadingTriangle1 = null;
		objContentBody = null;
		normalLoadingCamera = null;
	}

	/// <summary>
	/// Starts the loading.
	/// 로딩을 시작합니다.
	/// </summary>
	public void StartLoading()
	{
		gameObject.SetActive(true);

		// The championship path turns the shared loading shader effect off and shows its own
		// textures instead of the tip and background.
		if (SceneManager.instance.IsChampionShipBaseLoading())
		{
			championshipBaseLoading.SetActive(true);

			SceneManager.instance.loadingShaderEffect.enabled = false;

			uiChampTexture.mainTexture = ResourceManager.instance.
				GetLoadingImage("UI_LoadingTip_Champ", false);
			// Each call creates a new Material from the widget's current shader name.
			uiChampTexture.material = new Material(Shader.Find(uiChampTexture.shader.name));

			// Side images are loaded only in high-performance resolution mode; otherwise they keep
			// whatever texture they already had.
			if (EssentialObjectManager.instance.IsHighPerformanceResolutionWithOption())
			{
				uiChampTextureLeft.mainTexture = ResourceManager.instance.
					GetLoadingImage("UI_LoadingTip_Champ_left", false);
				uiChampTextureLeft.material = new Material(Shader.Find(uiChampTextureLeft.shader.name));

				uiChampTextureRight.mainTexture = ResourceManager.instance.
					GetLoadingImage("UI_LoadingTip_Champ_right", false);
				uiChampTextureRight.material = new Material(Shader.Find(uiChampTextureRight.shader.name));
			}
		}
		else
		{
			championshipBaseLoading.SetActive(false);
			SceneManager.instance.loadingShaderEffect.enabled = true;
			SceneManager.instance.loadingShaderEffect.SetShaderValue("_TransitionRate", 1f);

			ShowLoadingTip();
			LoadLoadingBG();
		}
	}

	private void ShowLoadingTip()
	{
		string sID = ResourceManager.instance.GetRandomLoadingTip(SceneManager.instance.GetLoadingTipModeId(), 
			SceneManager.instance.GetLoadingTipKey());
		// With no tip id found, the labels keep their previous text and the layout is not
		// recomputed.
		if (!string.IsNullOrEmpty(sID))
		{
			SetNormalLoadingTexts(TextDataManager.instance.GetText(sID));
		}
	}

	private void LoadLoadingBG()
	{
		normalLoadingBG.mainTexture = ResourceManager.instance.LoadResourceTexture("UI_LoadingBG");
		normalLoadingBG.material = new Material(Shader.Find(normalLoadingBG.shader.name));
	}

	/// <summary>
	/// Finishes the loading.
	/// 로딩을 종료합니다.
	/// </summary>
	public void FinishLoading()
	{
		gameObject.SetActive(false);
        // The material is cleared only when a texture was set, so a material with no texture is
        // left in place.
        if(normalLoadingBG.mainTexture != null)
        {
            normalLoadingBG.mainTexture = null;

            if (normalLoadingBG.material != null)
            {
                normalLoadingBG.material = null;
            }
        }
	}

	/// <summary>
	/// 로딩시 배경에 보여줄 로딩과 테스트를 넣습니다.
	/// </summary>
	public void SetNormalLoadingTexts(string tip_p, string loadingName_p = "LOADING")
	{
		lblNormalLoading.text = loadingName_p;
		lblNormalLoadingTip.text = tip_p;

		// The background is 55 units wider than the tip label, so a 300-wide label gives a
		// 355-wide background.
		sprNormalLoadingTipBg.width = (int)(lblNormalLoadingTip.width + 55);

		float total = sprNormalLoadingTipBg.gameObject.transform.localPosition.x + sprNormalLoadingTipBg.width;
		float pivot = lblNormalLoading.width - lblNormalLoading.gameObject.transform.localPosition.x;

		Vector3 posTip = objNormalLoadingTip.transform.localPosition;
		// Centres the tip group against the loading label: a background at x 20 with width 355
		// gives a total of 375, and a 100-wide label at x 10 gives a pivot of 90, so the tip moves
		// to -187.5 + 45 = -142.5.
		posTip.x = -(total * 0.5f)+(pivot*0.5f);
		objNormalLoadingTip.transform.localPosition = posTip;

		normalLoadingCamera.orthographicSize = 1f / 
			EssentialObjectManager.instance.GetUiScaleFromDefaultRate();

		// min: 1280x720 ration 16:9
		// max: 2048x1080 ration 1.896
		Vector3 loadingScale = gameObject.transform.localScale;
		// Divides the 16:9 ratio by the screen's height/width: 1280x720 gives 0.5625/0.5625 = 1,
		// while 2048x1080 gives 0.5625/0.527, about 1.067.
		loadingScale.y = 0.5625f/((float)(Screen.height)/(float)(Screen.width));
		gameObject.transform.localScale = loadingScale;
	}

	/// <summary>
	/// Shows the cube transition.
	/// 
	/// 로딩 이펙트 시작.
	/// </summary>
	public void ShowCubeTransition(OnCompleteCubeTransition onCompleteCubeTransition_p)
	{
		onCompleteCubeTransition = onCompleteCubeTransition_p;

		// At performance level 0 the animation is skipped and the callback runs at once, without
		// activating the loading camera or this object.
		if (GameOptions.GetGamePerformanceLevel() == 0)
		{
			if (onCompleteCubeTransition != null)
				onCompleteCubeTransition();

			return;
		}
		SceneManager.instance.loadingCamera.gameObject.SetActive(true);
		gameObject.SetActive(true);
		ShowLoadingTip();

		if (EssentialObjectManager.instance.IsHighPerformanceResolutionWithOption())
		{
			EssentialObjectManager.instance.frameCamShader.enabled = false;
		}

		// Stopping first keeps only one transition running if this is called again mid-animation.
		StopCoroutine("ShowCubeTransitionProcess");
		StartCoroutine("ShowCubeTransitionProcess");
	}
	
	private IEnumerator ShowCubeTransitionProcess()
	{
		// StartLoading may have turned the effect off for the championship path, so it is left off
		// here, though its values are still set.
		if (!SceneManager.instance.IsChampionShipBaseLoading())
		{
			SceneManager.instance.loadingShaderEffect.enabled = true;
		}

		LoadLoadingBG();

		float totalSec = 2.0f;
		float startTime = Time.time;
		float endTime = startTime + totalSec;
		// The entering animation starts with _TransitionRate at 0 and _IsAppear at 1.
		SceneManager.instance.loadingShaderEffect.SetShaderValue("_TransitionRate", 0f);
		SceneManager.instance.loadingShaderEffect.SetShaderValue("_IsAppear", 1f);

		// 로딩 배경이 Texture 로드 되기전에 로딩을 체크하므로 아주 조금 시간을 줌.
		yield return null;
		while (Time.time <= endTime)
		{
			float fValue = MathDatas.easeOut(Time.time - startTime, 0f, 1f, 2f, totalSec);
			
			// 강제로 값을 넣제 값이 어느정도 작거나 크면.
			if (fValue < 0.001f)
			{
				fValue = 0f;
			}
			
			if (fValue > 0.999f)
			{
				fValue = 1f;
			}
			
			// Values within 0.001 of either end have been snapped to exactly 0 or 1 before
			// reaching the shader.
			SceneManager.instance.loadingShaderEffect.SetShaderValue("_TransitionRate", fValue);
			yield return null;
		}
		
		// The loop exits on the first frame past endTime, so the final value is set here
		// explicitly before _IsAppear is reset and the callback runs.
		SceneManager.instance.loadingShaderEffect.SetShaderValue("_TransitionRate", 1f);
		SceneManager.instance.loadingShaderEffect.SetShaderValue("_IsAppear", 0f);
		if (onCompleteCubeTransition != null)
		{
			onCompleteCubeTransition();
		}

		yield break;
	}

	/// <summary>
	/// Hides the cube transition.
	/// 
	/// 로딩 이펙트 종료.
	/// </summary>
	public void HideCubeTransition()
	{
		// Starting a coroutine on an inactive object fails, so the call is ignored when the
		// loading screen is not active.
		if (!gameObject.activeSelf)
		{
			return;
		}
		
		// 로딩이 끝나고 입장시 최소한의 퍼포먼스 해상도로 고정.
		EssentialObjectManager.instance.SetHighPerformanceResolutionMode_GamePlay();
		
		StopCoroutine("HideCubeTransitionProcess");
		StartCoroutine("HideCubeTransitionProcess");
	}

	private IEnumerator HideCubeTransitionProcess()
	{
		if (!SceneManager.instance.IsChampionShipBaseLoading())
		{
			SystemPopupManager.instance.audioManager.PlaySound("SFX_EFFECT_LOADING_OUT");

			SceneManager.instance.loadingShaderEffect.enabled = true;

			float totalSec = 2.0f;
			float startTime = Time.time;
			float endTime = startTime + totalSec;
			SceneManager.instance.loadingShaderEffect.SetShaderValue("_IsAppear", 0f);
			SceneManager.instance.loadingShaderEffect.SetShaderValue("_TransitionRate", 1f);
			
			yield return null;
			while (Time.time <= endTime)
			{
				// This mirrors the entering animation, easing the rate from 1 towards 0;
				// afterwards it is forced to 0 and the effect is turned off.
				float fValue = MathDatas.easeOut(Time.time - startTime, 1f, -1f, 2f, totalSec);
				
				// 강제로 값을 넣제 값이 어느정도 작거나 크면.
				if (fValue < 0.001f)
				{
					fValue = 0f;
				}
				
				if (fValue > 0.999f)
				{
					fValue = 1f;
				}
				
				SceneManager.instance.loadingShaderEffect.SetShaderValue("_TransitionRate", fValue);
				yield return null;
			}
			
			SceneManager.instance.loadingShaderEffect.SetShaderValue("_TransitionRate", 0f);
			
			SceneManager.instance.loadingShaderEffect.enabled = false;
		}

		// Both paths wait one frame before SceneManager hides the loading, including the
		// championship path that skips the animation.
		yield return null;
		
		SceneManager.instance.HideLoading();

		yield break;
	}
}
