/*
 * Keeps an axis-aligned box as offsets from an origin, places it in world space with RefreshData,
 * and then tests overlap and which side a moving box struck. Call RefreshData on both boxes before
 * IsHit or GetHitDir. Each side has an inner boundary that marks a band used to classify the hit.
 */
using UnityEngine;

public class FieldHitBox {
	public enum SIDE {
		NONE = 0, TOP, BOTTOM, LEFT, RIGHT, CENTER
	}

	/// <summary>
	/// Each side band spans 45% of the box, so only the middle 10% is left; for a width of 2 each
	/// band is 0.9 wide.
	/// </summary>
	const float BOUNDARY_SCALE = 0.45f;
	
	private float leftBase;
	private float rightBase;
	private float topBase;
	private float bottomBase;
	
	private float centerBaseX;
	private float centerBaseY;
	
	public float left;
	public float right;
	public float top;
	public float bottom;
	
	public float leftSideBoundary;
	public float rightSideBoundary;
	public float topSideBoundary;
	public float bottomSideBoundary;
	
	private float lastUpdatedHitBoxTime;
	private float lastUpdatedHitBoxX;
	private float lastUpdatedHitBoxY;
	
	private float tmpBoundary;
	
	public FieldHitBox () {
		SetBoxRange ();
	}

	public void SetBoxRange(float left_p = -1f, float right_p = 1f, float top_p = 1f, float bottom_p = -1f) {
		leftBase = left_p;
		rightBase = right_p;
		topBase = top_p;
		bottomBase = bottom_p;
		
		centerBaseX = (left_p + right_p) * 0.5f;
		centerBaseY = (bottom_p + top_p) * 0.5f;
	}
	
	public void RefreshData(float x_p, float y_p, float dx_p = 0) {
		// The recompute is skipped when the time and position both match the last call, so a
		// changed dx_p on its own does not recompute.
		if (lastUpdatedHitBoxTime != GamePlay.time || lastUpdatedHitBoxX != x_p || lastUpdatedHitBoxY != y_p) {
			lastUpdatedHitBoxTime = GamePlay.time;
			lastUpdatedHitBoxX = x_p;
			lastUpdatedHitBoxY = y_p;
			
			left = x_p + leftBase;
			right = x_p + rightBase;
			top = y_p + topBase;
			bottom = y_p + bottomBase;
			
			tmpBoundary = (right - left) * BOUNDARY_SCALE;
			leftSideBoundary = left + tmpBoundary;
			rightSideBoundary = right - tmpBoundary;
			
			tmpBoundary = (top - bottom) * BOUNDARY_SCALE;
			topSideBoundary = top - tmpBoundary;
			bottomSideBoundary = bottom + tmpBoundary;
			
			// Runs after the boundaries are set, so the bands use the unstretched size. The edge
			// behind the motion is stretched: with dx_p = -0.5 the right edge moves 0.5 further
			// right.
			if (dx_p < 0) {
				right -= dx_p;
			} else if (dx_p > 0) {
				left -= dx_p;
			}
		}
	}
	
	public bool IsHit(FieldHitBox targetHitBox_p) {
		// Edges that touch, even within float error, count as a hit.
		if ((left <= targetHitBox_p.right || Mathf.Approximately(left, targetHitBox_p.right))
          && (right >= targetHitBox_p.left || Mathf.Approximately(right, targetHitBox_p.left))
          && (top >= targetHitBox_p.bottom || Mathf.Approximately(top, targetHitBox_p.bottom))
          && (bottom <= targetHitBox_p.top || Mathf.Approximately(bottom, targetHitBox_p.top))
        ) {
			return true;
		}
		
		return false;
	}
	
	public SIDE GetHitDir(FieldHitBox suspectHitBox_p, float suspectDx_p, float suspectDy_p) {
		if (IsHit(suspectHitBox_p)) {
			// Vertical sides are checked first. Each test also uses the suspect's previous place,
			// found by subtracting its delta. LEFT and RIGHT also need motion toward that side.
			if (suspectHitBox_p.bottom >= topSideBoundary || suspectHitBox_p.bottom - suspectDy_p >= topSideBoundary) {
				return SIDE.TOP;
			} else if (suspectHitBox_p.top <= bottomSideBoundary || suspectHitBox_p.top - suspectDy_p <= bottomSideBoundary) {
				return SIDE.BOTTOM;
			} else if ((suspectHitBox_p.right <= leftSideBoundary || suspectHitBox_p.right - suspectDx_p <= leftSideBoundary) && suspectDx_p > 0) {
				return SIDE.LEFT;
			} else if ((suspectHitBox_p.left >= rightSideBoundary || suspectHitBox_p.left - suspectDx_p >= rightSideBoundary) && suspectDx_p < 0) {
				return SIDE.RIGHT;
			}
			
			return SIDE.CENTER;
		}
		
		return SIDE.NONE;
	}
	
	public float GetLeftBase() {
		return leftBase;
	}
	
	public float GetRightBase() {
		return rightBase;
	}
	
	public float GetTopBase() {
		return topBase;
	}
	
	public float GetBottomBase() {
		return bottomBase;
	}
	
	public float GetBaseCenterX() {
		return centerBaseX;
	}
	
	public float GetBaseCenterY() {
		return centerBaseY;
	}
}
