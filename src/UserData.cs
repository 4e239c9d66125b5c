using System;
using Facebook.Unity;
using KakaoGame.SDK.Kakao;
using KakaoGame.SDK.Protocol;
using WR3.Protocol;

using System.Collections.Generic;

/// <summary>
/// 게임이 사용하는 유저 데이터
/// </summary>
public class GameUserData
{
    public const string INACTIVATED_PHOTOURL = "N";

    private string _userID;
    private string _nickName;
    private string _photoUrl;
    private int _userLevel;
    private float _score;
    private int _league;
    private List<float> _seasonScores;
    private List<int> _seasonLeagues;  // 특정 시즌별 실제 리그. 현재는 2시즌.
    private string _option;
    private UserStatus _status;
    private Dictionary<string, string> _extension;
    
    public GameUserData() {}
    
    public GameUserData(KakaoUser kakaoUser_p)
    {
        _userID = kakaoUser_p.PlayerId;
        _photoUrl = kakaoUser_p.PhotoURL;
    }

    public GameUserData(string userId_p, string nickName_p, string photoUrl_p)
    {
        _userID = userId_p;
        _nickName = nickName_p;
        _photoUrl = photoUrl_p;
    }

    public GameUserData(string userID_p, P_LeagueData data_p)
    {
        _userID = userID_p;
        RefreshData(data_p);
    }

    public string userID {
        get	{ return _userID; }
    }

    public string nickName {
        get	{ return _nickName; }
    }

    public string photoUrl {
        get	{ return _photoUrl; }
    }

    public int userLevel {
        get	{ return _userLevel; }
    }

    public float score {
        get { return _score; }
    }

    public int league {
        get { return _league; }
    }

    public string option {
        get { return _option; }
    }

    public UserStatus status {
        get { return _status; }
    }
    
    public Dictionary<string, string> extension {
        get { return _extension; }
    }

    public string GetGuildName()
    {
        if (_extension != null && _extension.ContainsKey("GDNAME")) {
            return _extension["GDNAME"];
        }
        return string.Empty;
    }
    
    // index_p = 0 : 지난시즌
    // index_p = 1 : 현재시즌
    public float GetSeasonScore(int index_p)
    {
        // An index past the list, including when the season keys were missing, returns 0 instead
        // of throwing.
        if (_seasonScores != null && _seasonScores.Count > index_p) {
            return _seasonScores[index_p];
        }
        return 0;
    }

    // index_p = 0 : 지난시즌
    // index_p = 1 : 현재시즌
    public int GetSeasonLeague(int index_p)
    {
        // Returns 0 both for an out-of-range index and when the score was below every cut line.
        // Callers cannot tell these two cases apart from a real league value.
        if (_seasonLeagues != null && _seasonLeagues.Count > index_p) {
            return _seasonLeagues[index_p];
        }
        return 0;
    }
    
    public void RefreshData(P_LeagueData data_p)
    {
        _nickName = data_p.nickname;
        _photoUrl = data_p.picture;
        _userLevel = (int)data_p.rank;
        _score = data_p.termScore;
        _league = (int)data_p.termClass;
        _option = data_p.termOptions;
        _extension = data_p.ext;
        // Every refresh resets the status to OFF, so RefreshStatus has to be called after
        // RefreshData, never before it.
        _status = UserStatus.OFF;

        // The list is rebuilt on every refresh. BSTSCR_S1 is added before BSTSCR_S2, and
        // GetSeasonScore relies on that order: index 0 is the last season and index 1 is the
        // current one. If S1 is missing, the S2 score moves to index 0.
        _seasonScores = new List<float>();
        if (_extension != null) {
            if (_extension.ContainsKey("BSTSCR_S1")) {
                _seasonScores.Add(Util.ParseFloat(_extension["BSTSCR_S1"]));
            }
            if (_extension.ContainsKey("BSTSCR_S2")) {
                _seasonScores.Add(Util.ParseFloat(_extension["BSTSCR_S2"]));
            }
        }

        _seasonLeagues = new List<int>();
        // Derives each past season's league from the championship cut-line scores, which are read
        // in ascending order. For each season score the loop walks the cut lines from the highest
        // down, and the first line the score reaches gives league j + 1. Example: with cut lines
        // {0, 1000, 5000}, a score of 3000 passes 1000 at j = 1 and gets league 2. A score below
        // every cut line adds nothing, so _seasonLeagues can end up shorter than _seasonScores and
        // its indexes can drift apart from the season indexes.
        List<float> cutLineScores = ResourceManager.instance.GetChampionshipCutLineScores();
        if (cutLineScores != null && cutLineScores.Count > 0) {
            for (int i = 0; i < _seasonScores.Count; ++i) {
                for (int j = cutLineScores.Count - 1; j >= 0; --j) {
                    if (_seasonScores[i] >= cutLineScores[j]) {
                        _seasonLeagues.Add(j + 1);
                        break;
                    }
                }
            }
        }
    }

