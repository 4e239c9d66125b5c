/*
 * Fills one row of the last league's ranking. It shows a 1-based rank, a nickname and a
 * comma-formatted score, and it tints the labels and background by whether the row is the local
 * user. TestRefreshData fills the same row with placeholder values.
 */
using UnityEngine;

public class UIContentChampionshipLastLeague : MonoBehaviour
{	
    private const string YELLOW_COLOR = "FFE143";
    private const string BLUE_COLOR = "6379AC";
    
    public UILabel lblRanking;
    public UILabel lblUserName;
    public UILabel lblScore;
    
    public UISprite sprBackground;
    
    void OnDestroy()
    {
        this.lblRanking = null;
        this.lblUserName = null;
        this.lblScore = null;
        this.sprBackground = null;
    }
    
	public void RefreshData(int index_p, GameUserData userData_p, bool isMe_p)
	{
        this.gameObject.SetActive(true);
        
        // index_p is zero-based, so index 0 shows "1" and index 9 shows "10".
        this.lblRanking.text = (index_p + 1).ToString();
        
        // With a null userData_p, the name and score labels keep whatever text they held before,
        // and only the rank and colours change.
        if(userData_p != null)
        {
            this.lblUserName.text = userData_p.nickName;
            this.lblScore.text = Util.GetCommaString(userData_p.score);
        }
        
        Color color = Util.HexToColor((isMe_p == true) ? YELLOW_COLOR : BLUE_COLOR);
        this.lblRanking.color = color;
        this.lblUserName.color = color;
        this.lblScore.color = color;
        
        // The background uses its own pair of colour values rather than the label colours.
        this.sprBackground.color = Util.HexToColor((isMe_p == true) ? "FFFFFF14" : "FFFFFF00");
    }
    
    public void TestRefreshData(int index_p, bool isMe_p)
    {
        this.gameObject.SetActive(true);
        
        this.lblRanking.text = (index_p + 1).ToString();
        
        this.lblUserName.text = string.Format("User {0}", index_p);
        // This calls the int overload of Random.Range, whose upper bound is exclusive, so the
        // score is from 9999 to 999998.
        this.lblScore.text = Util.GetCommaString(UnityEngine.Random.Range(9999, 999999));
        
        Color color = Util.HexToColor((isMe_p == true) ? YELLOW_COLOR : BLUE_COLOR);
        this.lblRanking.color = color;
        this.lblUserName.color = color;
        this.lblScore.color = color;
        
        this.sprBackground.color = Util.HexToColor((isMe_p == true) ? "FFFFFF14" : "FFFFFF00");
    }
    
	/// <summary>
	/// RefreshData and TestRefreshData both reactivate the row.
	/// </summary>
	public void Disable()
	{
        this.gameObject.SetActive(false);
	}
}
