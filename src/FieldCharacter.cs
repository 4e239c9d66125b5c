using UnityEngine;

/// <summary>
/// A field object drawn by a Spine character (charAni) under a body that turns (rotationBody).
/// </summary>
public class FieldCharacter : FieldObject
{
	public GameObject rotationBody;
	public CharacterAnimation charAni;

	/// <summary>
	/// Puts the character under the body, ready to animate; a null charAni_p keeps the one held.
	/// </summary>
	public void SetCharacter(CharacterAnimation charAni_p)
	{
		if (charAni_p != null)
		{
			Destroy(charAni.gameObject);
			charAni = charAni_p;
		}
		charAni.transform.parent = rotationBody.transform;
		charAni.transform.localPosition = GamePlay.vec3Zero;
		charAni.transform.localScale = GamePlay.vec3One;
		charAni.Init();
	}

	public void StartAnimation(string aniName_p, bool isLoop_p = true, float timeScale_p = 1f)
	{
		charAni.StartAnimation(aniName_p, isLoop_p, timeScale_p);
	}

	/// <summary>
	/// Faces right, or left when false.
	/// </summary>
	public void SetDirection(bool isSeeRight_p)
	{
		rotationBody.transform.localScale = new Vector3(isSeeRight_p ? 1f : -1f, 1f, 1f);
	}

	public bool GetIsSeeRight()
	{
		return rotationBody.transform.localScale.x > 0f;
	}
}
