using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// One pack of music and sound clips that AudioManager plays by name. The pack's clip names are
/// listed in Resources/Audio/&lt;pack name&gt;.json ({"bgm": [...], "sound": [...]}); each clip is
/// loaded from Resources/Audio/&lt;clip name&gt;.
/// </summary>
public class AudioData : MonoBehaviour {

	private		List<AudioClip>			bgmClips;
	private		List<AudioClip>			soundClips;

	void						OnDestroy					()								{
		bgmClips							= null;
		soundClips							= null;
	}

	/// <summary>
	/// Adds this pack's music by clip name; a name already there keeps its first clip.
	/// </summary>
	public		void			SumBgmDatas					(ref Dictionary<string, AudioClip> bgmDic_p)	{
		LoadClips							();

		for (int i = 0; i < bgmClips.Count; ++i) {
			if (bgmDic_p.ContainsKey(bgmClips[i].name) == false) {
				bgmDic_p.Add				(bgmClips[i].name, bgmClips[i]);
			}
		}
	}

	/// <summary>
	/// Appends this pack's sounds to the list and maps each name to its index there.
	/// </summary>
	public		void			SumSoundDatas				(ref List<AudioClip> soundList_p, ref Dictionary<string, int> soundDic_p)	{
		LoadClips							();

		for (int i = 0; i < soundClips.Count; ++i) {
			if (soundDic_p.ContainsKey(soundClips[i].name) == false) {
				soundDic_p.Add				(soundClips[i].name, soundList_p.Count);
				soundList_p.Add				(soundClips[i]);
			}
		}
	}

	void						LoadClips					()								{
		if (bgmClips != null) return;

		bgmClips							= new List<AudioClip>();
		soundClips							= new List<AudioClip>();

		TextAsset		list				= ResourceManager.instance.LoadResourceTextAsset("Audio/" + name);
		if (list == null) return;

		Dictionary<string, string[]>	names	= JsonReader.Deserialize<Dictionary<string, string[]>>(list.text);
		string[]		bgmNames;
		string[]		soundNames;

		if (names.TryGetValue("bgm", out bgmNames)) {
			for (int i = 0; i < bgmNames.Length; ++i) {
				bgmClips.Add				(Resources.Load<AudioClip>("Audio/" + bgmNames[i]));
			}
		}
		if (names.TryGetValue("sound", out soundNames)) {
			for (int i = 0; i < soundNames.Length; ++i) {
				soundClips.Add				(Resources.Load<AudioClip>("Audio/" + soundNames[i]));
			}
		}
	}
}
