/*
 * Unity component that plays looping background music on one AudioSource and short effects on a
 * rotating pool of AudioSources, with the mute flags stored in PlayerPrefs. Awake registers each
 * instance in a static list and builds name lookups from the attached AudioData objects through
 * Init. The static mute setters then reach every live instance, either to stop sound or to resume
 * the last music track. Music is played from an instantiated copy of its clip, which is destroyed
 * when the track changes, stops or the component is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    #region Singleton
    /// <summary>
    /// Live managers shared by the static mute setters; destroyed ones compare equal to null under
    /// Unity rules and are pruned on the next Awake.
    /// </summary>
    private static List<AudioManager> instances = new List<AudioManager>();

    private void Awake()
    {
        bool addInstance = true;
        // Walks backwards so RemoveAt does not skip the entry after a removed one.
        for (int i = instances.Count - 1; i >= 0; i--)
        {
            if (instances[i] == this)
            {
                addInstance = false;
            }
            else if (instances[i] == null)
            {
                instances.RemoveAt(i);
            }
        }

        Init();

        if (addInstance)
        {
            instances.Add(this);
        }
    }

    private void OnDestroy()
    {
        ClearBgmAudioClip();
    }



    /// <summary>
    /// Flips the stored flag and returns the new state read back from PlayerPrefs, so true means
    /// muted.
    /// </summary>
    public static bool SetToggleSound()
    {
        SetMuteSound(!GetMuteSound());
        return GetMuteSound();
    }
    public static void SetMuteSound(bool isMute_p)
    {
        if (isMute_p)
        {
            PlayerPrefs.SetInt("SOUND_MUTE", 1);

            // Muting stops every pooled source on each live instance; unmuting restarts nothing,
            // so effects only resume on the next play call.
            for (int i = 0; i < instances.Count; ++i)
            {
                if (instances[i] != null)
                {
                    instances[i].StopAllSound();
                }
            }
        }
        else
        {
            PlayerPrefs.SetInt("SOUND_MUTE", 0);
        }
    }
    public static bool GetMuteSound()
    {
        // A missing key counts as unmuted, and any stored value above zero counts as muted.
        if (PlayerPrefs.HasKey("SOUND_MUTE") == true)
        {
            if (PlayerPrefs.GetInt("SOUND_MUTE") > 0)
            {
                return true;
            }
        }

        return false;
    }

    public static bool SetToggleBgm()
    {
        SetMuteBgm(!GetMuteBgm());
        return GetMuteBgm();
    }
    public static void SetMuteBgm(bool isMute_p)
    {
        if (isMute_p)
        {
            PlayerPrefs.SetInt("BGM_MUTE", 1);

            for (int i = 0; i < instances.Count; ++i)
            {
                if (instances[i] != null)
                {
                    instances[i].StopBgm_Immediate();
                }
            }
        }
        else
        {
            PlayerPrefs.SetInt("BGM_MUTE", 0);

            // Unmuting resumes the last recorded track on each instance; PlayBgm returns at once
            // if none was ever played.
            for (int i = 0; i < instances.Count; ++i)
            {
                if (instances[i] != null)
                {
                    instances[i].PlayLastBgm();
                }
            }
        }
    }
    public static bool GetMuteBgm()
    {
        if (PlayerPrefs.HasKey("BGM_MUTE") == true)
        {
            if (PlayerPrefs.GetInt("BGM_MUTE") > 0)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region const Value
    /// <summary>
    /// Each play call writes these values to the source, overriding any earlier SetVolumeBGM value.
    /// </summary>
    public const float BASE_VOLUME_BGM = 0.4f;
    public const float BASE_VOLUME_SOUND = 0.85f;
	#endregion

	#region Script Variable

    // 오디오 소스 오브젝트
    public GameObject soundSourceObject;
    // BGM 오디오 소스
    public AudioSource bgmSource;
    // 사운드 오디오 소스 리스트
    public List<AudioSource> soundSource;

    public Dictionary<string, AudioClip> bgmDic = new Dictionary<string, AudioClip>();

    public List<AudioClip> soundList = new List<AudioClip>();
    /// <summary>
    /// Maps an effect name to an index into soundList; both are rebuilt from the AudioData objects
    /// in Init.
    /// </summary>
    public Dictionary<string, int> soundDic = new Dictionary<string, int>();

    public List<AudioData> audioDatas = new List<AudioData>();
    private Dictionary<string, List<string>> randomSoundNames = new Dictionary<string, List<string>>();


    /// <summary>
    /// Static, so the 0.05 second repeat guard in PlaySound applies across all managers, not per
    /// instance.
    /// </summary>
    private static float lastPlayedSoundTime = 0.0f;
    private static string lastPlayedSound = null;


    /// <summary>
    /// Pool slot the next effect will use; SetNextSoundIndex wraps it back to zero.
    /// </summary>
    private int _soundSourceIndex = 0;
    private string lastPlayedBgmName = null;

    private string playingLoopSound = null;
    private AudioSource playingLoopAudioSource = null;
    /// <summary>
    /// Realtime after which the source holding the loop may be taken over by an ordinary effect.
    /// </summary>
    private float playingLoopSoundLimitTime = 0.0f;
    #endregion

    #region Script Functions

    private AudioClip bgmAudioClip = null;

    public void PlayLastBgm()
    {
        PlayBgm(lastPlayedBgmName);
    }

    public void PlayBgm(string bgmName_p)
    {
        if (string.IsNullOrEmpty(bgmName_p) || (bgmDic.ContainsKey(bgmName_p) == false))
        {
            return;
        }
        // Cancels a fade started by StopBgm, which would otherwise keep lowering the volume of the
        // new track.
        StopCoroutine("FadeOutBgm");
        
        // A different name destroys the old copy so a fresh one is made below; the same name
        // reuses the existing copy.
        if (string.IsNullOrEmpty(lastPlayedBgmName) == false && lastPlayedBgmName.Equals(bgmName_p) == false)
        {
            ClearBgmAudioClip();
        }

        if (bgmAudioClip == null)
        {
            bgmAudioClip = Instantiate(bgmDic[bgmName_p]);
        }

        // Recorded even while muted, so unmuting later resumes this track.
        lastPlayedBgmName = bgmName_p;
        
        bgmSource.Stop();

        if (GetMuteBgm())
        {
            return;
        }

        bgmSource.mute = false;
        bgmSource.volume = BASE_VOLUME_BGM;
        bgmSource.clip = bgmAudioClip;
        bgmSource.loop = true;
        bgmSource.Play();
    }

    /// <summary>
    /// Destroys only the instantiated copy; the clip held in bgmDic is left in place.
    /// </summary>
    private void ClearBgmAudioClip()
    {
        if (bgmAudioClip != null)
        {
            Destroy(bgmAudioClip);
            bgmAudioClip = null;
        }
    }

	public void StopBgm()
	{
		// Starts the fade by its string name, which is what allows PlayBgm to stop it with
		// StopCoroutine by name.
		StartCoroutine("FadeOutBgm");
	}
    public void StopBgm_Immediate()
    {
        ClearBgmAudioClip();
        bgmSource.Stop();
    }

    public void PlaySound(string soundName_p)
    {
        PlaySound(soundName_p, false);
    }
    public void PlayLoopSound(string soundName_p)
    {
        PlaySound(soundName_p, true);
    }

    public void PlayRandomSound(string randomSoundName_p)
    {
        if (string.IsNullOrEmpty(randomSoundName_p) == false &&
            randomSoundNames.ContainsKey(randomSoundName_p) == true)
        {
            // The integer overload of Random.Range excludes its upper bound, so any member of the
            // group can be picked.
            string soundName = randomSoundNames[randomSoundName_p][UnityEngine.Random.Range(0, randomSoundNames[randomSoundName_p].Count)];
            PlaySound(soundName);
        }
    }

    private void PlaySound(string soundName_p, bool isLoop = false)
    {
        if (string.IsNullOrEmpty(soundName_p) || GetMuteSound())
        {
            return;
        }

        if (soundDic.ContainsKey(soundName_p) == false)
        {
            return;
        }

        // Example: the same name played at 10.00 and again at 10.04 seconds is dropped, while a
        // call at 10.06 plays.
        if (lastPlayedSound == soundName_p && Time.realtimeSinceStartup <= lastPlayedSoundTime + 0.05f)
        {
            return;
        }

        // Only one loop is tracked, so starting a new loop stops the previous one first.
        if (isLoop && playingLoopSound != null)
        {
            StopLoopSound();
        }
       

        lastPlayedSound = soundName_p;
        lastPlayedSoundTime = Time.realtimeSinceStartup;        

        // When rotation reaches the source holding the loop, that source is skipped; the loop is
        // also stopped once it has run past its limit.
        if (GetSoundSource() == playingLoopAudioSource)
        {
            SetNextSoundIndex();

            if (Time.realtimeSinceStartup > playingLoopSoundLimitTime)
            {
                StopLoopSound();
            }
        }

        GetSoundSource().mute = false;
        GetSoundSource().loop = isLoop;
        GetSoundSource().volume = BASE_VOLUME_SOUND;
        // GetSound returns null when the stored index falls outside soundList, so the source is
        // left with no clip.
        GetSoundSource().clip = GetSound(soundName_p);
        GetSoundSource().Play();

        if (isLoop)
        {
            playingLoopAudioSource = GetSoundSource();
            playingLoopSound = soundName_p;
            // The loop may be taken over 30 seconds after it started.
            playingLoopSoundLimitTime = lastPlayedSoundTime + 30.0f;
        }

        // Advancing after every play means that once the pool wraps, a new effect cuts off
        // whatever the reused source was playing.
        SetNextSoundIndex();
    }

    /// <summary>
    /// Plays by index without the repeat guard or loop tracking, and it does not set the volume, so
    /// the source keeps its last volume.
    /// </summary>
    public void PlaySound(int soundIndex_p)
    {
        if(this.soundList.Count <= soundIndex_p || GetMuteSound())
        {
            return;
        }

        GetSoundSource().mute = false;
        GetSoundSource().loop = false;
        GetSoundSource().clip = this.soundList[soundIndex_p];
        GetSoundSource().Play();

        SetNextSoundIndex();
    }

    public bool IsLoopSoundPlaying(string soundName_p)
    {
        // With a null argument this returns true whenever no loop is tracked.
        return playingLoopSound == soundName_p;
    }

    public void StopLoopSound()
    {
        if (playingLoopAudioSource != null)
        {
            playingLoopAudioSource.Stop();
            playingLoopAudioSource = null;
            playingLoopSound = null;
            playingLoopSoundLimitTime = 0;            
        }
    }

    public void StopAllSound()
    {
        for (int i = 0; i < this.soundSource.Count; ++i)
        {
            this.soundSource[i].Stop();
        }
    }

    public void StopSound(string soundName_p)
    {
        if (string.IsNullOrEmpty(soundName_p))
        {
            return;
        }

        // Stops only the first source whose clip matches; other sources playing the same clip
        // carry on.
        for (int i = 0; i < this.soundSource.Count; ++i)
        {
            if (this.soundSource[i].clip == GetSound(soundName_p))
            {
                this.soundSource[i].Stop();
                break;
            }
        }
    }

    private AudioClip GetSound(string soundName_p)
    {        
        if (soundDic.ContainsKey(soundName_p) && soundList.Count > soundDic[soundName_p])
        {
            return soundList[soundDic[soundName_p]];
        }

        return null;
    }

    public AudioSource GetSoundSource()
    {
        return soundSource[_soundSourceIndex];
    }
    private void SetNextSoundIndex()
    {
        ++_soundSourceIndex;

        if (_soundSourceIndex >= soundSource.Count)
        {
            _soundSourceIndex = 0;
        }
    }

    /// <summary>
    /// Clears and rebuilds all lookups from audioDatas, so it must run again after LoadAudioData
    /// adds entries before their clips can be played.
    /// </summary>
    public void Init()
    {
        bgmDic.Clear();
        soundList.Clear();
        soundDic.Clear();

        for (int i = 0; i < audioDatas.Count; ++i)
        {
            audioDatas[i].SumBgmDatas(ref bgmDic);
            audioDatas[i].SumSoundDatas(ref soundList, ref soundDic);
        }


        randomSoundNames.Clear();
        List<string> tempSoundNames = new List<string>();
        foreach (string k in soundDic.Keys)
        {
            // Names ending in "_1" start a random group; for example "hit_1", "hit_2" and "hit_3"
            // form group "hit" with all three members.
            if (k.Substring(k.Length - 2) == "_1")
            {
                randomSoundNames.Add(k.Substring(0, k.Length - 2), new List<string>());
            }
            tempSoundNames.Add(k);
        }
        foreach (string k in randomSoundNames.Keys)
        {
            for (int i = tempSoundNames.Count - 1; i >= 0; --i)
            {
                // The length check limits groups to a single trailing character, so "hit_10" does
                // not join "hit"; removing matches keeps a name in at most one group.
                if (tempSoundNames[i].Contains(k) && tempSoundNames[i].Length == k.Length + 2)
                {
                    randomSoundNames[k].Add(tempSoundNames[i]); 
                    tempSoundNames.RemoveAt(i);
                }
            }
        }
    }


    /// <summary>
    /// Each AudioData that loads is parented under this object and reset in position and scale;
    /// entries that fail to load are skipped.
    /// </summary>
    public void LoadAudioData(List<string> downloadAudioList)
    {
        for(int i=0; i< downloadAudioList.Count; i++)
        {
            AudioData loadAudioData = ResourceManager.instance.GetAssetResource<AudioData>(downloadAudioList[i], false);
            if (loadAudioData != null)
            {                
                loadAudioData.transform.parent = this.transform;
                loadAudioData.transform.localPosition = Vector3.zero;
                loadAudioData.transform.localScale = GamePlay.vec3One;
                audioDatas.Add(loadAudioData);
            }
        }
    }

    public IEnumerator FadeOutBgm()
	{

		// Lowers the volume by 0.05 every 0.1 seconds; from the base 0.4 this takes about seven
		// steps, roughly 0.7 seconds.
		while (this.bgmSource.volume > 0.05f)
		{
			this.bgmSource.volume -= 0.05f;
			yield return new WaitForSeconds(0.1f);
		}
        ClearBgmAudioClip();
		this.bgmSource.Stop();
	}

	/// <summary>
	/// This value lasts only until the next PlayBgm, which resets the volume to BASE_VOLUME_BGM.
	/// </summary>
	public void SetVolumeBGM(float volume_p = 0.4f)
	{
		this.bgmSource.volume = volume_p;
	}

	#endregion
}
