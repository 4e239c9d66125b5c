using UnityEngine;

/// <summary>
/// The bonus boss's slot panel: each monster brought down fills the next slot with its icon;
/// a slot's gold drops out of it (StartDropGoldUI_Slot); effect_slots light the slots that pay.
/// </summary>
public class UIGameBonusInfo : MonoBehaviour
{
	public UISprite[] sprSlots;
	public UISprite[] dropGoldUIs;
	public GameObject[] effect_slots;

	void OnDestroy()
	{
		sprSlots = null;
		dropGoldUIs = null;
		effect_slots = null;
	}

	public void Init()
	{
		ClearSlotInfos();
		gameObject.SetActive(false);
	}

	public void SetSlotInfo(int slot_p, string monsterCode_p)
	{
		sprSlots[slot_p].spriteName = "Icon_" + monsterCode_p;
	}

	public void ClearSlotInfos()
	{
		for (int i = 0; i < sprSlots.Length; i++)
		{
			sprSlots[i].spriteName = string.Empty;
			effect_slots[i].SetActive(false);
			dropGoldUIs[i].gameObject.SetActive(false);
		}
	}

	public void StartDropGoldUI_Slot(int slot_p)
	{
		dropGoldUIs[slot_p].gameObject.SetActive(false);
		dropGoldUIs[slot_p].gameObject.SetActive(true);
	}
}
