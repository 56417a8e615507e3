/*
 * Loads audio clips by name and plays them on this object's AudioSource: one looping background
 * track, with one-shot effects layered over it. A name is first looked up under the SoundEffect
 * folder through Resources. If that finds nothing, ResourcesLoader is used with a LoadAudioData
 * wrapper that pulls the .mp3 asset out of the loaded bundle. Both volumes are static and are
 * recomputed from the "IsOpen" player preference on each string-based play call.
 */
using System;
using UnityEngine;
using System.Collections;

public class AudioManager : GeneralWnd<AudioManager>
{
    public const string BGMPath = "SoundEffect";
    public const string SoundPath = "SoundEffect";

    private string CurrentBGM = string.Empty;

    /// <summary>
    /// Carries the asset path and the caller's callback into ResourcesLoader's one-argument
    /// callback; Action expects the loaded object to be an AssetBundle holding an asset named path
    /// plus ".mp3".
    /// </summary>
    public class LoadAudioData
    {
        readonly Action<AudioClip> m_CallBack;
        readonly string m_pPath;

        public LoadAudioData(string pPath, Action<AudioClip> callBack)
        {
            m_CallBack = callBack;
            m_pPath = pPath;
        }

        /// <summary>
        /// LoadAudio Call by  += delLoadCallBack
        /// </summary>
        public void Action(UnityEngine.Object obj)
        {
            AssetBundle aBundle = (obj as AssetBundle);
            m_CallBack.Invoke(aBundle.LoadAsset(m_pPath + ".mp3") as AudioClip);
        }
    }

    protected override void Awake()
    {
        g_Self = this;
    }

    new public AudioSource audio
    {
        get
        {
            // Looks up the AudioSource once and caches it; the setter can replace it.
            if (m_audio == null)
            {
                m_audio = GetComponent<AudioSource>();
            }
            return m_audio;
        }
        set { m_audio = value; }
    }


    private static float g_fBGMValue = 0.75f;
    private static float g_fSoundValue = 0.75f;

    /// <summary>
    /// 播放BGM
    /// </summary>
    /// <param name="pName">BGM名</param>
    public void PlayBGM(string pName)
    {
        // A repeat of the track already recorded is ignored, so calling PlayBGM("Title") twice
        // does not restart it.
        if (CurrentBGM.Equals(pName))
            return;
        CurrentBGM = pName;
        // An IsOpen value of 0 gives volume 0.75; any other value mutes it to 0.
        g_fBGMValue = PlayerPrefs.GetInt("IsOpen", 0) == 0 ? 0.75f : 0;
        LoadAudio(BGMPath + "/", pName, PlayBGM);
    }

    /// <summary>
    /// 播放聲音
    /// </summary>
    /// <param name="pName">聲音名</param>
    public void PlaySound(string pName)
    {
        g_fSoundValue = PlayerPrefs.GetInt("IsOpen", 0) == 0 ? 0.75f : 0;
        LoadAudio(SoundPath + "/", pName, PlaySound);
    }

    public void PlaySound(string pName, float DelayTime)
    {
        Countdown.Set(gameObject, DelayTime, () =>
         {
             PlaySound(pName);
         });
    }

    public override void PlaySound(AudioClip ac)
    {
        // PlayOneShot leaves the looping clip in place, so effects overlap the background track.
        audio.PlayOneShot(ac, g_fSoundValue);
    }

    public override void PlayBGM(AudioClip ac)
    {
        audio.volume = g_fBGMValue;
        audio.clip = ac;
        audio.loop = true;
        audio.Play();
    }

    IEnumerator PlaySoundInCoroutine(AudioClip ac)
    {
        GameObject go = new GameObject();
        go.transform.parent = transform;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = ac;
        source.volume = g_fSoundValue;
        source.Play();
        while (source.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        DestroyImmediate(go);
    }

    /// <summary>
    /// 載入聲音
    /// </summary>
    /// <param name="pPrefabName">聲音名</param>
    /// <param name="callBack">成功後Call呼叫</param>
    public void LoadAudio(string pPath, string pPrefabName, Action<AudioClip> callBack, bool IsUseFolder = false)
    {
        // With IsUseFolder, "Hit" under "SoundEffect/" becomes "SoundEffect/Hit/Hit"; otherwise it
        // is "SoundEffect/Hit".
        string aLoadPath = pPath + pPrefabName + (IsUseFolder ? "/" + pPrefabName : string.Empty);
        AudioClip aAudioClip = Resources.Load(aLoadPath, typeof(AudioClip)) as AudioClip;
        if (aAudioClip == null)
        {
            // The bundle is requested by path plus name without the folder suffix, while the asset
            // inside is looked up by the full load path.
            ResourcesLoader.Load(pPath + pPrefabName, new ResourcesLoader.delLoadCallBack(new LoadAudioData(aLoadPath, callBack).Action));
        }
        else
        {
            callBack(aAudioClip);
        }
    }
}