    public void RefreshProfileData(string nickname_p, string photoURL_p)
    {
        _nickName = nickname_p;
        _photoUrl = photoURL_p;
    }

    public void RefreshStatus(UserStatus status_p)
    {
        _status = status_p;
    }

    public string GetExtensionValue(string key_p)
    {
        if (_extension != null && _extension.ContainsKey(key_p)) {
            return _extension[key_p];
        }
        // When the key or the whole extension map is missing, the result is the string "0" rather
        // than null or empty, so callers can parse it as a number straight away.
        return "0";
    }
}

/// <summary>
/// 유저가 설정한 게임 데이터
/// </summary>
public class PlaySetting
{
    public string character;
    public string ride;
    public string pet;
    public string capsule;

    public PlaySetting() {
        InitDatas();
    }

    public PlaySetting(PlaySetting playSetting_p)
    {
        InitDatas();
        if (playSetting_p != null) {
            character = playSetting_p.character;
            ride = playSetting_p.ride;
            pet = playSetting_p.pet;
            capsule = playSetting_p.capsule;
        }
    }

    public PlaySetting(P_PlaySetting playSetting_p)
    {
        InitDatas();
        character = playSetting_p.character;
        ride = playSetting_p.ride;
        pet = playSetting_p.pet;
        capsule = playSetting_p.capsule;
    }

    private void InitDatas()
    {
        character = string.Empty;
        ride = string.Empty;
        pet = string.Empty;
        capsule = string.Empty;
    }

    public P_PlaySetting GetPlaySetting()
    {
        P_PlaySetting playSetting = new P_PlaySetting();

        playSetting.character = character;
        playSetting.ride = ride;
        playSetting.pet = pet;
        playSetting.capsule = capsule;

        return playSetting;
    }

    public List<string> GetPlaySettingCodes()
    {
        List<string> codes = new List<string>();

        if (string.IsNullOrEmpty(character) == false) {
            codes.Add(character);
        }

        if (string.IsNullOrEmpty(ride) == false) {
            codes.Add(ride);
        }
        
        if (string.IsNullOrEmpty(pet) == false) {
            codes.Add(pet);
        }
        
        if (string.IsNullOrEmpty(capsule) == false) {
            codes.Add(capsule);
        }

        return codes;
    }
}

public class PriceData
{
    string _id;
    string _priceData;
    string _priceType;
    int _priceValue;
    bool _isFree;
    bool _isSoldOut;
    string _product;
    string _text;
    string _cash;
    string _cashType;
    
    public PriceData(string id_p, P_Price data_p)
    {
        InitDatas();
        _id = id_p;
        if (data_p != null) {
            // The raw string is kept even when it can't be parsed. FREE and SOLD_OUT only set
            // their flag and leave the type and value empty. "CASH:x#y" fills the cash fields and
            // leaves priceValue at 0. Any other "TYPE:n" fills the type and priceValue. A string
            // with no ':' leaves every parsed field empty.
            _priceData = data_p.price;
            if (string.IsNullOrEmpty(data_p.price) == false) {
                switch (data_p.price) {
                    case    "FREE" :
                        _isFree = true;
                        break;
                    case    "SOLD_OUT" :
                        _isSoldOut = true;
                        break;
                    default:
                        string[] price_split = data_p.price.Split(':');
                        if (price_split.Length > 1) {
                            _priceType = price_split[0];
                            if (_priceType == "CASH") {
                                string[] cash_split = price_split[1].Split('#');
                                if (cash_split.Length > 1) {
                                    _cashType = cash_split[0];
                                    _cash = cash_split[1];
                                }
                            } else {
                                _priceValue = Util.ParseInt(price_split[1]);
                            }
                        }
                        break;
                }
            }
            _product = data_p.product;
            _text = data_p.text;
        }
    }

    public PriceData(string priceType_p, int priceValue_p)
    {
        InitDatas();
        _priceType = priceType_p;
        _priceValue = priceValue_p;
        // Rebuilds the same "TYPE:value" form that the parsing constructor reads, so the result
        // can round-trip through it.
        _priceData = string.Format ("{0}:{1}", priceType_p, priceValue_p);
    }

