using UnityEngine;

/// <summary>
/// Base of the in-game interface pieces that follow a point of the game world (names, combos,
/// floating texts). SetPosInUIRoot maps a world point seen by a game camera onto the interface
/// camera; RenderWorldPos puts the piece there. ResetPos then takes its local position as the
/// working position, which SetY and RenderPos move.
/// </summary>
public class UIGameObject : MonoBehaviour {

	private		Vector3					uiWorldPos;
	private		Vector3					localPos;

	protected	virtual		void		OnDestroy					()								{
	}

	public		void			Init						()								{
		ResetPos							();
	}

	/// <summary>
	/// Puts the piece back at its working position, for pieces whose owner moves it meanwhile.
	/// </summary>
	public		void			Refresh						()								{
		RenderPos							();
	}

	public		void			SetActive					(bool isActive_p)				{
		if (gameObject.activeSelf != isActive_p) {
			gameObject.SetActive			(isActive_p);
		}
	}

	/// <summary>
	/// The interface camera is the one the piece sits under, as NGUI lays pieces out; a point at
	/// viewport (0.5, 0.5) of the source camera lands at the middle of the interface camera.
	/// </summary>
	public		void			SetPosInUIRoot				(Camera sourceCamera_p, Vector3 worldPos_p)	{
		Vector3			viewPos				= sourceCamera_p.WorldToViewportPoint(worldPos_p);
		viewPos.z							= 0f;

		uiWorldPos							= GetComponentInParent<Camera>().ViewportToWorldPoint(viewPos);
		uiWorldPos.z						= 0f;
	}

	public		void			RenderWorldPos				()								{
		transform.position					= uiWorldPos;
	}

	public		void			ResetPos					()								{
		localPos							= transform.localPosition;
	}

	public		float			GetY						()								{
		return localPos.y;
	}

	public		void			SetY						(float y_p)						{
		localPos.y							= y_p;
	}

	public		void			RenderPos					()								{
		transform.localPosition				= localPos;
	}
}
