/*
 * Loads localized text tables from JSON resources and looks up strings by id for the current
 * language. The first instance becomes the singleton. ReadSystemText and ReadText parse their
 * resources through LoadData into static per-language dictionaries, and GetSystemText and GetText
 * then read those dictionaries. A Read call must therefore come before any lookup, or the language
 * key is missing. The _language property fixes the current language to Korean, and
 * GetLanguageString turns it into the code used as the dictionary key.
 */
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

//json data load
public class TextDataManager : MonoBehaviour
{
    public const string KOR = "KOR";
    public const string ENG = "ENG";
    public const string FRA = "FRA";
    public const string ITA = "ITA";
    public const string GER = "GER";
    public const string ESP = "ESP";
    public const string JPN = "JPN";
    public const string CHN = "CHN";
    public const string POR = "POR";
    public const string RUS = "RUS";
    public const string TUR = "TUR";
    public const string THA = "THA";
    public const string TWN = "TWN"; //zh-tw
    public const string NDL = "NDL";
    public const string SWE = "SWE";
    public const string VNM = "VNM";
    public const string CZE = "CZE";
    public static TextDataManager instance;

    // 언어별 시스템텍스트
    public static Dictionary<string, Dictionary<string, string>> systemTextDatas_lang = new Dictionary<string, Dictionary<string, string>>();

    // 언어별 텍스트
    public static Dictionary<string, Dictionary<string, string>> textDatas_lang = new Dictionary<string, Dictionary<string, string>>();

    // 파싱된 데이터 모음 (NowLanguage)
    public static Dictionary<string, string> textDatas;

    /// <summary>
    /// The first instance becomes the singleton; any later instance destroys its whole GameObject.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            Init();
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    //================================================================================
    // PROPERTIES METHODS 
    //================================================================================
    public GameLanguage selectedLanguage
	{ 
		get { return this._language;} 
	}

	/// <summary>
	/// Always yields KOR, so every lookup for the current language uses the Korean tables.
	/// </summary>
	private GameLanguage _language
	{
		get
		{

			return GameLanguage.KOR;
		}
	}

	public void Init()
    {

    }

    //================================================================================
    // PUBLIC METHODS 
    //================================================================================
    public string GetLanguageString(GameLanguage lang)
    {
        // Only KOR and JPN map to their own codes; every other language falls back to ENG.
        switch (lang)
        {
            case GameLanguage.KOR: return KOR;
            case GameLanguage.JPN: return JPN;
            default: return ENG;
        }
    }
    
    /// <summary>
    /// [pref 파일] 언어 변경
    /// <br/>CONST (string)LANGUAGE
    /// </summary>
    public static void ChangeLanguage(string language_p)
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("LANGUAGE", language_p);
    }

    /// <summary>
    /// Parses a JSON object of string arrays: the "name" row lists the column headers, and each
    /// other row is an id followed by one text per language. For example, name=["ID","KOR","ENG"]
    /// and greet=["greet","a","b"] give KOR[greet]=a and ENG[greet]=b. The target is cleared first,
    /// so a reload replaces every language.
    /// </summary>
    public static void LoadData(string textData, ref Dictionary<string, Dictionary<string, string>> textDatas)
    {
        textDatas.Clear();
        Dictionary<string, string[]> data = new Dictionary<string, string[]>();
        data.Clear();
        data = JsonReader.Deserialize<Dictionary<string, string[]>>(textData);

        List<string> languageList = new List<string>();
        foreach (string key in data.Keys)
        {
            if (key.Equals("name"))
            {
                for (int lang = 0; lang < data[key].Length; ++lang)
                {
                    languageList.Add(data[key][lang]);

                    // init
                    if (data[key][lang] != "ID")
                    {
                        textDatas.Add(data[key][lang], new Dictionary<string, string>());
                    }
                }
                break;
            }
        }

        foreach (string key in data.Keys)
        {
            if (key.Equals("name"))
                continue;
            // Starts at 1 because entry 0 is the id. Each row must have no more entries than the
            // name row, and a duplicate id keeps its first text and logs an error.
            for (int lang = 1; lang < data[key].Length; ++lang)
            {
                if (!textDatas[languageList[lang]].ContainsKey(data[key][0]))
                {
                    textDatas[languageList[lang]].Add(data[key][0], data[key][lang]);
                }
                else 
                {
                    Debug.LogError("text already exist : " + data[key][0]);
                }
            }
        }
    }

    private Dictionary<string, string> GetSystemTextDatasFromNowLanguage()
    {
        return systemTextDatas_lang[GetLanguageString(_language)];
    }

    private Dictionary<string, string> GetTextDatasFromNowLanguage()
    {
        return textDatas_lang[GetLanguageString(_language)];
    }

    public string GetNowLanguageString()
    {
        return GetLanguageString(_language).ToLower();
    }

	/// <summary>
	/// Json Text Data Load
	/// </summary>
	public void ReadSystemText()
    {
        // For Korean this loads data_system_text_kor, since the language code is lowercased; a
        // missing asset leaves the previous tables untouched.
        TextAsset t_textAsset = ResourceManager.instance.LoadResourceTextAsset("data_system_text_" + GetNowLanguageString());

        if (t_textAsset != null)
        {
            LoadData(t_textAsset.text, ref systemTextDatas_lang);
        }
    }

    public string GetSystemText(string textId)
    {
        // Also overwrites the shared static textDatas with the current language's table.
        textDatas = GetSystemTextDatasFromNowLanguage();

        // Escaped \n sequences in the data become real line breaks; an unknown id returns a
        // visible marker instead of throwing.
        return (textDatas.ContainsKey(textId)) ?
            textDatas[textId].Replace("\\n", "\n") : "SYSTEM ID : " + textId;
    }

    public string GetSystemText(string textId, params object[] args)
    {
        string t_systemText = GetSystemText(textId);
        return string.Format(t_systemText, args);
    }

    /// <summary>
    /// Json Text Data Load
    /// </summary>
    public void ReadText() 
	{
        // Always loads the Korean text asset regardless of language, and uses a different loader
        // than ReadSystemText.
        TextAsset t_textAsset = ResourceManager.instance.LoadAssetText("data_text_kor", false); 

        if (t_textAsset != null)
        {
            LoadData(t_textAsset.text, ref textDatas_lang);
        }
    }

    public string GetText(string textId)
	{
		textDatas = GetTextDatasFromNowLanguage();

        return (textDatas.ContainsKey(textId)) ?
            textDatas[textId].Replace("\\n", "\n") : "TEXT ID : " + textId;
	}

    public string GetText(string textId, params object[] args)
    {
        string t_systemText = GetText(textId);
        return string.Format(t_systemText, args);
    }

    public string GetTextWithLanguage(string textId_p, string nationCode_p)
    {
        // Unlike GetText, this takes an explicit language code and returns the raw text without
        // line-break conversion. It returns an empty string when the language or the id is
        // missing.
        if (textDatas_lang.ContainsKey(nationCode_p) && textDatas_lang[nationCode_p].ContainsKey(textId_p) == true)
        {
            return textDatas_lang[nationCode_p][textId_p];
        }

        return string.Empty;
    }
}