    public PriceData(string priceData_p)
    {
        InitDatas();
        _priceData = priceData_p;
        if (string.IsNullOrEmpty(priceData_p) == false)
        {
            // Unlike the P_Price constructor, this one does no FREE, SOLD_OUT or CASH handling.
            // "CASH:x#y" would be read as type CASH with the value ParseInt("x#y").
            string[] price_split = priceData_p.Split(':');
            if (price_split.Length > 1)
            {
                _priceType = price_split[0];
                _priceValue = Util.ParseInt(price_split[1]);
            }
        }
    }

    public string id {
        get { return _id; }
    }
    public string priceData {
        get { return _priceData; }
    }
    public string priceType {
        get { return _priceType; }
    }
    public int priceValue {
        get { return _priceValue; }
    }
    public bool isFree {
        get { return _isFree; }
    }
    public bool isSoldOut {
        get { return _isSoldOut; }
    }
    public string product {
        get { return _product; }
    }
    public string text {
        get { return _text; }
    }
    public string cash {
        get { return _cash; }
    }
    public string cashType {
        get { return _cashType; }
    }
    
    private void InitDatas()
    {
        _id = string.Empty;
        _priceData = string.Empty;
        _priceType = string.Empty;
        _priceValue = 0;
        _isFree = false;
        _isSoldOut = false;
        _product = string.Empty;
        _text = string.Empty;
        _cash = string.Empty;
        _cashType = string.Empty;
    }
}


#region Data Structures

public class SkuData {
    public SkuData() {
    }

    public string productId { get; set; }
    public string type { get; set; }
    public string price { get; set; }
    public long price_amount_micros { get; set; }
    public string price_currency_code { get; set; }
    public string title { get; set; }
    public string description { get; set; }
}
#endregion

public class UnlockMissionData
{
    string _id;
    string _missionType;
    string _missionValue;
    int _progress;
    int _goal;
    float _progressValue;

    public UnlockMissionData(string id_p, string data_p)
    {
        _id = id_p;
        _missionType = string.Empty;
        _missionValue = string.Empty;
        _progress = 0;
        _goal = 0;
        _progressValue = 0.0f;

        if (string.IsNullOrEmpty(data_p) == false) {
            // Expected format is "type@value:progress/goal". Example: "...:3/5" gives progress 3,
            // goal 5 and progressValue 0.6.
            string[] data_split = data_p.Split(':');
            if (data_split.Length > 1) {
                string[] mission_split = data_split[0].Split('@');
                if (mission_split.Length > 1) {
                    _missionType = mission_split[0];
                    _missionValue = mission_split[1];
                }
                if (string.IsNullOrEmpty(data_split[1]) == false) {
                    string[] progress_split = data_split[1].Split('/');
                    if (progress_split.Length > 1) {
                        _progress = Util.ParseInt(progress_split[0]);
                        _goal = Util.ParseInt(progress_split[1]);

                        // A goal of 0 would divide by zero, so in that case progressValue stays at
                        // 0. Progress past the goal is capped at 1.0.
                        if (_goal > 0) {
                            _progressValue = (float)_progress / (float)_goal;
                            if (_progressValue > 1.0f) {
                                _progressValue = 1.0f;
                            }
                        }
                    }
                }
            }
        }
    }

    public string id {
        get { return _id; }
    }
    public string missionType {
        get { return _missionType; }
    }
    public string missionValue {
        get { return _missionValue; }
    }
    public int progress {
        get { return _progress; }
    }
    public int goal {
        get { return _goal; }
    }
    public float progressValue {
        get { return _progressValue; }
    }

    public string GetUnlockMissionDesc()
    {
        return TextDataManager.instance.GetText(string.Format("TEXT_UNLOCK_MISSION_{0}", _id));
    }

    public string GetUnlockMissionDesc_NoticeBubble()
    {
        return TextDataManager.instance.GetText(string.Format("TEXT_UNLOCK_MISSION_NOTICE_{0}", _id));
    }
}

public class MessageData
{
    string _id;
    string _sender;
    string _nickName;
    MessageType _messageType;
    string _title;
    string _text;
    int _leftSec;
    long _time;
    List<string> _rewards;
    Dictionary<string, string> _etc;

    public enum MessageType : int
    {
        None = 0,
        Friend,
        Invite,
        System,
        Package,
    }

