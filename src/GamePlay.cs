using System.Collections;
using System.Collections.Generic;
using Google.FlatBuffers;
using UnityEngine;
using WR3.Protocol;

/// <summary>
/// The game play scene's root. Its clock (time, deltaTime) is the one that in-game timers read;
/// it advances with the frames while the scene runs.
/// A run: the stage GamePlayData made ready is built (field, background, player, HUD), the start
/// sign plays (at once, or on the first tap when the map asks for a tap to start), then each frame
/// the player runs and jumps on input (Space or the jump button), the field is checked against
/// it, and the camera and HUD follow. Reaching the end of the field clears the stage; running out
/// of power or falling into a pit ends it. The result goes to the web API and the lobby comes back.
/// A multiplayer run (GamePlayData's party, GameData.championshipPartyPlayerDatas) has the other
/// players beside the player where the Game server says they are; it starts once all have come
/// in, and ends when everyone has finished, gone down or retired: the places go to the web API
/// with the result, and the mode's result screen shows (the championship's and the theme run's
/// show after a run alone too).
/// A story boss stage (its map's option BOSS names the region, A to F) also has the region's boss
/// and boss HUD: the boss opens once the run starts and the boss's own rule ends the stage (the
/// field goes on past its end); the result goes to the web API as the story's and the boss result
/// stays up, with its way back to the lobby or a retry.
/// </summary>
public class GamePlay : MonoBehaviour
{
	public enum PossitionDepth
	{
		Background = 20,
		Field = 0,
		Item = -1,
		Player = -2,
		Effect = -3,
		BulletOnBoss = -4,
		EffectOverUI = -10,
	}

	enum STEP
	{
		READY,
		OPENING,
		PLAY,
		END,
	}

	public const string IN_GAME_BGM = "BGM_INGAME";
	public const int PLAY_SQ = 1;
	public const float START_X = 4f;
	public const float ITEM_SCORE = 10f;
	public const int MONSTER_SCORE = 100;
	public const float SCORE_PER_UNIT = 1f;
	public const int FEVER_COMBO = 5;
	public const float BUFF_SEC = 5f;
	public const float CLEAR_BONUS_RATE = 0.1f;
	public const float CLEAR_BONUS_SEC = 3.5f;
	public const float END_DELAY_SEC = 0.5f;
	// The stage of a run started without a map (the championship's, the special modes').
	public const string DEFAULT_MAP = "STAGE_1";
	public const string CHAMPIONSHIP_MODE = "CHAMPIONSHIP";
	public const string THEMA_RUN_MODE = "THEMA_RUN";
	public const string BATTLE_MODE = "BATTLE";
	public const string HUNTING_MODE = "HuntingMultiMode";
	public const string PICO_MODE = "PicopicoMultiMode";
	// How often a multiplayer run tells the others where the player is.
	public const float SEND_SEC = 0.1f;
	// Once someone has finished, the others have this long to finish too.
	public const float FINISH_COUNTDOWN_SEC = 10f;
	public const int SURVIVOR_HEART = 3;
	public const string STORY_MODE = "STORY";
	public const float BUBBLE_SPEED = 30f;

	public static readonly WaitForSeconds wait1Sec = new WaitForSeconds(1f);
	// The screen against the size the game is laid out for; the stand-in's screen is that size.
	public static float screenWidthRateFromDefault = 1f;
	public static float screenHeightRateFromDefault = 1f;
	/// <summary>
	/// 0 while the stage's objects load, 1 once they are in (the boss loading screen's bar).
	/// </summary>
	public static float objectLoadedProgressValue;

	public static GamePlay instance;
	public static float time;
	public static float deltaTime;

	public static readonly Vector3 vec3One = Vector3.one;
	public static readonly Vector3 vec3Zero = Vector3.zero;

	public AudioManager audioManager;
	public GameCameraManager cameraManager;
	public GameObjectManager objectManager;
	public GameBackgroundManager backgroundManager;
	public GameGlobalEffectManager globalEffectManager;
	public UIGamePlayBase uiGamePlayBase;

	[System.NonSerialized]
	public List<Player> players = new List<Player>();
	public GameScoreData scoreData = new GameScoreData();
	public int monstercombo_inplay;
	public bool isCameraRefresh = true;
	// The rubies and crystals the boss gave, counted into the result at the end.
	public long bossD_Ruby;
	public long bossD_Crystal;

