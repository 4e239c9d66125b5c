/*
 * Shows one guild icon that is enlarged and drawn above its neighbours while centred. RefreshData
 * reactivates it, resets scale and depth to normal and loads the sprite for an index; SetCenter
 * then swaps scale and depth only when the centred state changes.
 */
using UnityEngine;

public class UIContentGuildIcon : MonoBehaviour
{
    public Transform scaleTransform;
    public UISprite sprGuildIcon;

    const float CenterScale = 0.83f;
    const float NormalScale = 0.45f;

    const int CenterDepth = 6;
    const int NormalDepth = 5;

    /// <summary>
    /// Remembers the last centred state, so repeated SetCenter calls with the same value skip
    /// ChangeScale.
    /// </summary>
    bool isCenter = false;

    float targetScale = NormalScale;
    float currentScale = NormalScale;
    /// <summary>
    /// Reused for each localScale write; only x and y are set.
    /// </summary>
    Vector3 scaleVector = new Vector3(NormalScale, NormalScale);

    private void OnDestroy()
    {
        scaleTransform = null;
        sprGuildIcon = null;
    }

    public void RefreshData(int index_p)
    {
        gameObject.SetActive(true);

        this.isCenter = false;

        currentScale = NormalScale;
        scaleVector.x = currentScale;
        scaleVector.y = currentScale;
        scaleTransform.localScale = scaleVector;

        sprGuildIcon.depth = NormalDepth;
        sprGuildIcon.spriteName = GuildData.GetGuildIconSpriteName(GuildData.GetGuildIconString(index_p));
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void SetCenter(bool isCenter_p)
    {
        if (isCenter_p != isCenter)
            ChangeScale(isCenter_p);

        isCenter = isCenter_p;
    }

    private void ChangeScale(bool isCenter_p)
    {
        // The scale is applied at once rather than animated; the higher depth draws the centred
        // icon above the normal ones.
        targetScale = isCenter_p ? CenterScale : NormalScale;

        scaleVector.x = targetScale;
        scaleVector.y = targetScale;
        scaleTransform.localScale = scaleVector;

        sprGuildIcon.depth = isCenter_p ? CenterDepth : NormalDepth;
    }
}