    public MessageData(string id_p, P_Message data_p)
    {
        _id = id_p;

        // The part of the id before the first '_' is read as a Base62 number and becomes the time.
        // An id without '_' is decoded as a whole.
        string[] strArr = _id.Split('_');
        _time = WR3.CommServer.lib.Base62.FromBase62(strArr[0]);
        _sender = data_p.sender;
        _nickName = data_p.nickname;
        _messageType = ConvertMsgIdToMessageType(data_p.type);
        _title = data_p.title;
        _text = data_p.text;
        // The remaining seconds are turned into an absolute deadline on the realtimeSinceStartup
        // clock. Compare it against that same clock, not against a fresh countdown.
        _leftSec = (int)data_p.leftSec + (int)UnityEngine.Time.realtimeSinceStartup;
        _etc = data_p.etc;
        _rewards = new List<string> ();
        if (string.IsNullOrEmpty (data_p.reward) == false) {
            string[] rewardSplit = data_p.reward.Split(',');
            for (int ii = 0; ii < rewardSplit.Length; ++ii) {
                _rewards.Add (rewardSplit [ii]);
            }
        }
    }

    public string id {
        get { return _id; }
    }
    public string sender {
        get { return _sender; }
    }
    public string nickName {
        get { return _nickName; }
    }
    public MessageType messageType {
        get { return _messageType; }
    }
    public string title {
        get { return _title; }
    }
    public string text {
        get {
            // Text that starts with "TEXT_" is a localization key and is resolved at every read.
            // Any other text is shown as it stands. A null _text would throw here.
            if (_text.StartsWith("TEXT_")) {
                return TextDataManager.instance.GetText(_text);
            } else {
                return _text;
            }
        }
    }
    public int leftSec {
        get { return _leftSec; }
    }
    public long time {
        get { return _time; }
    }
    public List<string> rewards {
        get { return _rewards; }
    }
    public Dictionary<string, string> etc {
        get { return _etc; }
    }

    public string GetEtcValue(string key_p)
    {
        if (_etc != null && _etc.ContainsKey(key_p)) {
            return _etc[key_p];
        }
        return "0";
    }

    public MessageType ConvertMsgIdToMessageType(string msgId_p)
    {
        switch(msgId_p) {
            case    "FRIEND" :  return MessageType.Friend;
            case    "INVITE" :  return MessageType.Invite;
            case    "SYSTEM" :  return MessageType.System;
            case    "PACKAGE" :  return MessageType.Package;
        }
        return MessageType.None;
    }

    public bool IsSystemMessage()
    {
        // Any type other than Friend or Invite counts as system, and that includes None, which
        // unknown server types map to.
        if (_messageType != MessageType.Friend && _messageType != MessageType.Invite) {
            return true;
        }
        return false;
    }
}

public class MissionData
{
    string _id;
    string _uniqueId;
    
    // reward
    string _missionIcon;
    string _rewardType;
    int _rewardValue;
    int _rewardExp;
    int _rewardGXP;

    // prog
    bool _isGolden;
    int _goal;
    int _progress;
    bool _isCompleted;
    int _leftSec;
    
    string _action; // done or cash
    string _contents;
    string _faceIcon;

    public MissionData(string key_p, P_Mission data_p)
    {
        _uniqueId = key_p;
        if (string.IsNullOrEmpty(key_p) == false) {
            // The id is the key up to the first ':', and uniqueId keeps the full key.
            _id = key_p.Split(':')[0];
        }

        if (string.IsNullOrEmpty(data_p.reward) == false) {
            // Only the part before the first ';' holds the rewards. The part after it marks
            // completion when it equals "COMPLETE". If the reward list names more than one non-EXP
            // and non-GXP entry, only the last one is kept in rewardType and rewardValue.
            string[] rewardSplit = data_p.reward.Split(';');
            if (rewardSplit.Length > 0) {
                string[] rewards = rewardSplit[0].Split(',');
                foreach (string reward in rewards) {
                    string[] unitReward = reward.Split(':');
                    if (unitReward.Length > 1) {
                        switch(unitReward[0]) {
                            case    "EXP" :
                                _rewardExp = Util.ParseInt(unitReward[1]);
                                break;
                            case    "GXP" :
                                _rewardGXP = Util.ParseInt(unitReward[1]);
                                break;
                            default:
                                _rewardType = unitReward[0];
                                _rewardValue = Util.ParseInt(unitReward[1]);
                                break;
                        }
                    }
                }
            }
            _isCompleted = false;
            if (rewardSplit.Length > 1) {
                _isCompleted = rewardSplit[1].Equals("COMPLETE");
            }
        }
        _isGolden = data_p.IsGolden;
        _goal = (int)data_p.goal;
        _missionIcon = data_p.icon;
        _progress = (int)data_p.prog;
        // The remaining seconds become a deadline on realtimeSinceStartup, and isTimeOut checks
        // against that deadline.
        _leftSec = (int)data_p.leftSec + (int)UnityEngine.Time.realtimeSinceStartup;
        _contents = data_p.contents;
        if (string.IsNullOrEmpty(_contents) == false) {
            string[] contentSplit = _contents.Split('_');
            if (contentSplit.Length > 1) {
                // The face icon is built from the second '_' segment of contents. Example:
                // "X_ABC_1" gives "ABC_C1". When contents is empty, _faceIcon stays null.
                _faceIcon = string.Format("{0}_C1", contentSplit[1]);
            } else {
                _faceIcon = string.Empty;
            }
        }
        _action = string.Empty;
    }