	private bool isTestMode;

	private STEP step = STEP.READY;
	private MiniMapInfo miniMapInfo = new MiniMapInfo(0f);
	private float runStartTime;
	private float lastSendTime;
	private HashSet<int> cameInPlayers = new HashSet<int>();

	/// <summary>
	/// The lobby's way into a run: the server is told of the play (playMode_p with the current
	/// team), then the stage mapName_p (Resources/GameMap) is made ready with the team's character,
	/// ride, pet and capsule and the game play scene loads.
	/// </summary>
	public static void StartGame(string playMode_p, string mapName_p)
	{
		WebServer.instance.SendPlayGame(GameData.curPlaySetting.GetPlaySetting(), GameData.curTeamIndex, playMode_p, PLAY_SQ, () => {
			PlaySetting setting = GameData.curPlaySetting;
			GamePlayData.SetGamePlayDatas(playMode_p, ResourceManager.instance.GetGameMapData(mapName_p), setting.character, setting.ride, setting.pet, setting.capsule);
			SceneManager.instance.LoadGamePlayScene(SceneManager.LOADING_TYPE.NORMAL, true);
		});
	}

	/// <summary>
	/// The story screen's way into a stage: the server is told of the play (its shoes are spent),
	/// then the stage's map is made ready with the given setting; a boss stage also takes its
	/// boss's level and health from the account and loads behind the boss loading screen. The
	/// stage's intro script plays before it loads.
	/// </summary>
	public static void StartStoryGame(StoryData storyData_p, PlaySetting setting_p)
	{
		WebServer.instance.SendPlayStory(storyData_p.id, setting_p.GetPlaySetting(), storyData_p.useShoe, () => {
			GameData.lastPlayedStoryData = storyData_p;
			GameData.lastPlayedStoryBossData = storyData_p.isBoss ? GameData.GetStoryBossData(storyData_p.id[0] - 'A') : null;
			GamePlayData.SetGamePlayDatas(STORY_MODE, ResourceManager.instance.GetGameMapData(storyData_p.startMap), setting_p.character, setting_p.ride, setting_p.pet, setting_p.capsule, storyData_p.bg);
			GamePlayData.readyStageId = storyData_p.id;
			if (GameData.lastPlayedStoryBossData != null)
			{
				GamePlayData.readyStoryBossLevel = GameData.lastPlayedStoryBossData.level;
				GamePlayData.readyStoryBossHp = GameData.lastPlayedStoryBossData.bossHP;
				GamePlayData.readyStoryBossDamagedHp = GameData.lastPlayedStoryBossData.damagedHP;
			}
			PlayStoryScript(storyData_p.introscriptID, DialogueManager.DialogueType.INTRO, () => SceneManager.instance.LoadGamePlayScene(storyData_p.isBoss ? SceneManager.LOADING_TYPE.BOSS : SceneManager.LOADING_TYPE.NORMAL, true));
		}, popup_p => UISystemPopup.instance.Open(popup_p.text));
	}

	void Awake()
	{
		instance = this;
		objectLoadedProgressValue = 0f;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
		players = null;
		if (SocketManager.instance != null)
		{
			SocketManager.instance.onReceive -= OnReceiveGame;
		}
	}

