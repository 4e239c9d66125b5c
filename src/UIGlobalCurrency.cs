using System.Collections;
using UnityEngine;

/// <summary>
/// The currency popup shown over every screen after a reward or a purchase: each amount counts
/// up from (value - gain) to value with its gain beside it. onComplete runs when the counting ends,
/// onDisappear when the popup goes (by itself after a while when isAutoClose, else when closed).
/// </summary>
public class UIGlobalCurrency : UIGlobalBase
{
	public delegate void OnComplete();

	private const float COUNT_SEC = 1f;
	private const float SHOW_SEC = 1.5f;

	private static UIGlobalCurrency _instance;

	public static UIGlobalCurrency instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ResourceManager.instance.LoadResource<UIGlobalCurrency>("UIGlobal/UIGlobalCurrency");
			}
			return _instance;
		}
	}

	public UICurrency uiExp;
	public UICurrency uiShoe;
	public UICurrency uiRuby;
	public UICurrency uiGold;
	public UICurrency uiCrystal;
	public UILabel lblExpGain;
	public UILabel lblShoeGain;
	public UILabel lblRubyGain;
	public UILabel lblGoldGain;
	public UILabel lblCrystalGain;
	public UILabel lblNotice;

	private OnComplete onComplete;
	private OnComplete onDisappear;
	private long[] values;
	private long[] gains;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
		onComplete = null;
		onDisappear = null;
	}

	/// <summary>
	/// Each value is the amount after the gain that follows it.
	/// </summary>
	public void Open(OnComplete onComplete_p, OnComplete onDisappear_p, bool isAutoClose_p, long exp_p, long expGain_p, long shoe_p, long shoeGain_p, long ruby_p, long rubyGain_p, long gold_p, long goldGain_p, long crystal_p, long crystalGain_p)
	{
		base.Open();

		onComplete = onComplete_p;
		onDisappear = onDisappear_p;
		values = new long[] { exp_p, shoe_p, ruby_p, gold_p, crystal_p };
		gains = new long[] { expGain_p, shoeGain_p, rubyGain_p, goldGain_p, crystalGain_p };
		lblNotice.gameObject.SetActive(false);

		UILabel[] gainLabels = { lblExpGain, lblShoeGain, lblRubyGain, lblGoldGain, lblCrystalGain };
		for (int i = 0; i < gainLabels.Length; ++i)
		{
			gainLabels[i].gameObject.SetActive(gains[i] != 0);
			gainLabels[i].text = gains[i] > 0 ? "+" + Util.GetCommaString(gains[i]) : Util.GetCommaString(gains[i]);
		}

		StopCoroutine("CountProcess");
		StartCoroutine("CountProcess", isAutoClose_p);
	}

	/// <summary>
	/// The amounts and gains of the last reply (GameData.changed_*), with a notice in the centre:
	/// notice_p, or the default reward notice.
	/// </summary>
	public void OpenWithCenterNotice(OnComplete onComplete_p = null, OnComplete onDisappear_p = null, string notice_p = null)
	{
		Open(onComplete_p, onDisappear_p, true, GameData.exp, GameData.changed_Exp, GameData.shoe, GameData.changed_Shoes, GameData.ruby, GameData.changed_Ruby, GameData.gold, GameData.changed_Gold, GameData.crystal, GameData.changed_Crystal);

		lblNotice.gameObject.SetActive(true);
		lblNotice.text = notice_p ?? TextDataManager.instance.GetText("UI_CURRENCY_GET_NOTICE");
	}

	private IEnumerator CountProcess(bool isAutoClose_p)
	{
		float startTime = Time.time;
		float rate = 0f;
		while (rate < 1f)
		{
			rate = Mathf.Clamp01((Time.time - startTime) / COUNT_SEC);
			RefreshCounts(rate);
			yield return null;
		}

		if (onComplete != null)
		{
			onComplete();
		}

		if (isAutoClose_p)
		{
			yield return new WaitForSeconds(SHOW_SEC);
			Close();
		}
	}

	private void RefreshCounts(float rate_p)
	{
		UICurrency[] currencies = { uiExp, uiShoe, uiRuby, uiGold, uiCrystal };
		for (int i = 0; i < currencies.Length; ++i)
		{
			currencies[i].Init(values[i] - gains[i] + (long)Mathf.Round(gains[i] * rate_p), i == 1);
		}
	}

	protected override void Close()
	{
		StopCoroutine("CountProcess");
		base.Close();

		OnComplete callback = onDisappear;
		onDisappear = null;
		if (callback != null)
		{
			callback();
		}
	}
}