    public MissionData(string key_p, P_Achievement data_p)
    {
        _uniqueId = key_p;
        _id = key_p;

        if (string.IsNullOrEmpty(data_p.reward) == false) {
            string[] rewardSplit = data_p.reward.Split(';');
            if (rewardSplit.Length > 0) {
                string[] rewards = rewardSplit[0].Split(',');
                foreach (string reward in rewards) {
                    string[] unitReward = reward.Split(':');
                    if (unitReward.Length > 1) {
                        // Achievements treat only EXP specially. A GXP entry here lands in
                        // rewardType and rewardValue, unlike in the mission constructor.
                        if (string.Equals(unitReward[0], "EXP")) {
                            _rewardExp = Util.ParseInt (unitReward[1]);
                        } else {
                            _rewardType = unitReward[0];
                            _rewardValue = Util.ParseInt(unitReward[1]);
                        }
                    }
                }
            }
            _isCompleted = false;
            if (rewardSplit.Length > 1) {
                _isCompleted = rewardSplit[1].Equals("COMPLETE");
            }
        }

        _goal = (int)data_p.goal;
        _missionIcon = data_p.icon;
        _progress = (int)data_p.prog;
        _leftSec = (int)data_p.leftSec + (int)UnityEngine.Time.realtimeSinceStartup;
        _action = string.Empty;
    }

    public string id {
        get { return _id; }
    }
    public string uniqueId {
        get { return _uniqueId; }
    }
    public string missionIcon {
        get { return _missionIcon; }
    }
    public string faceIcon {
        get { return _faceIcon; }
    }
    public string rewardType {
        get { return _rewardType; }
    }
    public int rewardValue {
        get { return _rewardValue; }
    }
    public int rewardExp {
        get { return _rewardExp; }
    }
    public int rewardGXP {
        get { return _rewardGXP; }
    }
    public bool isGolden {
        get { return _isGolden; }
    }
    public int goal {
        get { return _goal; }
    }
    public int progress {
        get { return _progress; }
    }
    public int leftSec {
        get { return _leftSec; }
    }
    public bool isCompleted {
        get { return _isCompleted; }
    }
    public bool isReceptible {
        get {
            // A reward can be claimed only when the mission isn't marked complete and progress has
            // reached the goal.
            if (_isCompleted == true || _progress < _goal) {
                return false;
            }
            return true;
        }
    }
    public bool isTimeOut {
        get {
            if ((_leftSec - UnityEngine.Time.realtimeSinceStartup) < 0) {
                return true;
            }
            return false;
        }
    }
    public string action {
        get { return _action; }
    }
    public bool IsSpecialMission()
    {
        if (string.IsNullOrEmpty(_id) == false && _id.StartsWith("SM") == true) {
            return true;
        }
        return false;
    }
    public bool IsGuildMission()
    {
        if (string.IsNullOrEmpty(_id) == false && _id.StartsWith("GM") == true) {
            return true;
        }
        return false;
    }

    public string GetMissionTitle()
    {
        // 길드미션의 타이틀은 마스터 로우에서 가져온다.
        if (_id.Contains("GM_") == true) {
            return TextDataManager.instance.GetText(string.Format("TEXT_MISSION_TITLE_{0}", _id.Replace("GM_", "M_")));
        }
        return TextDataManager.instance.GetText(string.Format("TEXT_MISSION_TITLE_{0}", _id));
    }

    public string GetMissionDesc()
    {
        string text = string.Empty;

        // 길드미션은 마스터 로우에서 Desc를 가져온다.
        if (_id.Contains("GM_") == true) {
            text = TextDataManager.instance.GetText(string.Format("TEXT_MISSION_DESC_{0}", _id.Replace("GM_", "M_")));
        } else {
            text = TextDataManager.instance.GetText(string.Format("TEXT_MISSION_DESC_{0}", _id));
        }

        // 0 -> Goal
        if (text.Contains("{0}") == true) {
            // For AM_5 the goal is a league number, so it is shown as league text instead of a
            // plain number.
            if (_id == "AM_5") {    // 챔피언쉽 승급 미션인 경우, 숫자를 리그 정보로 변환한다.
                text = text.Replace("{0}", UIUtil.GetChampionshipLeagueText(_goal));
            } else {
                text = text.Replace("{0}", _goal.ToString());
            }
        }

        // {1} is filled with the name of the object given by the second '_' segment of contents.
        // An empty name is passed when that segment is missing.
        if (text.Contains("{1}") == true) {
            string value = string.Empty;
            if (string.IsNullOrEmpty(_contents) == false) {
                string[] contentSplit = _contents.Split('_');
                if (contentSplit.Length > 1) {
                    value = contentSplit[1];
                }
            }
            text = text.Replace("{1}", UIUtil.GetObjectNameText(value));
        }
        
        return text;
    }
}

