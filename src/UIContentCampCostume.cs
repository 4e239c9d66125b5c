/*
 * Shows one costume's face icon as a toggle cell. RefreshData stores the costume and a callback
 * and restyles the icon, and Start registers OnClickCostume so a click passes the stored costume
 * to that callback.
 */
using UnityEngine;

public class UIContentCampCostume : UICustomToggle
{
    public delegate void OnSelectCostume(CostumeData costumeData_p);

	public UISprite sprFace;
    
    private CostumeData costumeData;
    private OnSelectCostume onSelectCostume;
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        this.sprFace = null;
    }
    
    private void Start()
    {
        this.SetDelegateOnClick (this.OnClickCostume);
    }
    
    private void OnClickCostume(GameObject go)
    {
        // A click that comes before RefreshData, or with a null callback, does nothing.
        if(onSelectCostume != null)
        {
            onSelectCostume(costumeData);
        }   
    }
    
    public void RefreshData(CostumeData data_p, OnSelectCostume onSelectCostume_p)
    {
        // This reactivates a cell that Disable hid, so a list can reuse cells.
        this.gameObject.SetActive(true);
        
        this.costumeData = data_p;
        this.onSelectCostume = onSelectCostume_p;
        
        this.sprFace.atlas = UIUtil.GetFaceIconAtlas(data_p.id);        
        this.sprFace.spriteName = UIUtil.GetFaceIconSpriteName(data_p.id);
        // Both branches set GrayScale and the tint, so a reused cell never keeps the look of its
        // previous costume.
        if(data_p.isOpen)
        {
            sprFace.GrayScale(false);		
		    sprFace.color = Util.HexToColor("ffffff");
        }
        else
        {
            sprFace.GrayScale(true);		            
		    sprFace.color = Util.HexToColor("969696FF");		
        }
    }
    
    public void Disable()
    {
        this.gameObject.SetActive(false);
    }
}