	void Start()
	{
		if (IsMultiPlay())
		{
			SocketManager.instance.SendLoadStart();
		}
		GameMapData mapData = GamePlayData.readyMapData ?? ResourceManager.instance.GetGameMapData(DEFAULT_MAP);
		GameMapOptionData mapOption = new GameMapOptionData(mapData.optionDatas[0]);

		audioManager.LoadAudioData(ResourceManager.instance.assetVersion.gamePlayAudioList);
		audioManager.Init();
		audioManager.PlayBgm(IN_GAME_BGM);

		Player player = ResourceManager.instance.LoadResource<Player>("Player/Player");
		player.transform.parent = objectManager.transform;
		players.Add(player);
		objectManager.Init(mapData);
		backgroundManager.Init(mapOption.theme);

		InitPlayer(player, GamePlayData.readyCharCode, mapOption);
		cameraManager.Refresh(player, true);
		scoreData.SetGoldBonusRate(CalculateAllGoldBonuses());

		if (IsMultiPlay())
		{
			for (int i = 0; i < GamePlayData.GetMultiPlayerPartyCount(); ++i)
			{
				Player other = ResourceManager.instance.LoadResource<Player>("Player/Player");
				other.transform.parent = objectManager.transform;
				InitPlayer(other, GameData.championshipPartyPlayerDatas[GamePlayData.GetMultiPlayerPartyCode(i)].character, mapOption);
				players.Add(other);
			}
		}
		uiGamePlayBase.Init();
		string bossRegion;
		if (mapOption.optionData.TryGetValue("BOSS", out bossRegion))
		{
			uiGamePlayBase.InitBoss(bossRegion);
			objectManager.SetBoss(LoadBoss(bossRegion));
			objectManager.GetBoss().Init("BOSS_" + bossRegion, GamePlayData.readyStoryBossLevel);
		}
		objectLoadedProgressValue = 1f;
		if (IsMultiPlay())
		{
			StartMultiPlay();
		}
		else
		{
			// A story stage's start script plays first: until it ends the run waits as in its opening.
			step = STEP.OPENING;
			PlayStoryScript(IsStoryMode() ? GameData.lastPlayedStoryData.startscriptID : null, DialogueManager.DialogueType.START, () => {
				step = STEP.READY;
				if (mapOption.openingType == GameMapOptionData.OPENING_KEEPGOING) StartOpening();
			});
		}
	}

	void InitPlayer(Player player_p, string charCode_p, GameMapOptionData mapOption_p)
	{
		player_p.SetCharacter(ResourceManager.instance.GetCharacterAnimation(charCode_p));
		player_p.Init(mapOption_p.speed, mapOption_p.dot, START_X, objectManager.GetLandY(START_X));
	}

	/// <summary>
	/// The party's names go over their players (a survivor battle gives each his hearts), the
	/// waiting screen shows, and the Game server hears that this run is ready; the player's place
	/// goes out from now on, and the run starts once every other player's has come in.
	/// </summary>
	void StartMultiPlay()
	{
		foreach (ChampionshipPartyPlayerData data in GameData.championshipPartyPlayerDatas.Values)
		{
			if (IsSurvivorMode())
			{
				data.AddPoint(SURVIVOR_HEART);
			}
			uiGamePlayBase.SetPlayerName(GamePlayData.GetMultiPlayerPartyIndex(data.playerId), data.playerId, data.nickName);
		}
		uiGamePlayBase.ShowWaitingInfo();
		SocketManager.instance.onReceive += OnReceiveGame;
		SocketManager.instance.SendLoadFinish();
	}

	/// <summary>
	/// The region's boss as its prefab holds it (the Qube's model parts by name, the StarFish's five
	/// item slots).
	/// </summary>
	BossCommon LoadBoss(string region_p)
	{
		switch (region_p)
		{
		case "C":
			return ResourceManager.instance.LoadResource<BossC>("Boss/BossC");
		case "D":
			BossD bossD = ResourceManager.instance.LoadResource<BossD>("Boss/BossD");
			Transform body = new GameObject("Body").transform;
			body.parent = bossD.charAni.transform;
			for (int i = 1; i <= 65; i++)
			{
				new GameObject(string.Format("Dummy0{0:00}", i)).transform.parent = body;
			}
			new GameObject("fx_01").transform.parent = body.Find("Dummy065");
			new GameObject("fx_02").transform.parent = body.Find("Dummy065");
			bossD.charAni.bossBodys = new[] { body.gameObject };
			bossD.charAni.bossBodysAni = new[] { body.gameObject.AddComponent<Animation>() };
			return bossD;
		case "F":
			BossF bossF = ResourceManager.instance.LoadResource<BossF>("Boss/BossF");
			bossF.effectObjs = new GameObject[5];
			for (int i = 0; i < bossF.effectObjs.Length; i++)
			{
				bossF.effectObjs[i] = new GameObject("effectObjs[" + i + "]");
				bossF.effectObjs[i].transform.parent = bossF.transform;
			}
			return bossF;
		}
		return null;
	}

	void StartOpening()
	{
		step = STEP.OPENING;
		uiGamePlayBase.uiCommon.uiGameStart.Open(OnCompleteGameStart);
		if (IsMultiPlay())
		{
			uiGamePlayBase.ShowGameStart();
		}
	}