public class OpenBoxResultData
{
    string _id;
    int _acquireCount;
    int _totalCount;
    bool _isCostume;
    bool _isNew;
    bool _isLevelUp;
    bool _isCrystal;
    int _crystalCount;

    public OpenBoxResultData(string data_p)
    {
        UnityEngine.Debug.Log (data_p);
        InitDatas();
        if (string.IsNullOrEmpty(data_p) == false) {
            // Expected format is "...@id*acquired=total#NEW" or
            // "...@id*acquired=total#CRYSTAL*count=...". An id containing '_' counts as a costume.
            // isLevelUp is never set in this class.
            string[] data_split = data_p.Split('@');
            if (data_split.Length > 1) {
                string[] resut_split = data_split[1].Split('#');
                string[] type_split = resut_split[0].Split('*');
                _id = type_split[0];
                _isCostume = _id.Contains("_");
                if (type_split.Length > 1) {
                    string[] count_split = type_split[1].Split('=');
                    if (count_split.Length > 1) {
                        _acquireCount = Util.ParseInt(count_split[0]);
                        _totalCount = Util.ParseInt(count_split[1]);
                    }
                }

                if (resut_split.Length > 1) {
                    string[] newOrCrystal_split = resut_split[1].Split('*');
                    switch (newOrCrystal_split[0]) {
                        case "NEW":
                            _isNew = true;
                            break;
                        case "CRYSTAL":
                            if (newOrCrystal_split.Length > 1) {
                                _isCrystal = true;
                                // Only the number before '=' is used as the crystal count.
                                _crystalCount = Util.ParseInt(newOrCrystal_split[1].Split('=')[0]);
                            }
                            break;
                    }
                }
            }
        }
    }

    public string id {
        get { return _id; }
    }
    public int acquireCount {
        get { return _acquireCount; }
    }
    public int totalCount {
        get { return _totalCount; }
    }
    public bool isCostume {
        get { return _isCostume; }
    }
    public bool isNew {
        get { return _isNew; }
    }
    public bool isLevelUp {
        get { return _isLevelUp; }
    }
    public bool isCrystal {
        get { return _isCrystal; }
    }
    public int crystalCount {
        get { return _crystalCount; }
    }

    private void InitDatas()
    {
        _id = string.Empty;
        _acquireCount = 0;
        _totalCount = 0;
        _isCostume = false;
        _isNew = false;
        _isLevelUp = false;
        _isCrystal = false;
        _crystalCount = 0;
    }
}

public class ChampionshipPartyRoomData
{
    string _roomNumber;
    bool _roomLock;
    RoomState _roomState;
    RoomType _roomType;
    Dictionary<string, ChampionshipPartyReadyPlayerData> _playerList;
    List<string> _mapList;
    List<string> _playerOrderList;
    string _gameType;

    public ChampionshipPartyRoomData(GameRoom data_p)
    {
        _roomNumber = data_p.RoomNumber;
        _roomLock = data_p.RoomLock;
        _roomState = data_p.RoomState;
        _roomType = data_p.RoomType;
        _gameType = data_p.GameType;
        _mapList = new List<string>();

        // 맵 리스트
        for (int ii = 0; ii < data_p.MapListLength; ii++) {
            mapList.Add(data_p.MapList(ii));
        }

        // 유저 정보 리스트
        _playerList = new Dictionary<string, ChampionshipPartyReadyPlayerData>();
        for (int ii = 0; ii < data_p.PlayerListLength; ++ii) {
            // Duplicate player ids from the server are dropped, and the first entry wins.
            if (_playerList.ContainsKey(data_p.PlayerList(ii).Value.PlayerId) == false) {
                _playerList.Add(data_p.PlayerList(ii).Value.PlayerId, new ChampionshipPartyReadyPlayerData(data_p.PlayerList(ii).Value));
            }
        }

        _playerOrderList = new List<string>();
        for (int ii = 0; ii < data_p.PlayerOrderListLength; ++ii) {
            _playerOrderList.Add(data_p.PlayerOrderList(ii));
        }
    }

    public string roomNumber {
        get { return _roomNumber; }
    }

