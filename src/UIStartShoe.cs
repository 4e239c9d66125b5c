using System.Collections;
using UnityEngine;

/// <summary>
/// The shoes a start takes: shows the player's shoes beside the SHOE_COST of a start, tells
/// whether there are enough (a popup says so when not), and plays the shoe being spent before the
/// start goes on.
/// </summary>
public class UIStartShoe : MonoBehaviour
{
	public delegate void OnCompleteShoeEffect();

	public const int SHOE_COST = 1;

	public UILabel lblShoe;
	public GameObject effShoe;

	void OnDestroy()
	{
		lblShoe = null;
		effShoe = null;
	}

	public void RefreshData(string mode_p)
	{
		lblShoe.text = string.Format("{0}/{1}", GameData.shoe, SHOE_COST);
		effShoe.SetActive(false);
	}

	public bool IsEnoughShoe()
	{
		if (GameData.shoe >= SHOE_COST)
		{
			return true;
		}
		UISystemPopup.instance.Open(TextDataManager.instance.GetText("TEXT_NOT_ENOUGH_SHOE"));
		return false;
	}

	public void StartShoeEffect(OnCompleteShoeEffect onComplete_p)
	{
		StartCoroutine(ShoeEffectProcess(onComplete_p));
	}

	IEnumerator ShoeEffectProcess(OnCompleteShoeEffect onComplete_p)
	{
		effShoe.SetActive(true);
		lblShoe.text = string.Format("{0}/{1}", GameData.shoe - SHOE_COST, SHOE_COST);
		yield return new WaitForSeconds(0.5f);

		effShoe.SetActive(false);
		onComplete_p();
	}
}
