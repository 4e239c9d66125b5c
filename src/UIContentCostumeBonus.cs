/*
 * Shows one object's costume bonus panel: its name, the summed ability bonus of its unlocked
 * costumes, and a row of face cells. RefreshData caches the object and its sorted costume list,
 * and both refresh steps then read that shared state. Face cells are cloned from the first list
 * entry until there are enough. A coroutine lays them out a frame later and hides any leftovers
 * from an earlier, larger object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIContentCostumeBonus : MonoBehaviour
{
    public UILabel lblName;
    public UILabel lblTotalBonusValue;
    public UILabel lblLock;
	public List<UIContentCostumeBonusFace> uiCostumeFaces;

    private ObjectBaseData objectData;
	private List<CostumeData> costumeDatas;
    
    void OnDestroy()
    {
        this.lblName = null;
        this.lblTotalBonusValue = null;
        this.lblLock = null;
        
        if(this.uiCostumeFaces != null)
        {
            for(int i=0; i<this.uiCostumeFaces.Count; i++)
            {
                this.uiCostumeFaces[i] = null;
            }
            this.uiCostumeFaces.Clear();
        }
    }
    
    public void RefreshData(ObjectBaseData data_p)
    {
        this.gameObject.SetActive(true);
                
        this.objectData = data_p;
		// Faces are filled in this sorted order, so index i here matches face cell i.
		this.costumeDatas = data_p.GetSortedCostumeDatas();
        
        this.lblName.text = UIUtil.GetObjectNameText(data_p.id);

        this.RefreshTotalBonus();
        this.RefreshCostumeFaces();
    }
    
    private void RefreshTotalBonus()
    {
        // For a locked object, the lock label replaces the bonus text, and the two labels are
        // never filled at the same time.
        if(this.objectData.isOpen)
        {
            float totalValue = 0f;
            for(int i=0; i<this.costumeDatas.Count; i++)
            {
                if(this.costumeDatas[i].isOpen)
                {
                    // Only unlocked costumes count. For example, open values 5 and 2.5 plus one
                    // locked costume give "+7.5%".
                    totalValue += this.costumeDatas[i].GetAbilityValue();
                }
            }
            this.lblTotalBonusValue.text = string.Format("+{0}%", totalValue);
            this.lblLock.text = string.Empty;
        }
        else
        {
            this.lblTotalBonusValue.text = string.Empty;
            this.lblLock.text = TextDataManager.instance.GetText("POPUP_COSTUME_BONUS_LOCK");
        }
    }
    
	private void RefreshCostumeFaces()
	{
		// Stopping the string-started coroutine first means a second RefreshData within the same
		// frame cancels the pending layout instead of running two layout passes.
		this.StopCoroutine("RefreshCostumeFacesProcess");
		this.StartCoroutine("RefreshCostumeFacesProcess");
	}
	private IEnumerator RefreshCostumeFacesProcess()
	{		
		UIContentCostumeBonusFace uiCostumeFace;
		
		// Each clone copies the first cell and goes under the same parent, so the list only grows.
		// It never shrinks for objects with fewer costumes.
		while(uiCostumeFaces.Count < costumeDatas.Count)
		{
			uiCostumeFace = GameObject.Instantiate(uiCostumeFaces[0]) as UIContentCostumeBonusFace;
			uiCostumeFace.transform.parent = uiCostumeFaces[0].transform.parent;
			uiCostumeFace.transform.localPosition = Vector3.zero;
			uiCostumeFace.transform.localScale = Vector3.one;
			uiCostumeFace.name = "UIContentCostumeBonusFace: " + uiCostumeFaces.Count;
			
			uiCostumeFaces.Add(uiCostumeFace);
		}
		
		// Positions and data are applied one frame later, after all clones exist.
		yield return null;
		
		for(int i=0; i<this.uiCostumeFaces.Count; i++)
		{
			if(i < costumeDatas.Count)
			{
				// Cells are spaced 105 units apart along x, so cell 3 sits at x = 315.
				this.uiCostumeFaces[i].transform.localPosition = new Vector3(105 * i, 0f, 0f);
				this.uiCostumeFaces[i].RefreshData(costumeDatas[i], i);
			}
			else
			{
				// Extra cells are moved back to the origin and hidden rather than destroyed, so a
				// later object with more costumes can reuse them.
				this.uiCostumeFaces[i].transform.localPosition = Vector3.zero;
				this.uiCostumeFaces[i].Disable();
			}
		}
	}
	
    public void Disable()
    {
        this.gameObject.SetActive(false);
    }
}