    public bool roomLock {
        get { return _roomLock; }
        set { _roomLock = value; }
    }

    public RoomState roomState {
        get { return _roomState; }
    }

    public RoomType roomType {
        get { return _roomType; }
    }

    public Dictionary<string, ChampionshipPartyReadyPlayerData> playerList {
        get { return _playerList; }
    }

    public int playerCount {
        get {
            if (playerList == null)
                return 0;

            return _playerList.Count;
        }
    }
    public List<string> mapList {
        get { return _mapList; }
    }

    public List<string> playerOrderList {
        get { return _playerOrderList; }
    }


    public string gameType {
        get { return _gameType; }
    }


    public void AddChampionshipPartyReadyPlayer (ChampionshipPartyReadyPlayerData playerData_p)
    {
        if (_playerList.ContainsKey(playerData_p.playerId) == false) {
            _playerList.Add(playerData_p.playerId, playerData_p);
        }
    }

    public void PlayerOrderListSort()
    {
        // Rebuilds the player map in the order of playerOrderList, relying on Dictionary
        // enumerating in insertion order. Players who are not in the order list are removed from
        // the map, and ids in the order list with no matching player are skipped.
        Dictionary <string, ChampionshipPartyReadyPlayerData> playerList = new Dictionary<string, ChampionshipPartyReadyPlayerData>();
        for (int i = 0; i < _playerOrderList.Count; ++i)
        {
            if (_playerList.ContainsKey(_playerOrderList[i]) == true)
            {
                if (playerList.ContainsKey(_playerOrderList[i]) == false) {
                    playerList.Add(_playerOrderList[i], _playerList[_playerOrderList[i]]);
                }
            }
        }
        _playerList = playerList;
    }

    public void RemoveChampionshipPartyReadyPlayer(string playerId_p)
    {
        if (_playerList.ContainsKey(playerId_p) == true) {
            _playerList.Remove(playerId_p);
        }
    }

}

public class ChampionshipPartyReadyPlayerData
{
    bool _isLeader;
    string _playerId;
    string _nickName;
    string _guildName;
    string _photoUrl;
    long _level;
    PlayerState _playerState;
    PlaySetting _playSetting;
    int _startStage;

    public ChampionshipPartyReadyPlayerData(GamePlayer data_p)
    {
        _isLeader = data_p.IsLeader;
        _playerId = data_p.PlayerId;
        _nickName = data_p.NickName;
        _guildName = data_p.GuildName;
        _level = data_p.Level;
        _playerState = data_p.PlayerState;
        _playSetting = new PlaySetting();
        // PlayerSetting must be present, otherwise Value throws.
        _playSetting.character = data_p.PlayerSetting.Value.Character;
        _playSetting.ride = data_p.PlayerSetting.Value.Ride;
        _playSetting.pet = data_p.PlayerSetting.Value.Pet;
        _playSetting.capsule = data_p.PlayerSetting.Value.Capsule;
        _startStage = data_p.StartStage;
        // The first option entry is taken as the photo URL. When there are no options, _photoUrl
        // stays null.
        if (data_p.OptionsLength > 0) {
            _photoUrl = data_p.Options(0).Value.Value;
        }
    }

    public bool isLeader {
        get { return _isLeader; }
    }

    public string playerId {
        get { return _playerId; }
    }

    public string nickName {
        get { return _nickName; }
    }
    public string guildName {
        get { return _guildName; }
    }
    public string photoUrl {
        get { return _photoUrl; }
    }

    public PlayerState playerState {
        get { return _playerState; }
    }

    public long level {
        get { return _level; }
    }

    public PlaySetting playSetting {
        get { return _playSetting; }
    }

    public int startStage {
        get { return _startStage; }
    }

    public void SetPlayerSetting(PlaySetting data_p)
    {
        _playSetting = data_p;
    }

    public void SetPlayerState(PlayerState playerState_p)
    {
        _playerState = playerState_p;
    }
}