	void OnCompleteGameStart()
	{
		step = STEP.PLAY;
		runStartTime = time;
		players[0].StartRun();
		uiGamePlayBase.uiCommon.ShowPlayerMarker(players[0], 1.5f);
		// A battle's player who does not jump within its first seconds is out.
		if (IsMultiPlay() && uiGamePlayBase.GetGameFinish() != null)
		{
			uiGamePlayBase.GetGameFinish().StartJumpCheckPlayerProcess();
		}
		if (objectManager.GetBoss() != null)
		{
			objectManager.GetBoss().StartOpening();
		}
	}

	public void OnClickJump(GameObject go_p)
	{
		if (step == STEP.READY && IsMultiPlay() == false)
		{
			StartOpening();
		}
		else if (step == STEP.PLAY)
		{
			players[0].Jump();
		}
	}

	void Update()
	{
		deltaTime = Time.deltaTime;
		time += deltaTime;

		if (Input.GetKeyDown(KeyCode.Space))
		{
			OnClickJump(null);
		}
		if (step == STEP.PLAY)
		{
			RefreshPlay();
		}
		else if (step == STEP.END)
		{
			players[0].Refresh();
			if (objectManager.GetBoss() != null)
			{
				objectManager.RefreshBossObjects(players[0]);
			}
		}
		if (objectManager.GetBoss() != null)
		{
			uiGamePlayBase.RefreshBoss();
		}
		if (isCameraRefresh)
		{
			cameraManager.Refresh(players[0]);
		}
		backgroundManager.Refresh(cameraManager.GetX());
		globalEffectManager.Refresh();
		uiGamePlayBase.uiCommon.Refresh(players[0], scoreData, miniMapInfo);
		uiGamePlayBase.RefreshMode();
		if (IsMultiPlay())
		{
			RefreshMultiPlay();
		}
	}

	/// <summary>
	/// While the player runs his place goes out every SEND_SEC; the places show, and once someone
	/// has finished the player has FINISH_COUNTDOWN_SEC to finish too.
	/// </summary>
	void RefreshMultiPlay()
	{
		if (GetPartyData(0).state != PLAYER_STATE.PLAY)
		{
			return;
		}
		if (time >= lastSendTime + SEND_SEC)
		{
			lastSendTime = time;
			SendMyAction(ActionType.None);
		}
		if (step == STEP.PLAY)
		{
			uiGamePlayBase.RefreshRank(GetRanks());
			UIGameFinish gameFinish = uiGamePlayBase.GetGameFinish();
			if (gameFinish != null && IsPartyState(PLAYER_STATE.FINISH))
			{
				gameFinish.ShowGameFinishCountDown(FINISH_COUNTDOWN_SEC, true);
			}
		}
	}

	void SendMyAction(ActionType action_p)
	{
		Player player = players[0];
		SocketManager.instance.SendAction(action_p, player.GetX(), player.GetY(), player.GetNowSpeed(), new Dictionary<string, string> {
			{ "POINT", GetPartyData(0).point.ToString() },
			{ "TIME", GetPlayTime().ToString(System.Globalization.CultureInfo.InvariantCulture) },
			{ "END", objectManager.GetMapEndX().ToString(System.Globalization.CultureInfo.InvariantCulture) },
		});
	}

	/// <summary>
	/// The Game server's news of the others: where each is (the first news of one is his coming
	/// in), his points, and his finish (with its time), going down or retiring.
	/// </summary>
	void OnReceiveGame(string type_p, MessageId messageId_p, ByteBuffer buffer_p)
	{
		if (messageId_p == MessageId.GS2C_NotifyAction)
		{
			C2GS_NOTIFY_ACTION action = C2GS_NOTIFY_ACTION.GetRootAsC2GS_NOTIFY_ACTION(buffer_p);
			int index = GamePlayData.GetMultiPlayerPartyIndex(action.PlayerId);
			if (index <= 0 || index >= players.Count)
			{
				return;
			}
			Dictionary<string, string> options = new Dictionary<string, string>();
			for (int i = 0; i < action.OptionsLength; ++i)
			{
				options[action.Options(i).Value.Key] = action.Options(i).Value.Value;
			}
			ChampionshipPartyPlayerData data = GetPartyData(index);
			players[index].SetMultiPlayerPos(action.Pos.Value.X, action.Pos.Value.Y);
			string point;
			if (options.TryGetValue("POINT", out point))
			{
				data.AddPoint(Util.ParseInt(point) - data.point);
			}
			if (data.state == PLAYER_STATE.PLAY && action.Action == ActionType.Finish)
			{
				data.SetState(PLAYER_STATE.FINISH, Util.ParseFloat(options["TIME"]));
			}
			else if (data.state == PLAYER_STATE.PLAY && action.Action == ActionType.Die)
			{
				data.SetState(PLAYER_STATE.DIE, Util.ParseFloat(options["TIME"]));
			}
			cameInPlayers.Add(index);
			if (step == STEP.READY && cameInPlayers.Count == players.Count - 1)
			{
				uiGamePlayBase.HideWaitingInfo();
				StartOpening();
			}
		}
		else if (messageId_p == MessageId.GS2C_NotifySystemAction)
		{
			C2GS_NOTIFY_SYSTEM_ACTION action = C2GS_NOTIFY_SYSTEM_ACTION.GetRootAsC2GS_NOTIFY_SYSTEM_ACTION(buffer_p);
			int index = GamePlayData.GetMultiPlayerPartyIndex(action.PlayerId);
			if (index > 0 && action.Action == SystemActionType.SystemActionType_Retire && GetPartyData(index).state == PLAYER_STATE.PLAY)
			{
				GetPartyData(index).SetState(PLAYER_STATE.RETIRE);
			}
		}
	}

