using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// The credits: the lines of Resources/data_credit.json ([type, text, spacing] each), stacked
/// downwards, each line the spacing after the one before; a title line (type 0) is the larger.
/// </summary>
public class UIPopupCredit : UIPopupBase
{
	private static UIPopupCredit _instance;

	public static UIPopupCredit instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = ResourceManager.instance.LoadResource<UIPopupCredit>("UIPopup/UIPopupCredit");
			}
			return _instance;
		}
	}

	public List<UILabel> lblLines;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_instance = null;
	}

	public void Open()
	{
		base.Open();

		List<UICreditData> lines = new List<UICreditData>();
		foreach (string[] line in JsonReader.Deserialize<string[][]>(ResourceManager.instance.LoadResourceTextAsset("data_credit").text))
		{
			lines.Add(new UICreditData(line[0], line[1], line[2]));
		}

		UIUtil.FillRows(lblLines, lines.Count, 0f);
		float y = 0f;
		for (int i = 0; i < lines.Count; ++i)
		{
			lblLines[i].text = lines[i].text;
			lblLines[i].fontSize = lines[i].type == 0 ? 32 : 24;
			lblLines[i].transform.localPosition = new Vector3(0f, y, 0f);
			y -= lines[i].spacing;
		}
	}
}
