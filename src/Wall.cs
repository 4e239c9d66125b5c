/*
 * Two plain data holders: one pairs an item type with a position, the other is a vertical wall
 * that can draw itself as a debug line.
 */
using UnityEngine;

internal class WingStarCreationData {
	public Item.TYPE itemType;
	public float x;
	public float y;
	public int appearLocationY;

	public WingStarCreationData(Item.TYPE itemType_p, float x_p, float y_p, int appearLocationY_p) {
		itemType = itemType_p;
		x = x_p;
		y = y_p;
		appearLocationY = appearLocationY_p;
	}
}

public class Wall {
	public float x;
	public float y;
	public float length;

	public Wall(float x_p, float y_p, float length_p) {
		x = x_p;
		y = y_p;
		length = length_p;
	}

	public void DrawWall() {
		Vector3 wallStart = new Vector3(x, y);
		// The segment runs up from (x, y); a negative length runs it downward, e.g. y 2 and length
		// -3 end at y -1.
		Vector3 wallEnd = new Vector3(x, y + length);
		Debug.DrawLine(wallStart, wallEnd);
	}
}