public class GameLog {
    public const string STAR = "STAR";
    public const string CSTAR = "CSTAR";
    public const string COIN = "COIN";
    public const string CCOIN  = "CCOIN";
    public const string COINBOX = "COINBOX";
    public const string WSTAR = "WSTAR";
    public const string CWSTAR = "CWSTAR";
    public const string WBALLOON = "WBALLOON";
    public const string MON = "MON";
    public const string GMON = "GMON";
    public const string RING = "RING";
    public const string CRING = "CRING";
    public const string SAVEPET = "SAVEPET";
    public const string RIDECNT = "RIDECNT";
    public const string RIDETIME = "RIDETIME";
    public const string RIDESKILLCNT = "RIDESKILLCNT";
    public const string RIDEGETOBJ = "RIDEGETOBJ";
    public const string RIDEKILLMON = "RIDEKILLMON";
    public const string RBSTARTIME  = "RBSTARTIME";
    public const string RBSTARCNT   = "RBSTARCNT";
    public const string RBCOINTIME  = "RBCOINTIME";
    public const string RBCOINCNT   = "RBCOINCNT";
    public const string MAGNETTIME  = "MAGNETTIME";
    public const string MAGNETCNT   = "MAGNETCNT";
    public const string DBLSCRTIME  = "DBLSCRTIME";
    public const string DBLSCRCNT   = "DBLSCRCNT";
    public const string DBLCOINTIME = "DBLCOINTIME";
    public const string DBLCOINCNT  = "DBLCOINCNT";
    public const string TRPCOINTIME = "TRPCOINTIME";
    public const string TRPCOINCNT  = "TRPCOINCNT";
    public const string SKILLCNT    = "SKILLCNT";
    public const string COMBOBST    = "COMBOBST";
    public const string COMBOCNT    = "COMBOCNT";
    public const string STARBNSBST  = "STARBNSBST";
    public const string STARBNSCNT  = "STARBNSCNT";
    public const string JUMP        = "JUMP";
    public const string DBLJUMP     = "DBLJUMP";
}

public class EventData {
    public const string EVT_ATTENDANCE = "EVT_ATTENDANCE";
    public const string EVT_SEASONATTENDANCE = "EVT_SEASONATTENDANCE";
    public const string EVT_CHAMPIONPACKAGE = "EVT_CHAMPIONPACKAGE";
    public const string EVT_COSTUMEBOX = "EVT_COSTUMEBOX";
    public const string EVT_SPECIALBOX = "EVT_SPECIALBOX";

    /// <summary>
    /// This constant's name doesn't match its value, and the server sees only the value.
    /// </summary>
    public const string EVT_COSTUMEPACKAGE = "EVT_SEASON2PACKAGE";
    public const string EVT_RANKUPBONUS = "EVT_RANKUPBONUS";
    public const string EVT_INVITEFRIEND = "EVT_INVITEFRIEND";
    public const string EVT_FREESHOES = "EVT_FREESHOES";

	public const string EVT_WEEKLYREWARD = "EVT_WEEKLYREWARD";
	public const string EVT_IMAGEPACKAGE = "EVT_IMAGEPACKAGE";
	public const string EVT_IMAGEPACKAGE1 = "EVT_IMAGEPACKAGE1";
	public const string EVT_IMAGEPACKAGE2 = "EVT_IMAGEPACKAGE2";
	public const string EVT_IMAGEPACKAGE3 = "EVT_IMAGEPACKAGE3";
	public const string EVT_SELECTBOX = "EVT_SELECTBOX";

    protected string _eventId;
    protected string _tag;
    protected bool _isShopEvent;    // 키 값(_tag)에 상점에서 바뀌는 데이터가 포함되었는지여부

    /// <summary>
    /// event_p is not read here. _tag stays null until MakeTag is called.
    /// </summary>
    public EventData(string eventId_p, P_Event event_p) {
        _eventId = eventId_p;
    }

    public string eventId {
        get { return _eventId; }
    }

    public string tag {
        get { return _tag; }
    }

    public bool isShopEvent {
        get { return _isShopEvent; }
    }

    public virtual ToS_EVENT CreateSendEventPacket() 
    {
        return new ToS_EVENT {
            eventId = _eventId,
        };
    }

    public virtual void MakeTag() {
        _tag = string.Empty;
    }
}

public class AttendanceReward
{
    List<string> _rewardTypes;
    List<int> _rewardCounts;
    List<string> _rewards;

    public AttendanceReward(string rewards_p)
    {
        _rewardTypes = new List<string>();
        _rewardCounts = new List<int>();
        _rewards = new List<string>();
        // Every entry must be in "type:count" form. An entry without ':' throws when index 1 is
        // read. An empty string gives one entry, which throws the same way.
        string[] rewardSplits = rewards_p.Split(',');
        for (int ii = 0; ii < rewardSplits.Length; ++ii) {
            string[] unitSplits = rewardSplits[ii].Split(':');
            _rewardTypes.Add(unitSplits[0]);
            _rewardCounts.Add(Util.ParseInt(unitSplits[1]));
            _rewards.Add(rewardSplits[ii]);
        }
    }

    public List<string> rewardTypes {
        get { return _rewardTypes; }
    }
    public List<int> rewardCounts {
        get { return _rewardCounts; }
    }
    public List<string> rewards {
        get { return _rewards; }
    }
}