	/// <summary>
	/// The party player of party index index_p (0 the player himself).
	/// </summary>
	ChampionshipPartyPlayerData GetPartyData(int index_p)
	{
		return GameData.championshipPartyPlayerDatas[index_p == 0 ? WebServer.instance.userID : GamePlayData.GetMultiPlayerPartyCode(index_p - 1)];
	}

	bool IsPartyState(PLAYER_STATE state_p)
	{
		for (int i = 0; i < players.Count; ++i)
		{
			if (GetPartyData(i).state == state_p)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The place of each player by party index, 0 the first: in a points battle (hunting, pico) by
	/// points; else those who finished by their time, then the others by how far they ran. Equal
	/// players share a place.
	/// </summary>
	public int[] GetRanks()
	{
		int[] ranks = new int[players.Count];
		for (int i = 0; i < players.Count; ++i)
		{
			for (int j = 0; j < players.Count; ++j)
			{
				if (IsAhead(j, i))
				{
					ranks[i]++;
				}
			}
		}
		return ranks;
	}

	bool IsAhead(int index_p, int otherIndex_p)
	{
		ChampionshipPartyPlayerData data = GetPartyData(index_p);
		ChampionshipPartyPlayerData other = GetPartyData(otherIndex_p);
		if (IsHuntingMode() || IsGuildMode())
		{
			return data.point > other.point;
		}
		if ((data.state == PLAYER_STATE.FINISH) != (other.state == PLAYER_STATE.FINISH))
		{
			return data.state == PLAYER_STATE.FINISH;
		}
		if (data.state == PLAYER_STATE.FINISH)
		{
			return data.playTime < other.playTime;
		}
		return players[index_p].GetX() > players[otherIndex_p].GetX();
	}

	/// <summary>
	/// The seconds since the run started.
	/// </summary>
	public float GetPlayTime()
	{
		return step == STEP.READY || step == STEP.OPENING ? 0f : time - runStartTime;
	}

	void RefreshPlay()
	{
		Player player = players[0];
		float lastX = player.GetX();
		player.Refresh();
		objectManager.Refresh(player);
		AddScore((player.GetX() - lastX) * SCORE_PER_UNIT);
		miniMapInfo.SetDistanceRate(Mathf.Clamp01(player.GetX() / objectManager.GetMapEndX()));

		if (player.GetX() >= objectManager.GetMapEndX() && objectManager.GetBoss() == null)
		{
			StartGameEnd(true, END_DELAY_SEC);
		}
		else if (player.IsDie())
		{
			StartGameEnd(false, END_DELAY_SEC);
		}
	}

	public void AddScore(float score_p)
	{
		scoreData.AddScore(players[0].IsScoreBonus() ? score_p * 2f : score_p);
	}

	public void AddGold(float gold_p)
	{
		scoreData.AddGold(gold_p);
	}

	/// <summary>
	/// On the StarFish's stage a bubble flies ahead of the player, while it has shots left.
	/// </summary>
	public void ShootBossFBullet()
	{
		BossF bossF = objectManager.GetBoss() as BossF;
		if (bossF != null && bossF.GetBubbleBullet() > 0)
		{
			bossF.AddBubbleBullet(-1);
			objectManager.SetNewBossFBullet(players[0].GetX(), players[0].GetY(), players[0].GetNowSpeed() + BUBBLE_SPEED);
			audioManager.PlaySound("SFX_INGAME_SKILL_BUBBLE_SHOT");
		}
	}

	public bool IsStoryMode()
	{
		return GamePlayData.readyPlayMode == STORY_MODE;
	}

	/// <summary>
	/// A story stage's script id_p (the story table's intro, start or end script) on the dialogue
	/// panel, "PLAYER" being the stage's character; then onComplete_p, at once when there is none.
	/// </summary>
	public static void PlayStoryScript(string id_p, DialogueManager.DialogueType type_p, DialogueManager.OnCompleteDialogue onComplete_p)
	{
		if (string.IsNullOrEmpty(id_p))
		{
			onComplete_p();
			return;
		}
		DialogueManager.instance.SetDialogue(id_p, type_p, GameData.lastPlayedStoryData.character, onComplete_p, false);
	}

	/// <summary>
	/// A test play is replayed in place of going back to the lobby.
	/// </summary>
	public void SetTestMode(bool isTestMode_p)
	{
		isTestMode = isTestMode_p;
	}

	public void SetJumpLock(bool isLock_p)
	{
		players[0].SetJumpLock(isLock_p);
	}

	/// <summary>
	/// The player in a party slot (GamePlayData's party index); null for a code not in the run.
	/// </summary>
	public Player GetPartyPlayer(string playerId_p)
	{
		int index = GamePlayData.GetMultiPlayerPartyIndex(playerId_p);
		return index >= 0 && index < players.Count ? players[index] : null;
	}

	/// <summary>
	/// On the Qube's stage what is picked up flies on to the Qube, and its rubies and crystals are
	/// the Qube's to give; the Qube's HUD counts them and the gold, and flashes the kind picked up.
	/// </summary>
	public void PickupItem(Item item_p)
	{
		item_p.Pickup();
		BossD bossD = objectManager.GetBoss() as BossD;
		if (bossD != null)
		{
			objectManager.SetNewBossDItem(item_p.GetX(), item_p.GetY(), 0f, item_p.GetItemType()).StartBossAttackProcess();
		}
		switch (item_p.GetItemType())
		{
		case Item.TYPE.COIN1:
			AddGold(1f);
			break;
		case Item.TYPE.COIN4:
			AddGold(4f);
			break;
		case Item.TYPE.CRYSTAL:
			if (bossD != null) bossD.SetBossItemCount(1, 1); else scoreData.AddCrystal(1);
			break;
		case Item.TYPE.RUBY:
			if (bossD != null) bossD.SetBossItemCount(0, 1); else scoreData.AddRuby(1);
			break;
		case Item.TYPE.MAGNET:
			players[0].status.StartStatus(Status.STATUS_T.MAGNET, BUFF_SEC);
			break;
		case Item.TYPE.SCORE_BONUS:
			players[0].status.StartStatus(Status.STATUS_T.SCORE_BONUS, BUFF_SEC);
			break;
		}
		if (bossD != null)
		{
			UIGameBossInfoD bossInfo = uiGamePlayBase.uiBossD.bossInfo;
			bossInfo.lblRuby.SetToScore(bossD.GetBossItemCount(0));
			bossInfo.lblCrystal.SetToScore(bossD.GetBossItemCount(1));
			bossInfo.lblGold.SetToScore(scoreData.GetTotalGold());
			if (item_p.GetItemType() == Item.TYPE.RUBY) bossInfo.StartEffectPickupRuby();
			else if (item_p.GetItemType() == Item.TYPE.CRYSTAL) bossInfo.StartEffectPickupCrystal();
			else if (item_p.GetItemType() == Item.TYPE.COIN1 || item_p.GetItemType() == Item.TYPE.COIN4) bossInfo.StartEffectPickupGold();
		}
		AddScore(ITEM_SCORE);
		globalEffectManager.StartEffect(GameGlobalEffectManager.Index.GGEffectPickupItem, item_p.GetX(), item_p.GetY(), 0.3f);
		audioManager.PlaySound("SFX_INGAME_ITEM");
	}

	/// <summary>
	/// A monster came down: the player bounces off, the combo counts it (from FEVER_COMBO the
	/// fever doubles what monsters give) and the score rises by MONSTER_SCORE times the combo.
	/// </summary>
	public void StompMonster(Monster monster_p)
	{
		int combo = monster_p.Die();
		players[0].Bounce();
		if (combo >= FEVER_COMBO)
		{
			players[0].status.StartStatus(Status.STATUS_T.COMBO_FEVER, BUFF_SEC);
		}
		int score = MONSTER_SCORE * combo * (players[0].IsComboFever() ? 2 : 1);
		AddScore(score);
		uiGamePlayBase.uiCommon.combo.StartDisplay(combo);
		uiGamePlayBase.uiCommon.SetEtcText(score, monster_p.transform.position, false);
		globalEffectManager.StartEffect(GameGlobalEffectManager.Index.GGEffectMonsterDie, monster_p.GetX(), monster_p.GetY());
		audioManager.PlaySound("SFX_INGAME_MONSTER");
	}

	public void HitPlayer(float damage_p, float x_p, float y_p)
	{
		if (players[0].Damage(damage_p))
		{
			uiGamePlayBase.uiCommon.damageEffect.StartEffect();
			// A survivor battle's hit costs a heart; the last one puts the player out.
			if (IsSurvivorMode() && IsMultiPlay())
			{
				uiGamePlayBase.uiBattle.AddHeartPoint();
				if (GetPartyData(0).point <= 0)
				{
					players[0].MultiPlayerDie(true);
				}
			}
			globalEffectManager.StartEffect(GameGlobalEffectManager.Index.GGEffectHurdleCrash, x_p, y_p, 0.5f);
			audioManager.PlaySound("SFX_INGAME_HIT");
		}
	}

	/// <summary>
	/// Ends the run once, after delaySec_p: a clear adds the clear bonus and the player leaves by
	/// the portal; then the result is sent and the lobby loads.
	/// </summary>
	public void StartGameEnd(bool isSuccess_p, float delaySec_p)
	{
		if (step == STEP.END)
		{
			return;
		}
		step = STEP.END;
		GamePlayData.isEndSuccessed = isSuccess_p;
		// A multiplayer run's finish or fall goes to the others (a retire has gone already).
		if (IsMultiPlay() && GetPartyData(0).state == PLAYER_STATE.PLAY)
		{
			GetPartyData(0).SetState(isSuccess_p ? PLAYER_STATE.FINISH : PLAYER_STATE.DIE, GetPlayTime());
			SendMyAction(isSuccess_p ? ActionType.Finish : ActionType.Die);
			if (uiGamePlayBase.GetGameFinish() != null)
			{
				uiGamePlayBase.GetGameFinish().StopCountDown();
			}
			uiGamePlayBase.ShowGameEnd(true);
		}
		StartCoroutine(GameEndProcess(isSuccess_p, delaySec_p));
	}

	IEnumerator GameEndProcess(bool isSuccess_p, float delaySec_p)
	{
		if (objectManager.GetBoss() != null)
		{
			yield return new WaitForSeconds(delaySec_p);
			BossGameEnd();
			yield break;
		}
		Player player = players[0];
		if (isSuccess_p)
		{
			player.HitStopTrigger(HIT_STOP_MODE.RETIRE, 1f, 0f, true, "happy", "front_idle");
		}
		yield return new WaitForSeconds(delaySec_p);

		if (isSuccess_p)
		{
			float bonusScore = scoreData.GetTotalScore() * CLEAR_BONUS_RATE;
			scoreData.AddScore(bonusScore);
			uiGamePlayBase.uiCommon.clearBonus.StartDisplay(bonusScore, CLEAR_BONUS_RATE);
			audioManager.PlaySound("SFX_INGAME_CLEAR");

			GamePortalEffect portal = ResourceManager.instance.LoadResource<GamePortalEffect>("Object/GamePortalEffect");
			portal.transform.parent = objectManager.transform;
			portal.transform.localPosition = new Vector3(player.GetX(), player.GetY(), (int)PossitionDepth.Effect);
			portal.Init(player, 1f);
			portal.StartPortalEffectProcess();
			yield return new WaitForSeconds(CLEAR_BONUS_SEC);
		}
		else
		{
			audioManager.PlaySound("SFX_INGAME_FAIL");
			yield return new WaitForSeconds(1f);
		}

		Dictionary<string, string> playResult = scoreData.GetPlayResult(isSuccess_p, monstercombo_inplay);
		if (IsMultiPlay())
		{
			while (IsPartyState(PLAYER_STATE.PLAY))
			{
				yield return null;
			}
			int[] ranks = GetRanks();
			for (int i = 0; i < players.Count; ++i)
			{
				GetPartyData(i).SetResult(ranks[i], Mathf.FloorToInt(players[i].GetX()));
			}
			playResult["RANK"] = ranks[0].ToString();
		}
		// A story stage's end goes to the story (a clear's end script plays), and the lobby comes back.
		if (IsStoryMode())
		{
			WebServer.instance.SendFinishStory(GamePlayData.readyStageId, playResult, () => PlayStoryScript(isSuccess_p ? GameData.lastPlayedStoryData.endscriptID : null, DialogueManager.DialogueType.END, OnCompleteFinishGame));
			yield break;
		}
		WebServer.instance.SendFinishGame(GamePlayData.readyPlayMode, PLAY_SQ, playResult, OnCompleteFinishGame);
	}

	/// <summary>
	/// A boss stage's end: a boss still fighting (the player went down) ends its fight; what the
	/// boss gave joins the run's rewards, the result goes to the web API, and the boss result
	/// (shown by the boss's ending) learns whether another try is open; a clear's end script plays.
	/// </summary>
	void BossGameEnd()
	{
		BossCommon boss = objectManager.GetBoss();
		if (boss.IsOver() == false)
		{
			boss.GameOver(false);
		}
		scoreData.AddRuby((int)bossD_Ruby);
		scoreData.AddCrystal((int)bossD_Crystal);
		Dictionary<string, string> playResult = scoreData.GetPlayResult(GamePlayData.isEndSuccessed, monstercombo_inplay);
		playResult["BOSS_DAMAGE"] = System.Math.Max(0L, (long)(boss.GetMaxHealth() - boss.GetHealth()) - GamePlayData.readyStoryBossDamagedHp).ToString();
		WebServer.instance.SendFinishStory(GamePlayData.readyStageId, playResult, () => {
			GameData.lastPlayedStoryBossData = GameData.GetStoryBossData((int)boss.GetBossType() - 1);
			uiGamePlayBase.GetBossResult().InitTimer();
			PlayStoryScript(GamePlayData.isEndSuccessed ? GameData.lastPlayedStoryData.endscriptID : null, DialogueManager.DialogueType.END, delegate { });
		});
	}

	/// <summary>
	/// The mode's result shows (its own way back to the lobby), else the lobby comes back.
	/// </summary>
	void OnCompleteFinishGame()
	{
		if (uiGamePlayBase.ShowGameResult() == false)
		{
			SceneManager.instance.LoadLobbyScene(SceneManager.LOADING_TYPE.NORMAL);
		}
	}

	public bool IsMultiPlay()
	{
		return GamePlayData.IsMultiPlay();
	}

	public bool IsChampionShip()
	{
		return GamePlayData.readyPlayMode.StartsWith(CHAMPIONSHIP_MODE);
	}

	public bool IsThemaRunMode()
	{
		return GamePlayData.readyPlayMode == THEMA_RUN_MODE;
	}

	/// <summary>
	/// The special mode's battle, or a hunting battle.
	/// </summary>
	public bool IsBattleMode()
	{
		return GamePlayData.readyPlayMode == BATTLE_MODE || IsHuntingMode();
	}

	public bool IsGuildMode()
	{
		return GamePlayData.readyPlayMode == PICO_MODE;
	}

	public bool IsHuntingMode()
	{
		return GamePlayData.readyPlayMode == HUNTING_MODE;
	}

	public bool IsSpeedRunMode()
	{
		return GetBattleType() == "SPEED";
	}

	public bool IsSurvivorMode()
	{
		return GetBattleType() == "SURVIVAL";
	}

	/// <summary>
	/// The special mode's battle of the day (SPEED, SURVIVAL), empty in other runs.
	/// </summary>
	string GetBattleType()
	{
		return GamePlayData.readyPlayMode == BATTLE_MODE && GameData.todayBattleList.Count > 0 ? GameData.todayBattleList[0].battleType : string.Empty;
	}

	/// <summary>
	/// The share of the gold picked up that a run earns on top (0.05 for 5%): the championship
	/// stage's gold bonus.
	/// </summary>
	public float CalculateAllGoldBonuses()
	{
		return IsChampionShip() ? GamePlayData.readyChampionShipGoldBonus * 0.01f : 0f;
	}
}
