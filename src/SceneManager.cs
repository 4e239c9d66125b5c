using System.Collections;
using UnityEngine;

/// <summary>
/// Goes from scene to scene (Title, Lobby, GamePlay) behind a loading screen. A scene is its root
/// component, made by the engine's scene load. NORMAL covers the change with the cube transition
/// (UISceneLoadingNormal), CHAMPIONSHIP with the championship backdrop, BOSS with the boss stage's
/// picture (UISceneLoadingBoss), which stays until its start button is tapped, NONE shows nothing.
/// </summary>
public class SceneManager : MonoBehaviour {

	public		enum		LOADING_TYPE
	{
		NONE,
		NORMAL,
		BOSS,
		CHAMPIONSHIP,
	}

	public		const		string		TITLE_SCENE					= "Title";
	public		const		string		LOBBY_SCENE					= "Lobby";
	public		const		string		GAMEPLAY_SCENE				= "GamePlay";

	private		static		SceneManager	_instance;

	/// <summary>
	/// Set when the boot (EssentialObjectManager) has made it; null before.
	/// </summary>
	public		static		SceneManager	instance				{ get { return _instance; } }

	public		Camera					loadingCamera;
	public		GameShaderEffect		loadingShaderEffect;
	public		UISceneLoadingNormal	uiSceneLoadingNormal;
	public		UISceneLoadingBoss		uiSceneLoadingBoss;

	private		LOADING_TYPE			loadingType;
	private		string					loadingSceneName;
	private		float					loadingProgress;

//================================================================================
// Unity 
//================================================================================

	void						Awake						()								{
		_instance							= this;
		DontDestroyOnLoad					(gameObject);

		loadingCamera.gameObject.SetActive	(false);
		loadingShaderEffect.enabled			= false;
		uiSceneLoadingNormal.gameObject.SetActive	(false);
		uiSceneLoadingBoss.gameObject.SetActive	(false);
	}

	void						OnDestroy					()								{
		if (_instance == this) {
			_instance						= null;
		}

		loadingCamera						= null;
		loadingShaderEffect					= null;
		uiSceneLoadingNormal				= null;
		uiSceneLoadingBoss					= null;
	}

//================================================================================
// Load 
//================================================================================

	public		void			LoadTitleScene				(LOADING_TYPE loadingType_p = LOADING_TYPE.NONE)	{
		LoadScene							(TITLE_SCENE, loadingType_p);
	}

	public		void			LoadLobbyScene				(LOADING_TYPE loadingType_p)	{
		LoadScene							(LOBBY_SCENE, loadingType_p);
	}

	/// <summary>
	/// isPlayAccepted_p is true when the server has counted the play, false for a test play run
	/// again; both load the scene alike.
	/// </summary>
	public		void			LoadGamePlayScene			(LOADING_TYPE loadingType_p, bool isPlayAccepted_p)	{
		LoadScene							(GAMEPLAY_SCENE, loadingType_p);
	}

	void						LoadScene					(string sceneName_p, LOADING_TYPE loadingType_p)	{
		loadingType							= loadingType_p;
		loadingSceneName					= sceneName_p;
		loadingProgress						= 0f;

		switch (loadingType_p) {
		case LOADING_TYPE.NORMAL:
			uiSceneLoadingNormal.ShowCubeTransition	(StartSceneLoad);
			break;

		case LOADING_TYPE.BOSS:
			loadingCamera.gameObject.SetActive	(true);
			uiSceneLoadingBoss.StartLoading	();
			StartSceneLoad					();
			break;

		case LOADING_TYPE.CHAMPIONSHIP:
			loadingCamera.gameObject.SetActive	(true);
			uiSceneLoadingNormal.StartLoading	();
			StartSceneLoad					();
			break;

		default:
			StartSceneLoad					();
			break;
		}
	}

	void						StartSceneLoad				()								{
		UnityEngine.EngineLoop.LoadScene	(loadingSceneName, OnSceneLoaded);
	}

	void						OnSceneLoaded				()								{
		loadingProgress						= 1f;

		StopCoroutine						("FinishLoadingProcess");
		StartCoroutine						("FinishLoadingProcess");
	}

	/// <summary>
	/// One frame lets the new scene start before the loading screen goes away; the boss loading
	/// screen waits for its start button.
	/// </summary>
	IEnumerator					FinishLoadingProcess		()								{
		yield return null;

		if (loadingType == LOADING_TYPE.BOSS) {
			yield break;
		}
		if (loadingType != LOADING_TYPE.NONE && uiSceneLoadingNormal.gameObject.activeSelf) {
			uiSceneLoadingNormal.HideCubeTransition	();
		}
		else {
			HideLoading						();
		}
	}

	/// <summary>
	/// The last step of every loading: the loading screen and its camera go away.
	/// </summary>
	public		void			HideLoading					()								{
		uiSceneLoadingNormal.FinishLoading	();
		if (uiSceneLoadingBoss.gameObject.activeSelf) {
			uiSceneLoadingBoss.FinishLoading	();
		}
		loadingCamera.gameObject.SetActive	(false);
		loadingShaderEffect.enabled			= false;
	}

//================================================================================
// Loading screen data 
//================================================================================

	/// <summary>
	/// 0 while the scene loads, 1 once it is in.
	/// </summary>
	public		float			GetLoadingProgressValue		()								{
		return loadingProgress;
	}

	/// <summary>
	/// Loading tips are picked by the loading type and the scene being loaded.
	/// </summary>
	public		int				GetLoadingTipModeId			()								{
		return (int)loadingType;
	}

	public		string			GetLoadingTipKey			()								{
		return loadingSceneName;
	}

	public		bool			IsChampionShipBaseLoading	()								{
		return loadingType == LOADING_TYPE.CHAMPIONSHIP;
	}
}
