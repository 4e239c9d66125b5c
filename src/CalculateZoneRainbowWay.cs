/*
 * Draws a path sprite that stretches from a left endpoint to the player's x until the player
 * passes a right endpoint, and toggles footprint and shine effects by performance level. Init
 * hides every path piece and resets both endpoints; SetLeftSide and SetRightSide then place the
 * endpoints; RefreshWay, given the player, reveals and grows the path. The two endpoint fields are
 * shared state, and a value of 0 means no path is pending.
 */
using DataTable;
using Framework;
using tk2dRuntime.TileMap;
using UnityEngine;

public class CalculateZoneRainbowWay : MonoBehaviour
{
    public tk2dSprite leftSide;
    public tk2dSprite rightSide;
    public tk2dSlicedSprite way;
    public tk2dSpriteAnimator wayEffAni;
    public GameEffect effPlayerFootPrints;
    public GameEffect effShine;

    float startPosX;
    float endPosX;

    public void Init()
    {
        startPosX = 0;
        endPosX = 0;

        leftSide.gameObject.SetActive(false);
        rightSide.gameObject.SetActive(false);
        way.gameObject.SetActive(false);
        wayEffAni.gameObject.SetActive(false);

        if (GameOptions.GetGamePerformanceLevel() == 0)
        {
            effPlayerFootPrints.gameObject.SetActive(false);
            if (effShine != null) effShine.gameObject.SetActive(false);
        }
        else
        {
            effPlayerFootPrints.gameObject.SetActive(true);
            if (effShine != null) effShine.gameObject.SetActive(true);
        }
    }

    public void SetLeftSide(int indexX_p)
    {
        leftSide.gameObject.SetActive(false);
        way.gameObject.SetActive(false);
        wayEffAni.gameObject.SetActive(false);

        // Tile index times 1.6 gives local x, e.g. index 5 gives 8.0; index 0 gives 0, which
        // RefreshWay treats as no path.
        startPosX = (float)indexX_p * 1.6f;

        var pos = leftSide.gameObject.transform.localPosition;
        pos.x = startPosX;
        pos.y = 2.51f;
        pos.z = -1.1f;
        leftSide.gameObject.transform.localPosition = pos;

        // The path reuses the left end's x and z but sits at y 2.6.
        pos.y = 2.6f;
        way.gameObject.transform.localPosition = pos;
    }

    public void SetRightSide(int indexX_p)
    {
        rightSide.gameObject.SetActive(false);
        // The right end sits 6.4 past its index, e.g. index 5 gives 14.4.
        endPosX = (float)indexX_p * 1.6f + 6.4f;

        var pos = rightSide.gameObject.transform.localPosition;
        pos.x = endPosX;
        pos.y = 2.51f;
        pos.z = -1.1f;
        rightSide.gameObject.transform.localPosition = pos;
    }

    public void RefreshWay(Player player_p)
    {
        float x = player_p.GetX();
        // Runs only while an endpoint is set and the player has reached or passed the left end.
        if (startPosX > 0 && startPosX <= x)
        {
            if (!leftSide.gameObject.activeSelf)
            {
                leftSide.gameObject.SetActive(true);
                wayEffAni.gameObject.SetActive(true);
                way.gameObject.SetActive(true);
            }

            if (wayEffAni.gameObject.activeSelf)
            {
                var pos = wayEffAni.gameObject.transform.localPosition;
                pos.x = x;
                pos.y = 2.6f;
                wayEffAni.gameObject.transform.localPosition = pos;

                wayEffAni.Play();

                var dim = way.dimensions;
                // Width is the distance covered times 20, e.g. player at 10 with start 8 gives 40.
                dim.x = (x - startPosX) * 20f;
                way.dimensions = dim;
            }

            // Zeroing both ends stops further growth until SetLeftSide is called again; the left
            // side and path stay visible.
            if (endPosX > 0 && endPosX <= x)
            {
                startPosX = 0;
                endPosX = 0;
                rightSide.gameObject.SetActive(true);
                wayEffAni.gameObject.SetActive(false);
            }
        }

        // At level 0 footprints are left as Init set them, hidden.
        if (GameOptions.GetGamePerformanceLevel() > 0)
        {
            if (player_p.IsAir())
            {
                if (effPlayerFootPrints.gameObject.activeSelf)
                {
                    effPlayerFootPrints.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!effPlayerFootPrints.gameObject.activeSelf)
                {
                    effPlayerFootPrints.gameObject.SetActive(true);
                }
            }
        }
    }
}
