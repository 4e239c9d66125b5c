/*
 * Lets the player pick a championship warp stage, capped at the highest stage their best recorded
 * score unlocks. Init must run first: it reads the saved stage, loads the stage list, computes the
 * cap, clamps the saved choice, fills the static labels and starts the effect. The previous and
 * next buttons route through RefreshSelectedStage, which moves the index. RefreshData then saves
 * the choice back to GameOptions and redraws the stage number, buttons and bonus labels. A changed
 * choice is sent over the socket while the lobby is in the championship waiting menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIChampionshipStageWarp : MonoBehaviour {
	// 워프 스테이지 정보
	public UILabel lblTitleText;
	public UILabel lblRequirementText;
	public UILabel lblScoreBonusText;
	public UILabel lblGoldBonusText;
	public UILabel lblRequirement;
	public UILabel lblScoreBonus;
	public UILabel lblGoldBonus;
	// 워프 관련
	public UIPageButton btnPrev;
	public UIPageButton btnNext;
	public UILabel lblStage;
	public UIEffect warpEff;

	/// <summary>
	/// Zero-based index into championshipDatas; shown to the player as index + 1.
	/// </summary>
	private int _selectedStage;
	/// <summary>
	/// Highest index the player's score unlocks, set once in Init.
	/// </summary>
	private int _limitedStage;
	private List<ChampionshipData> championshipDatas;

	public int selectedStage { get { return _selectedStage; } }

	void OnDestroy() {
		lblTitleText = null;
		lblRequirementText = null;
		lblScoreBonusText = null;
		lblGoldBonusText = null;
		lblRequirement = null;
		lblScoreBonus = null;
		lblGoldBonus = null;
		btnPrev = null;
		btnNext = null;
		lblStage = null;
		warpEff = null;
	}

	void Start() {
		btnPrev.SetDelegateOnClick(OnClickPrev);
		btnNext.SetDelegateOnClick(OnClickNext);
	}

	// 정보 탭
	void OnClickInfo(GameObject go) {
	}

	void OnClickPrev(GameObject go) {
		RefreshSelectedStage(false);
	}

	void OnClickNext(GameObject go) {
		RefreshSelectedStage(true);
	}

	public void Init() {
		_selectedStage = GameOptions.GetChampionshipWarpStage();
		championshipDatas = ResourceManager.instance.GetChampionshipDataList();
		// Must follow the championshipDatas assignment, since the scan reads that list.
		_limitedStage = GetMaximumPlayableStage();
		// 만약 이전에 기록했던 선택 스테이지보다 갈 수 있는 실제 스테이지가 가능한게 더 높다면 가능한 최고 스테이지 가로 조정	
		if (_selectedStage > _limitedStage) _selectedStage = _limitedStage;
		// 문구 셋팅
		if(lblTitleText != null)			lblTitleText.text			= TextDataManager.instance.GetText("UI_CHAMPIONSHIP_STAGE_WARP_TITLE");
		if(lblRequirementText != null)		lblRequirementText.text		= TextDataManager.instance.GetText("UI_CHAMPIONSHIP_STAGE_WARP_REQUIREMENT");
		if(lblScoreBonusText != null)		lblScoreBonusText.text		= TextDataManager.instance.GetText("UI_CHAMPIONSHIP_STAGE_WARP_SCORE_BONUS");
		if(lblGoldBonusText != null)		lblGoldBonusText.text		= TextDataManager.instance.GetText("UI_CHAMPIONSHIP_STAGE_WARP_GOLD_BONUS");

		RefreshData();
		warpEff.Init();
		warpEff.StartEffect(true);
	}
	// 현재 플레이할 수 있는 스테이지 리턴
	int GetMaximumPlayableStage() {
		int score = 0;
		// With no user data the score stays 0, so only an entry requiring 0 or less can be
		// unlocked.
		GameUserData gameUserData = GameData.GetChampionshipUserData(WebServer.instance.userID);
		if(gameUserData != null) {
			int oldScore = Util.ParseInt(gameUserData.GetExtensionValue("BSTSCR_S1"));		// 타임어택 점수
			int newScore = Util.ParseInt(gameUserData.GetExtensionValue("BSTSCR_S2"));		// 스태미나 점수
			score = Mathf.Max(oldScore, newScore);
		}
		if(championshipDatas != null) {
			// Scans from the last entry down and returns the first index whose requirement the
			// score meets. For example, with requirements 0, 100 and 300 and a score of 250, index
			// 2 fails and 1 is returned. A null list or no match gives 0.
			for(int i = championshipDatas.Count - 1; i >= 0; --i) {
				if(score >= championshipDatas[i].requireScore)										return i;
			}
		}
		return 0;
	}
	void RefreshSelectedStage(bool isNext_p) {
		// Kept so the socket request below is sent only when the index actually moved.
		int oldSelectedStage = _selectedStage;
		if(isNext_p) {
			// At the cap the index stays put and a notice is shown instead, so no request follows.
			if(_selectedStage < _limitedStage)					_selectedStage++;
			else				UIGlobalNotice.instance.Open(TextDataManager.instance.GetText("SYSTEM_NOTICE_CHAMPIONSHIP_WARP_LIMIT"), null);
		}
		else{
			_selectedStage--;
		}
		RefreshData();
		if(oldSelectedStage != _selectedStage) {
			if(Lobby.instance.GetMenuState() == Lobby.MenuState.ChampWating && SocketManager.instance != null) {
				SocketManager.instance.RequestChangePlayerSetting();
			}
		}
	}
	void RefreshData() {
		// Every redraw also persists the choice, so the next Init starts from it.
		GameOptions.SetChampionshipWarpStage(_selectedStage);
		lblStage.text = (_selectedStage + 1).ToString();
		// Index 0 hides the previous button and index 9 hides the next button. Below the cap, next
		// stays visible, and RefreshEnable below reflects whether it can advance.
		if(_selectedStage == 0)			{ btnPrev.gameObject.SetActive(false);	btnNext.gameObject.SetActive(true); }
		else if(_selectedStage == 9)	{ btnPrev.gameObject.SetActive(true);	btnNext.gameObject.SetActive(false); }
		else							{ btnPrev.gameObject.SetActive(true);	btnNext.gameObject.SetActive(true); }
		
		btnPrev.RefreshEnable(true);
		btnNext.RefreshEnable(_selectedStage < _limitedStage);
		// 텍스트 셋팅
		if(lblRequirement != null) {
			// Read only when lblRequirement is assigned; lblScoreBonus and lblGoldBonus are then
			// set without their own null checks.
			ChampionshipData worldData = championshipDatas[_selectedStage];
			lblRequirement.text			= TextDataManager.instance.GetText(worldData.requireText);
			lblScoreBonus.text			= string.Format("{0}%", worldData.scoreBonus);
			lblGoldBonus.text			= string.Format("{0}%", worldData.goldBonus);
		}
	}
}
