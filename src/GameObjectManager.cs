using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The field of a stage, built from its map data: the ground in columns of TILE_SIZE (a land
/// digit is the column's ground height in tiles, 0 a pit) and the elements standing on it, each
/// "CODE:column:row" (an Item.TYPE name, MON.. a monster, HUR.. a hurdle, NPC.. a character of
/// the region, ACC.. an accessory such as a flag, DECO a plant that sways, GRASS grass that bends
/// away from the player, RAINBOW and RAINBOW_END the columns where the rainbow path starts and
/// ends). The maps of a stage follow one another. Each frame the objects near the
/// camera are shown and the player is checked against them.
/// </summary>
public class GameObjectManager : MonoBehaviour
{
	public const float TILE_SIZE = 1.6f;
	public const float VIEW_MARGIN = 4f;

	public static GameObjectManager instance;

	public CalculateZoneRainbowWay rainbowWay;
	public Transform bossItemRoot;

	private List<int> landLevels = new List<int>();
	private List<FieldObject> fieldObjects = new List<FieldObject>();
	private List<Item> items = new List<Item>();
	private List<Monster> monsters = new List<Monster>();
	private List<Hurdle> hurdles = new List<Hurdle>();
	private List<Npc> npcs = new List<Npc>();
	private BossCommon boss;
	private List<BossDItem> bossDItems = new List<BossDItem>();
	private List<BossEBullet> bossEBullets = new List<BossEBullet>();
	private List<BossFBullet> bossFBullets = new List<BossFBullet>();
	private List<BossFItem> bossFItems = new List<BossFItem>();
	private List<BossFMonster> bossFMonsters = new List<BossFMonster>();

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void Init(GameMapData mapData_p)
	{
		Monster.ResetCombo();
		rainbowWay.Init();
		for (int m = 0; m < mapData_p.landDatas.Count; ++m)
		{
			int firstColumn = landLevels.Count;
			foreach (char land in mapData_p.landDatas[m])
			{
				landLevels.Add(land - '0');
			}
			foreach (string element in mapData_p.elementDatas[m].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = element.Trim().Split(':');
				AddElement(parts[0], firstColumn + Util.ParseInt(parts[1]), Util.ParseFloat(parts[2]));
			}
		}
	}

	void AddElement(string code_p, int column_p, float row_p)
	{
		float x = (column_p + 0.5f) * TILE_SIZE;
		float y = row_p * TILE_SIZE;
		Item.TYPE itemType;
		if (Enum.TryParse(code_p, out itemType))
		{
			Item item = Place(ResourceManager.instance.LoadResource<Item>("Field/Item_" + code_p));
			item.Init(itemType, x, y);
			items.Add(item);
		}
		else if (code_p.StartsWith("MON"))
		{
			Monster monster = Place(ResourceManager.instance.LoadResource<Monster>("Field/" + code_p));
			monster.Init(x, y);
			monsters.Add(monster);
		}
		else if (code_p.StartsWith("HUR"))
		{
			Hurdle hurdle = Place(ResourceManager.instance.LoadResource<Hurdle>("Field/" + code_p));
			hurdle.Init(x, y);
			hurdles.Add(hurdle);
		}
		else if (code_p.StartsWith("NPC"))
		{
			SetNewNpc(code_p, x, y, new Dictionary<string, string>(), (int)GamePlay.PossitionDepth.Field);
		}
		else if (code_p.StartsWith("ACC"))
		{
			FieldAccessory accessory = Place(ResourceManager.instance.LoadResource<FieldAccessory>("Field/" + code_p));
			accessory.transform.localPosition = new Vector3(x, y, (int)GamePlay.PossitionDepth.Field);
			accessory.Init();
			accessory.StartAnimation("idle");
		}
		else if (code_p == "DECO")
		{
			LandInteractiveDeco deco = ResourceManager.instance.LoadResource<LandInteractiveDeco>("Field/LandInteractiveDeco");
			deco.transform.parent = transform;
			deco.transform.localPosition = new Vector3(x, y, (int)GamePlay.PossitionDepth.Background);
		}
		else if (code_p == "GRASS")
		{
			GameInteractiveMotionObject grass = ResourceManager.instance.LoadResource<GameInteractiveMotionObject>("Field/Grass");
			grass.transform.parent = transform;
			grass.transform.localPosition = new Vector3(x, y, (int)GamePlay.PossitionDepth.Background);
			grass.targetObject = GamePlay.instance.players[0].gameObject;
		}
		else if (code_p == "RAINBOW")
		{
			rainbowWay.SetLeftSide(column_p);
		}
		else if (code_p == "RAINBOW_END")
		{
			rainbowWay.SetRightSide(column_p);
		}
	}

	T Place<T>(T object_p) where T : FieldObject
	{
		object_p.transform.parent = transform;
		fieldObjects.Add(object_p);
		return object_p;
	}

	public Npc SetNewNpc(string npcCode_p, float x_p, float y_p, Dictionary<string, string> options_p, float z_p)
	{
		Npc npc = Place(ResourceManager.instance.LoadResource<Npc>("Field/" + npcCode_p));
		npc.Init(npcCode_p, x_p, y_p, options_p, z_p);
		npcs.Add(npc);
		return npc;
	}

	public Npc GetNpc(string npcCode_p)
	{
		return npcs.Find(npc => npc.GetNpcCode() == npcCode_p);
	}

	/// <summary>
	/// The region's character: the first one the map placed.
	/// </summary>
	public Npc GetRegionNpc()
	{
		return npcs.Count > 0 ? npcs[0] : null;
	}

	/// <summary>
	/// The top of the ground under x_p; float.MinValue over a pit or before the field. Past its end
	/// the last column's ground goes on.
	/// </summary>
	public float GetLandY(float x_p)
	{
		int column = Mathf.Min(Mathf.FloorToInt(x_p / TILE_SIZE), landLevels.Count - 1);
		if (column < 0 || landLevels[column] == 0)
		{
			return float.MinValue;
		}
		return landLevels[column] * TILE_SIZE;
	}

	public float GetMapEndX()
	{
		return landLevels.Count * TILE_SIZE;
	}

	/// <summary>
	/// Shows what is in the camera's sight (with VIEW_MARGIN) and checks the player against it:
	/// items within reach are picked up, monsters come down or hurt, hurdles hurt.
	/// </summary>
	public void Refresh(Player player_p)
	{
		Camera cam = GameCameraManager.instance.GetMainGameCamera();
		float halfWidth = cam.orthographicSize * cam.aspect + VIEW_MARGIN;
		float cameraX = GameCameraManager.instance.GetX();
		for (int i = 0; i < fieldObjects.Count; ++i)
		{
			Item item = fieldObjects[i] as Item;
			Hurdle hurdle = fieldObjects[i] as Hurdle;
			fieldObjects[i].SetActive(Mathf.Abs(fieldObjects[i].GetX() - cameraX) <= halfWidth && (item == null || item.IsPicked() == false) && (hurdle == null || hurdle.IsCrashed() == false));
		}

		for (int i = 0; i < items.Count; ++i)
		{
			if (items[i].gameObject.activeSelf)
			{
				items[i].Refresh(player_p);
				if (items[i].IsHitDistance(player_p.GetCenterX(), player_p.GetCenterY()))
				{
					GamePlay.instance.PickupItem(items[i]);
				}
			}
		}
		for (int i = 0; i < monsters.Count; ++i)
		{
			monsters[i].Refresh();
			FieldHitBox.SIDE side = monsters[i].gameObject.activeSelf ? monsters[i].GetHitDir(player_p) : FieldHitBox.SIDE.NONE;
			if (side == FieldHitBox.SIDE.TOP)
			{
				GamePlay.instance.StompMonster(monsters[i]);
			}
			else if (side != FieldHitBox.SIDE.NONE)
			{
				GamePlay.instance.HitPlayer(Monster.DAMAGE, monsters[i].GetX(), monsters[i].GetY());
			}
		}
		for (int i = 0; i < hurdles.Count; ++i)
		{
			if (hurdles[i].gameObject.activeSelf && hurdles[i].IsHit(player_p))
			{
				GamePlay.instance.HitPlayer(Hurdle.DAMAGE, hurdles[i].GetX(), hurdles[i].GetY());
			}
		}
		for (int i = 0; i < npcs.Count; ++i)
		{
			npcs[i].Refresh();
		}
		rainbowWay.RefreshWay(player_p);
		RefreshBossObjects(player_p);
	}

	//--------------------------------------------------------------------------------
	// The boss stages' objects
	//--------------------------------------------------------------------------------

	public void SetBoss(BossCommon boss_p)
	{
		boss = boss_p;
		boss.transform.parent = transform;
	}

	public BossCommon GetBoss()
	{
		return boss;
	}

	/// <summary>
	/// The boss's objects each frame (also after the run, while the boss ends its fight): the
	/// boss, the shots (gone once out of sight), the StarFish's items and monsters.
	/// </summary>
	public void RefreshBossObjects(Player player_p)
	{
		Camera cam = GameCameraManager.instance.GetMainGameCamera();
		float halfWidth = cam.orthographicSize * cam.aspect + VIEW_MARGIN;
		float cameraX = GameCameraManager.instance.GetX();
		if (boss != null)
		{
			boss.Refresh(player_p);
		}
		foreach (BossEBullet bullet in bossEBullets.FindAll(x => x.gameObject.activeSelf))
		{
			bullet.Refresh(player_p);
			bullet.SetActive(Mathf.Abs(bullet.GetX() - cameraX) <= halfWidth && bullet.gameObject.activeSelf);
		}
		foreach (BossFBullet bullet in bossFBullets.FindAll(x => x.gameObject.activeSelf))
		{
			bullet.Refresh(player_p);
			bullet.SetActive(Mathf.Abs(bullet.GetX() - cameraX) <= halfWidth);
		}
		foreach (BossFItem item in bossFItems.FindAll(x => x.gameObject.activeSelf))
		{
			item.Refresh();
		}
		foreach (BossFMonster monster in bossFMonsters.FindAll(x => x.gameObject.activeSelf))
		{
			monster.Refresh();
		}
	}

	/// <summary>
	/// An item picked up on the Qube's stage flies to the Qube and feeds it.
	/// </summary>
	public BossDItem SetNewBossDItem(float x_p, float y_p, float dx_p, Item.TYPE itemType_p)
	{
		BossDItem item = bossDItems.Find(x => x.gameObject.activeSelf == false) ?? Add(bossDItems, ResourceManager.instance.LoadResource<BossDItem>("Field/BossDItem"));
		item.SetActive(true);
		item.Init(x_p, y_p, dx_p, itemType_p);
		return item;
	}

	public BossEBullet SetNewBossEBullet(BossEBullet.Type type_p, float x_p, float y_p, float dx_p, float power_p)
	{
		BossEBullet bullet = bossEBullets.Find(x => x.gameObject.activeSelf == false) ?? Add(bossEBullets, ResourceManager.instance.LoadResource<BossEBullet>("Field/BossEBullet"));
		bullet.SetActive(true);
		bullet.Init(type_p, x_p, y_p, dx_p, power_p);
		return bullet;
	}

	/// <summary>
	/// The player's bubble shot at the StarFish.
	/// </summary>
	public BossFBullet SetNewBossFBullet(float x_p, float y_p, float dx_p)
	{
		BossFBullet bullet = bossFBullets.Find(x => x.gameObject.activeSelf == false) ?? Add(bossFBullets, ResourceManager.instance.LoadResource<BossFBullet>("Field/BossFBullet"));
		bullet.SetActive(true);
		bullet.Init(x_p, y_p, dx_p);
		bullet.StartBubbleScaling();
		return bullet;
	}

	public BossFItem SetNewBossFItem(string itemCode_p, int value_p, float x_p, float y_p, bool isBubbled_p)
	{
		BossFItem item = Add(bossFItems, ResourceManager.instance.LoadResource<BossFItem>("Field/BossFItem"));
		// The bubble's float animation, as the prefab holds it.
		item.gameObject.AddComponent<Animation>();
		item.Init(itemCode_p, value_p, x_p, y_p, isBubbled_p);
		return item;
	}

	public BossFMonster SetNewBossFMonster(string spineType_p, float x_p, float y_p)
	{
		BossFMonster monster = Add(bossFMonsters, ResourceManager.instance.LoadResource<BossFMonster>("Field/BossFMonster"));
		monster.Init(spineType_p, x_p, y_p);
		return monster;
	}

	T Add<T>(List<T> list_p, T object_p) where T : FieldObject
	{
		object_p.transform.parent = transform;
		list_p.Add(object_p);
		return object_p;
	}

	/// <summary>
	/// A shot of the player's (a skill or fight-phase fireball) that hits hitbox_p; null if none.
	/// </summary>
	public BossEBullet GetHitPlayerBossEBullet(FieldHitBox hitbox_p)
	{
		return bossEBullets.Find(x => x.gameObject.activeSelf && x.IsHavePlayer() && x.hitbox.IsHit(hitbox_p));
	}

	public BossFBullet GetHitPlayerBossFBullet(FieldHitBox hitbox_p)
	{
		return bossFBullets.Find(x => x.gameObject.activeSelf && x.hitbox.IsHit(hitbox_p));
	}

	public int GetBossFBulletsCount()
	{
		return bossFBullets.FindAll(x => x.gameObject.activeSelf).Count;
	}

	/// <summary>
	/// The bubbles floating up with what the shots won.
	/// </summary>
	public List<BossFItem> GetBubbledBossFItems()
	{
		return bossFItems.FindAll(x => x.gameObject.activeSelf && x.IsBubbled());
	}

	public List<Hurdle> GetUsingHurdles()
	{
		return hurdles.FindAll(x => x.IsCrashed() == false);
	}

	public List<Hurdle> GetUsingHurdles_InCamera()
	{
		return hurdles.FindAll(x => x.gameObject.activeSelf);
	}
}
