using UnityEngine;

/// <summary>
/// The face icons of the team a championship is played with: character, ride, pet and capsule.
/// </summary>
public class UIChampionshipSetting : MonoBehaviour
{
	public UISprite sprCharacter;
	public UISprite sprRide;
	public UISprite sprPet;
	public UISprite sprCapsule;

	void OnDestroy()
	{
		sprCharacter = null;
		sprRide = null;
		sprPet = null;
		sprCapsule = null;
	}

	public void Init(PlaySetting playSetting_p)
	{
		SetIcon(sprCharacter, playSetting_p.character);
		SetIcon(sprRide, playSetting_p.ride);
		SetIcon(sprPet, playSetting_p.pet);
		SetIcon(sprCapsule, playSetting_p.capsule);
	}

	private void SetIcon(UISprite sprite_p, string code_p)
	{
		// An empty place of the team shows no icon.
		sprite_p.gameObject.SetActive(string.IsNullOrEmpty(code_p) == false);
		if (string.IsNullOrEmpty(code_p) == false)
		{
			sprite_p.atlas = UIUtil.GetFaceIconAtlas(code_p);
			sprite_p.spriteName = UIUtil.GetFaceIconSpriteName(code_p);
		}
	}
}
