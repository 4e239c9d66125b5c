/*
 * Builds and drives the in-game HUD for multiplayer battle matches. Init lazily loads each widget
 * from resources, parents it under a UIGamePlayBase panel and initializes it, and reuses widgets
 * already present on later calls. Play then moves through ShowGameStart, Refresh and RefreshRank,
 * ShowGameEnd and ShowGameResult. Meanwhile AddHuntingPoint and AddHeartPoint change the local
 * user's score in GameData.championshipPartyPlayerDatas and push it to the widgets. In test play
 * only the battle info and hunting widgets are created, and hunting points collect in
 * testTotalHuntingCount instead of the party data. RefreshRank stores the rank array that the
 * off-camera checks and GetRankPlayer read afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGamePlayBattle
{
    public UIGameBattleInfo uiGameBattleInfo = null; // 배틀 정보
    public UIGameBattleHunting uiGameBattleHunting = null; // 모험소 모드 
    public UIGameFinish uiGameFinish = null; // 게임 타임 종료 UI
    public UIGameWaitingInfo uiWaitingInfo = null; // 대기 중일때 화면

    /// <summary>
    /// One name widget per party entry. The first is loaded from resources and the rest are clones
    /// of it. The list only grows, so extra widgets stay when the party gets smaller.
    /// </summary>
    public List<UIPlayerName> playerNames = null;

    /// <summary>
    /// Rank widgets on the right anchor, initialized with the front flag. RefreshRank refreshes or
    /// hides them from CheckFrontOutCameraPlayerCount.
    /// </summary>
    public List<UIGameBattleSpeedRunRank> playerRanksFront;
    /// <summary>
    /// Rank widgets on the left anchor, initialized with the back flag and driven by
    /// CheckBackOutCameraPlayerCount.
    /// </summary>
    public List<UIGameBattleSpeedRunRank> playerRanksBack;

    public UIGameStart uiGameStart = null;

    public UIResultBattle uiResultBattle = null; // 대전 게임 결과

    /// <summary>
    /// Floored at 0 after each addition in AddHuntingPoint.
    /// </summary>
    public int testTotalHuntingCount = 0; // 테스트플레이에서 쓰이는 모험소 포인트

    private int playerCount;
    /// <summary>
    /// Indexed by player index, and each value is that player's rank. Ranks start at 0, since the
    /// front check looks up rank 0. The reference is set by RefreshRank and read by the camera
    /// checks.
    /// </summary>
    private int[] rankList;

    /// <summary>
    /// Scratch values holding the last view point computed by the off-camera checks.
    /// </summary>
    private Vector3 viewPointBack;
    private Vector3 viewPointFront;

    /// <summary>
    /// Last value returned by GetHuntingPoint, kept between calls.
    /// </summary>
    private int addHuntingPoint;    // 몬스터 타입에 따라 얻은 모험소 포인트 저장용

    // 적을 잡았을때, 코드, 포인트
    static Dictionary<string, int> huntingPointTable;

    /// <summary>
    /// Only drops references and empties the lists; the widgets' GameObjects are not destroyed
    /// here. A later Init rebuilds anything that is null.
    /// </summary>
    public void OnDestroy()
    {
        uiGameBattleInfo  = null;
        uiGameBattleHunting  = null;
        uiGameFinish  = null;
        uiWaitingInfo  = null;

        if (playerNames != null)
        {
            for (int i = 0; i < playerNames.Count; ++i)
            {
                playerNames[i] = null;
            }
            playerNames.Clear();
        }

        if (playerRanksFront != null)
        {
            for (int i = 0; i < playerRanksFront.Count; ++i)
            {
                playerRanksFront[i] = null;
            }
            playerRanksFront.Clear();
        }

        if (playerRanksBack != null)
        {
            for (int i = 0; i < playerRanksBack.Count; ++i)
            {
                playerRanksBack[i] = null;
            }
            playerRanksBack.Clear();
        }

        uiGameStart  = null;
        uiResultBattle  = null;
    }

    public void Init()
    {
        if (uiGameBattleInfo == null)
        {
            uiGameBattleInfo = ResourceManager.instance.LoadResource<UIGameBattleInfo>("UIInGame/UIGameBattleInfo");
            uiGameBattleInfo.transform.parent = UIGamePlayBase.instance.pnlDepth10.transform;
            uiGameBattleInfo.transform.localPosition = new Vector3(0f,277f,0f);
            uiGameBattleInfo.transform.localScale = GamePlay.vec3One;
            uiGameBattleInfo.Init();
        }

        // 모험소 모드일때만 보여줌
        if (GamePlayData.readyPlayMode == "HuntingMultiMode")
        {
            // Created only in HuntingMultiMode, at the same position as the battle info widget.
            if (uiGameBattleHunting == null)
            {
                uiGameBattleHunting = ResourceManager.instance.LoadResource<UIGameBattleHunting>("UIInGame/UIGameBattleHunting");
                uiGameBattleHunting.transform.parent = UIGamePlayBase.instance.pnlDepth10.transform;
                uiGameBattleHunting.transform.localPosition = new Vector3(0f,277f,0f);
                uiGameBattleHunting.transform.localScale = GamePlay.vec3One;
                uiGameBattleHunting.Init();
            }
        }

        // Test play stops here, so the finish banner, name widgets, rank widgets, start widget and
        // result widget stay null in test play.
        if(GameData.instance.IsTestPlay())
            return;

        if (uiGameFinish == null)
        {
            uiGameFinish = ResourceManager.instance.LoadResource<UIGameFinish>("UIInGame/UIGameFinish");
            uiGameFinish.transform.parent = UIGamePlayBase.instance.pnlDepth31.transform;
            uiGameFinish.transform.localPosition = GamePlay.vec3Zero;
            uiGameFinish.transform.localScale = GamePlay.vec3One;
            uiGameFinish.Init();
        }
        
        if (playerNames == null)
            playerNames = new List<UIPlayerName>();

        // Tops the list up to one widget per party entry. With 4 entries and an empty list, this
        // loads the resource once and then clones element 0 three times.
        while (playerNames.Count < GameData.championshipPartyPlayerDatas.Count)
        {
            UIPlayerName playerName = null;
            if (playerNames.Count > 0)
            {
                playerName = GameObject.Instantiate(playerNames[0]);
            }
            else
            {
                playerName = ResourceManager.instance.LoadResource<UIPlayerName>("UIInGame/UIPlayerName");
            }
            playerName.gameObject.transform.parent = UIGamePlayBase.instance.pnlDepth10;
            playerName.gameObject.transform.localPosition = Vector3.zero;
            playerName.gameObject.transform.localScale = Vector3.one;
            playerNames.Add(playerName);
        }

        // Every name widget, new or reused, is re-initialized on each Init call.
        for (int i = 0; i < playerNames.Count; ++i)
        {
            playerNames[i].Init();
        }

        // Both rank lists exist even outside speed-run mode, so RefreshRank just loops over empty
        // lists there.
        if (playerRanksBack == null)
            playerRanksBack = new List<UIGameBattleSpeedRunRank>();

        if (playerRanksFront == null)
            playerRanksFront = new List<UIGameBattleSpeedRunRank>();

        if (GamePlay.instance.IsSpeedRunMode())
        {
            // Each pass adds one back widget on the left anchor and one front widget, cloned from
            // back element 0, on the right anchor. Both lists therefore end with three entries.
            while (playerRanksBack.Count < 3)
            {
                UIGameBattleSpeedRunRank rank = null;
                if (playerRanksBack.Count > 0)
                {
                    rank = GameObject.Instantiate(playerRanksBack[0]);
                }
                else
                {
                    rank = ResourceManager.instance.LoadResource<UIGameBattleSpeedRunRank>("UIInGame/UIGameBattleSpeedRunRank");
                }
                rank.gameObject.transform.parent = UIGamePlayBase.instance.anchorLeft_Depth10.transform;
                rank.gameObject.transform.localPosition = new Vector3(20f, -85f, 0);
                rank.gameObject.transform.localScale = Vector3.one;
                playerRanksBack.Add(rank);

                rank = GameObject.Instantiate(playerRanksBack[0]);
                rank.gameObject.transform.parent = UIGamePlayBase.instance.anchorRight_Depth10.transform;
                rank.gameObject.transform.localPosition = new Vector3(-20f, -85f, 0);
                rank.gameObject.transform.localScale = Vector3.one;
                playerRanksFront.Add(rank);
            }

            // Each widget receives its slot index, plus false for back or true for front.
            for (int i = 0; i < playerRanksBack.Count; ++i)
            {
                playerRanksBack[i].Init(i, false);
            }

            for (int i = 0; i < playerRanksFront.Count; ++i)
            {
                playerRanksFront[i].Init(i, true);
            }
        }

        if (uiGameStart == null)
        {
            uiGameStart = ResourceManager.instance.LoadResource<UIGameStart>("UIInGame/UIGameStart");
            uiGameStart.transform.parent = UIGamePlayBase.instance.pnlDepth10;
            uiGameStart.transform.localPosition = Vector3.zero;
            uiGameStart.transform.localScale = Vector3.one;
        }
        // Re-initialized on every Init call, whether it was just loaded or reused.
        uiGameStart.Init();

        if (uiResultBattle == null)
        {
            uiResultBattle = ResourceManager.instance.LoadResource<UIResultBattle>("UIResult/UIResultBattle");
            uiResultBattle.transform.parent = UIGamePlayBase.instance.pnlDepth31;
            uiResultBattle.transform.localPosition = Vector3.zero;
            uiResultBattle.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Hidden name widgets are skipped; the info and hunting widgets refresh whenever they exist.
    /// </summary>
    public void Refresh()
    {
        // 플레이어 이름
        if (playerNames != null)
        {
            for (int i = 0; i < playerNames.Count; ++i)
            {
                if (playerNames[i].gameObject.activeSelf)
                {
                    playerNames[i].Refresh();
                }
            }
        }

        if (uiGameBattleInfo != null)
        {
            uiGameBattleInfo.Refresh();
        }

        if (uiGameBattleHunting != null)
        {
            uiGameBattleHunting.Refresh();
        }
    }

    /// <summary>
    /// Keeps the caller's array reference. rankList_p[0], the rank of player index 0, goes to the
    /// info widget. Each side's widgets get that side's off-camera count, and a count of 0 hides
    /// all of that side's widgets.
    /// </summary>
    public void RefreshRank(int[] rankList_p)
    {
        rankList = rankList_p;

        if (uiGameBattleInfo != null)
        {
            uiGameBattleInfo.RefreshRank(rankList[0]);
        }

        if (playerRanksFront != null)
        {
            int outCameraCount = CheckFrontOutCameraPlayerCount();
            for (int i = 0; i < playerRanksFront.Count; ++i)
            {
                if (outCameraCount != 0)
                {
                    playerRanksFront[i].Refresh(i, outCameraCount);
                }
                else
                {
                    playerRanksFront[i].Hide();
                }
            }
        }
        if (playerRanksBack != null)
        {
            int outCameraCount = CheckBackOutCameraPlayerCount();
            for (int i = 0; i < playerRanksBack.Count; ++i)
            {
                if (outCameraCount != 0)
                {
                    playerRanksBack[i].Refresh(i, outCameraCount);
                }
                else
                {
                    playerRanksBack[i].Hide();
                }
            }
        }
    }

    /// <summary>
    /// Counts trailing ranks that sit left of the view and answers from the first hit only. If the
    /// rank-1 player's view x is at or below 0, it returns 3 without testing ranks 2 and 3.
    /// Otherwise rank 2 off-view returns 2, and rank 3 returns 1. With four players, rank 1 at x
    /// 0.4 and rank 2 at x -0.1, the result is 2.
    /// </summary>
    private int CheckBackOutCameraPlayerCount()
    {
        if (rankList.Length > 1)
        {
            viewPointBack = GameCameraManager.instance.GetViewPoint(GamePlay.instance.players[GetRankPlayer(1)].gameObject.transform.position);
            if (viewPointBack.x <= 0f)
            {
                return 3;
            }
        }

        if (rankList.Length > 2)
        {
            viewPointBack = GameCameraManager.instance.GetViewPoint(GamePlay.instance.players[GetRankPlayer(2)].gameObject.transform.position);
            if (viewPointBack.x <= 0f)
            {
                return 2;
            }
        }

        if (rankList.Length > 3)
        {
            viewPointBack = GameCameraManager.instance.GetViewPoint(GamePlay.instance.players[GetRankPlayer(3)].gameObject.transform.position);
            if (viewPointBack.x <= 0f)
            {
                return 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Mirrors the back check on the right edge, where x is at or above 1. Rank 2 is tested first
    /// for 3, then rank 1 for 2, then rank 0 for 1. Rank 2 is tested only with four or more
    /// players, and rank 0 with two or more.
    /// </summary>
    private int CheckFrontOutCameraPlayerCount()
    {
        if (rankList.Length > 3)
        {
            viewPointFront = GameCameraManager.instance.GetViewPoint(GamePlay.instance.players[GetRankPlayer(2)].gameObject.transform.position);
            if (viewPointFront.x >= 1f)
            {
                return 3;
            }
        }

        if (rankList.Length > 2)
        {
            viewPointFront = GameCameraManager.instance.GetViewPoint(GamePlay.instance.players[GetRankPlayer(1)].gameObject.transform.position);
            if (viewPointFront.x >= 1f)
            {
                return 2;
            }
        }

        if (rankList.Length > 1)
        {
            viewPointFront = GameCameraManager.instance.GetViewPoint(GamePlay.instance.players[GetRankPlayer(0)].gameObject.transform.position);
            if (viewPointFront.x >= 1f)
            {
                return 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Linear search for the player index holding rank_p. With no match it falls back to index 0,
    /// so a missing rank is measured at player 0's position.
    /// </summary>
    private int GetRankPlayer(int rank_p)
    {
        for (int i = 0; i < rankList.Length; ++i)
        {
            if (rank_p == rankList[i])
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// The widget is loaded once but Init runs on every call.
    /// </summary>
    public void SetWaitingInfo()
    {

        if (uiWaitingInfo == null)
        {
            uiWaitingInfo = ResourceManager.instance.LoadResource<UIGameWaitingInfo>("UIInGame/UIGameWaitingInfo");
            uiWaitingInfo.transform.parent = UIGamePlayBase.instance.pnlDepth31;
            uiWaitingInfo.transform.localPosition = Vector3.zero;
            uiWaitingInfo.transform.localScale = Vector3.one;
        }
        uiWaitingInfo.Init();
    }

    /// <summary>
    /// An index past the list end or a null slot is ignored.
    /// </summary>
    public void SetPlayerName(int index_p, string playerName_p, string playerNickName_p)
    {
        if (playerNames.Count > index_p && playerNames[index_p] != null)
        {
            playerNames[index_p].SetPlayer(playerName_p, playerNickName_p);
        }
    }

    public void HidePlayerName(int index_p)
    {
        if (playerNames.Count > index_p && playerNames[index_p] != null)
        {
            playerNames[index_p].Hide();
        }
    }
    
    /// <summary>
    /// OnCompleteGameStart is handed to the start widget, so the name labels appear only when that
    /// widget invokes it.
    /// </summary>
    public void ShowGameStart()
    {
        if (uiGameStart != null)
        {
            uiGameStart.Open(OnCompleteGameStart);
        }
        if (uiGameBattleInfo != null)
        {
            uiGameBattleInfo.Open();
        }
        if (uiGameBattleHunting != null)
        {
            uiGameBattleHunting.Open();
        }
    }

    /// <summary>
    /// The loop starts at 1, so name widget 0 is never shown here. In survivor or hunting mode the
    /// shown labels are set to alpha 0.2.
    /// </summary>
    private void OnCompleteGameStart()
    {
        for (int i = 1; i < playerNames.Count; ++i)
        {
            if (playerNames[i] != null)
            {
                playerNames[i].Show();
                if (GamePlay.instance.IsSurvivorMode() || GamePlay.instance.IsHuntingMode())
                {
                    playerNames[i].SetLabelAlphaColor(0.2f);
                }
            }
        }
    }

    /// <summary>
    /// The timer stops on every call; the finish banner and hiding the info widget happen only when
    /// showFinish_p is true.
    /// </summary>
    public void ShowGameEnd(bool showFinish_p)
    {
        if (uiGameBattleInfo != null)
        {
            uiGameBattleInfo.StopTimer();
        }

        if (showFinish_p)
        {
            uiGameFinish.ShowFinish();
            if (uiGameBattleInfo != null)
            {
                uiGameBattleInfo.Hide();
            }
        }
    }

    /// <summary>
    /// Both widgets are created only by a non-test Init, so this relies on that Init having run.
    /// </summary>
    public void ShowGameResult()
    {
        uiGameFinish.Hide();

        uiResultBattle.Open();
    }

    //--------------------------------------------------------------------
    // 현재 플레이 시간(스피드런 모드일때 기록)-------------------------------------
    public float GetPlayTime()
    {
        // Returns whatever the info widget's GetLeftSec gives, or 0 when there is no info widget.
        if (uiGameBattleInfo != null)
            return uiGameBattleInfo.GetLeftSec();

        return 0f;
    }
    //--------------------------------------------------------------------
    // 모험소 모드 포인트만 계산--------------------------------------------------
    public void AddHuntingPoint(string code_p, bool bigSize_p, bool isGoldMonster_p, bool isRideKill_p, Vector3 worldPos_p)
    {
        //등록된 몬스터 코드가 아니라면 추가포인트 설정 될 없음
        addHuntingPoint = GetHuntingPoint(code_p, bigSize_p, isRideKill_p);

        // 테스트 플레이가 아니라면
        if (!GameData.instance.IsTestPlay())
        {
            //포인트 추가
            if (GameData.championshipPartyPlayerDatas.ContainsKey(WebServer.instance.userID))
            {
                // Only the entry keyed by the local user ID receives the points; other entries are
                // untouched.
                GameData.championshipPartyPlayerDatas[WebServer.instance.userID].AddPoint(addHuntingPoint);
            }

            if (uiGameBattleHunting != null)
            {

                // The second argument is true only for a positive gain, so zero and negative
                // changes both pass false.
                uiGameBattleHunting.RefreshHuntingPoint(GameData.championshipPartyPlayerDatas[WebServer.instance.userID].point, (addHuntingPoint > 0 ? true : false ));
                uiGameBattleHunting.StartDisplayHuntingPoint(addHuntingPoint, isGoldMonster_p, bigSize_p, worldPos_p);
            }
        }
        // 테스트플레이일경우
        else
        {
            // Example: a total of 2 followed by a PCO_2 kill worth -3 gives -1, which the next
            // check raises to 0.
            testTotalHuntingCount += addHuntingPoint;

            if (testTotalHuntingCount < 0)
            {
                testTotalHuntingCount = 0;
            }

            if (uiGameBattleHunting != null)
            {
                uiGameBattleHunting.RefreshHuntingPoint(testTotalHuntingCount, (addHuntingPoint > 0 ? true : false));
                uiGameBattleHunting.StartDisplayHuntingPoint(addHuntingPoint, isGoldMonster_p, bigSize_p, worldPos_p);
            }
        }
    }
    //---------------------------------------------------------------------
    // 퀘스트 모드 포인트 계산
    public void AddHeartPoint()
    {
        //포인트 추가
        if (GameData.championshipPartyPlayerDatas.ContainsKey(WebServer.instance.userID))
        {
            // Each call takes one point from the local user's entry, and the heart display shows
            // the remaining total. A user with no entry is ignored.
            GameData.championshipPartyPlayerDatas[WebServer.instance.userID].AddPoint(-1);

            if (uiGameBattleInfo != null)
            {
                uiGameBattleInfo.RefreshHeart(GameData.championshipPartyPlayerDatas[WebServer.instance.userID].point);
            }
        }
    }
    //---------------------------------------------------------------------
    // 모험소 모드 기록된 포인트 보내주기
    private int GetHuntingPoint(string code_p, bool bigSize_p, bool isRideKill_p)
    {
        //code_p 코드를 이용해 몬스터 타입을 구하고, 몬스터 타입에 따라 포인트 설정해주기.

        int addPoint = 0;

        // Base points by code are 1, 2, 5, or -3 for PCO_2. Unknown codes give 0, which neither
        // doubling changes.
        switch (code_p)
        {
            case ("PCO_1"):
            case ("MONS_1_1"):
            case ("MONS_2_1"):
            case ("MONS_3_1"):
                addPoint = 1;
                break;
            case ("MONS_4_1"):
            case ("MONS_5_1"):
                addPoint = 2;
                break;
            case ("PCO_2"):
                addPoint = -3;
                break;
            case ("PCO_3"):
            case ("GOLD_1_1"):
            case ("GOLD_2_1"):
            case ("GOLD_3_1"):
                addPoint = 5;
                break;
            default:
                addPoint = 0;
                break;
        }

        //몬스터의 사이즈까지 체크, bigSize_p가 true라면 2배로 처리
        if (bigSize_p)
        {
            // The two doublings stack: MONS_4_1 killed big while riding gives 2 × 2 × 2 = 8, and a
            // big PCO_2 gives -6.
            addPoint *= 2;
        }

        //몬스터의 타입을 구하고 타는 동물에 의해 타입이 달라졌다면 2배로 처리
        if (isRideKill_p)
        {
            addPoint *= 2;
        }

        return addPoint;
    }
    //---------------------------------------------------------------------
    // 스피드런 모드의
    public void StartTimer()
    {
        // 스피드런 모드 4m남으면 시간 경고 UI & 인트로 결과창이 뜰 때는 발동하지 않음
        if (GamePlay.instance.IsSpeedRunMode() && uiGameFinish != null && uiResultBattle != null && !uiResultBattle.gameObject.activeSelf)
        {
            uiGameFinish.StartApproachedWallHurdle();
        }
    }
}
