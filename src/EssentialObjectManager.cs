using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Made once by the first scene and kept across scenes, it boots the managers every scene relies
/// on: the text tables (TextDataManager), the back key (InputManager), the photo cache
/// (PhotoDownloadManager), the system popups with the interface sounds (SystemPopupManager and
/// its AudioManager) and the scene changes (SceneManager). It also keeps the resolution mode: on a
/// device that can, the game draws at a lower resolution and the frame camera's shader
/// (frameCamShader) scales it up, unless the player fixed the resolution in the options.
/// </summary>
public class EssentialObjectManager : MonoBehaviour {

	/// <summary>
	/// The sound packs that the interface sounds load (Resources/Audio/&lt;name&gt;.json).
	/// </summary>
	public		static		readonly	List<string>	SYSTEM_AUDIO_DATAS	= new List<string> { "AudioData_System" };

	public		enum		ResolutionMode
	{
		LobbyMain,
		LobbyPopup,
		GamePlay,
		GamePlayPopup,
	}

	private		static		EssentialObjectManager	_instance;

	public		static		EssentialObjectManager	instance
	{
		get
		{
			if (_instance == null) {
				ResourceManager.instance.LoadResource<EssentialObjectManager>("System/EssentialObjectManager");
			}
			return _instance;
		}
	}

	public		GameShaderEffect		frameCamShader;

	private		bool					isEnableHighPerformanceResolution	= true;
	private		ResolutionMode			resolutionMode				= ResolutionMode.LobbyMain;

//================================================================================
// Unity 
//================================================================================

	void						Awake						()								{
		_instance							= this;
		DontDestroyOnLoad					(gameObject);

		Boot								();
	}

	void						OnDestroy					()								{
		if (_instance == this) {
			_instance						= null;
		}
		frameCamShader						= null;
	}

	void						Boot						()								{
		TextDataManager	textDataManager		= gameObject.AddComponent<TextDataManager>();
		textDataManager.ReadSystemText		();
		textDataManager.ReadText			();

		gameObject.AddComponent<InputManager>	();
		gameObject.AddComponent<PhotoDownloadManager>	();

		SystemPopupManager	systemPopupManager	= ResourceManager.instance.LoadResource<SystemPopupManager>("UISystem/SystemPopupManager");
		systemPopupManager.audioManager.LoadAudioData	(SYSTEM_AUDIO_DATAS);
		systemPopupManager.audioManager.Init	();

		ResourceManager.instance.LoadResource<SceneManager>("System/SceneManager");

		RefreshResolution					();
	}

//================================================================================
// Resolution 
//================================================================================

	/// <summary>
	/// How much the interface is scaled from the default 16:9 layout: the screen's width rate when
	/// the scaled drawing is on, else 1.
	/// </summary>
	public		float			GetUiScaleFromDefaultRate	()								{
		return IsHighPerformanceResolutionWithOption() ? Util.GetScreenWidthRateFromDefault() : 1f;
	}

	/// <summary>
	/// Whether the scaled drawing is in use (the options show the fixed-resolution switch then).
	/// </summary>
	public		bool			IsHighPerformanceResolution	()								{
		return isEnableHighPerformanceResolution;
	}

	/// <summary>
	/// In use and not fixed off by the player's option.
	/// </summary>
	public		bool			IsHighPerformanceResolutionWithOption	()					{
		return isEnableHighPerformanceResolution && GameOptions.IsFixedResolutionRate() == false;
	}

	public		void			SetEnable_HighPerformanceResolution		()					{
		isEnableHighPerformanceResolution	= true;
		RefreshResolution					();
	}

	public		void			SetDisable_HighPerformanceResolution	()					{
		isEnableHighPerformanceResolution	= false;
		RefreshResolution					();
	}

	public		void			SetHighPerformanceResolutionMode_LobbyMain		()			{
		SetResolutionMode					(ResolutionMode.LobbyMain);
	}

	public		void			SetHighPerformanceResolutionMode_LobbyPopup		()			{
		SetResolutionMode					(ResolutionMode.LobbyPopup);
	}

	public		void			SetHighPerformanceResolutionMode_GamePlay		()			{
		SetResolutionMode					(ResolutionMode.GamePlay);
	}

	public		void			SetHighPerformanceResolutionMode_GamePlayPopup	()			{
		SetResolutionMode					(ResolutionMode.GamePlayPopup);
	}

	void						SetResolutionMode			(ResolutionMode mode_p)			{
		resolutionMode						= mode_p;
		RefreshResolution					();
	}

	/// <summary>
	/// The main lobby and the game draw scaled; over a popup the frame stays as it is.
	/// </summary>
	void						RefreshResolution			()								{
		frameCamShader.enabled				= IsHighPerformanceResolutionWithOption()
											&& (resolutionMode == ResolutionMode.LobbyMain || resolutionMode == ResolutionMode.GamePlay);
	}
}
