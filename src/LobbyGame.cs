using UnityEngine;

/// <summary>
/// The lobby's scene behind the menus: the selected team's character, ride, pet and capsule in the
/// costumes they wear, in their idle loop.
/// </summary>
public class LobbyGame : MonoBehaviour
{
	public static LobbyGame instance { get; private set; }

	private CharacterAnimation[] objects = new CharacterAnimation[4];

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	private void Start()
	{
		RefreshObjectCostume();
	}

	public void RefreshObjectCostume()
	{
		PlaySetting setting = GameData.curPlaySetting;
		string[] codes = setting != null ? new[] { setting.character, setting.ride, setting.pet, setting.capsule } : new string[objects.Length];
		for (int i = 0; i < objects.Length; i++)
		{
			if (objects[i] != null && objects[i].name == codes[i])
			{
				continue;
			}
			if (objects[i] != null)
			{
				Destroy(objects[i].gameObject);
				objects[i] = null;
			}
			if (string.IsNullOrEmpty(codes[i]) == false)
			{
				objects[i] = ResourceManager.instance.GetCharacterAnimation(codes[i]);
				objects[i].transform.parent = transform;
				objects[i].Init();
				objects[i].StartAnimation(UIPreviewBase.IDLE_ANIMATION, true);
			}
		}
	}
}
