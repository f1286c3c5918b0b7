/*
 * Plays game audio through one persistent ESoundManager component that owns five AudioSources:
 * looping BGM, one-shot effects, a one-shot jingle that pauses BGM, voice, and a looping effect.
 * Callers pass a sound info number. Play looks up the DataFormSound row, and GetAudioClip loads
 * the clip from the "sound" asset bundle or falls back to Resources. PlayClip then routes the clip
 * to a source by type, honouring the BGM and effect on/off flags. A static stack of BGM info
 * numbers lets a caller save the current BGM and later restore it with PlayBGMWithStack.
 * cButtonSoundManager, created in Awake, picks a per-button click sound and plays it through the
 * same Play path, and cSingleton is a generic lazy singleton for types without public
 * constructors.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Lazily creates one T per closed generic type. T must have no public constructor, because
/// GetConstructors() without flags returns public instance constructors and any hit throws
/// InvalidOperationException on first access.
/// </summary>
public class cSingleton<T> where T : class
{
    private static object _syncobj = new object();
    /// <summary>
    /// volatile so the unlocked null check in Instance sees a fully published reference written by
    /// another thread.
    /// </summary>
    private static volatile T _instance = null;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                CreateInstance();
            }

            return _instance;
        }
    }

    private static void CreateInstance()
    {
        lock (_syncobj)
        {
            // The second check inside the lock stops two threads that both saw null from creating
            // two instances.
            if (_instance == null)
            {
                var t = typeof(T);
                var ctors = t.GetConstructors();

                if (ctors.Length > 0)
                {
                    throw new InvalidOperationException(String.Format("{0} has at least one accesible ctor making it impossible to enforce singleton behaviour",
                        t.Name));
                }

                // The true argument lets Activator call a non-public parameterless constructor; a
                // T without one fails here.
                _instance = (T)Activator.CreateInstance(t, true);
            }
        }
    }
}

public class ESoundManager : MonoBehaviour
{
    public enum ESoundType
    {
        BGM = 1,
        EFFECT = 2,
        EFFECT_BGM = 3,
        VOICE = 4,
        EFFECT_LOOP = 5,
    }

    private const string PATH = "sound";
    public const int STOP_BGM_INFO_NO = -100;

    private static ESoundManager _instance = null;

    /// <summary>
    /// Reuses the scene object named "SoundManager", creating it when missing, then reuses or adds
    /// the ESoundManager component on it, so the manager works even when nothing was placed in the
    /// scene.
    /// </summary>
    public static ESoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // "SoundManager" 하이라키에 GameObject가 있는지 찾는다
                GameObject singletonObject = GameObject.Find("SoundManager");

                if (singletonObject == null)
                {
                    singletonObject = new GameObject("SoundManager");
                }

                _instance = singletonObject.GetComponent<ESoundManager>();

                if (_instance == null)
                {
                    _instance = singletonObject.AddComponent<ESoundManager>();
                }
            }

            // 싱글톤 인스턴스 반환
            return _instance;
        }
    }

    /// <summary>
    /// Destroys the cached component and then the one found on the "SoundManager" object; only the
    /// components are destroyed, not the GameObject.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (_instance != null)
        {
            Destroy(_instance);
        }

        _instance = null;

        // "SoundManager" 하이라키에 GameObject가 있는지 찾는다
        GameObject singletonObject = GameObject.Find("SoundManager");

        if (singletonObject != null)
        {
            _instance = singletonObject.GetComponent<ESoundManager>();

            if (_instance != null)
            {
                Destroy(_instance);
            }
        }
    }

    /// <summary>
    /// Created in Awake; its constructor registers the button-sound callback with cDelegateManager.
    /// </summary>
    private cButtonSoundManager mButtonSoundManager;

    private AudioSource mBgmSource;
    private AudioSource mEffectSource;
    private AudioSource mEffectBGMSource;
    private AudioSource mVoiceSource;
    private AudioSource mEffectLoopSource;
    /// <summary>
    /// Neither volume update writes to this source, so it keeps the 0.8 volume set in Awake unless
    /// a caller changes it through this property.
    /// </summary>
    public AudioSource EffectLoopSource { get { return mEffectLoopSource; } }

    /// <summary>
    /// Set only by Play(int, bool), so it holds the last clip played with its table type, whatever
    /// that type is; the typed overload and playEx leave it unchanged.
    /// </summary>
    private AudioClip mCurrentClip;
    public AudioClip CurrentClip { get { return mCurrentClip; } }

    /// <summary>
    /// Read from prefs in Awake; these flags gate starting playback, not loading.
    /// </summary>
    private bool is_bgm_on = true;
    private bool is_effect_on = true;
    public bool IsBgmOn { get { return is_bgm_on; } }
    public bool IsEffectOn { get { return is_effect_on; } }

    /// <summary>
    /// 재생중인 사운드 인포
    /// Effect는 CurrentBGMInfoNo 변수가 바뀌지 않도록 설계해서 별도로 가지고 있음
    /// Effect를 재생했던 Sound Info 번호로 BGM이 다시 재생되는 경우를 처리하기 위함.
    /// </summary>
    private int mCurrentPlaySoundInfoNo = -1;

    /// <summary>
    /// 재생중인 BGM Info
    /// </summary>
    private int mCurrentBGMInfoNo = -1;
    /// <summary>
    /// -1 means no BGM. STOP_BGM_INFO_NO resets it to -1, and only values above 0 are pushed onto
    /// gBGMStack.
    /// </summary>
    public int CurrentBGMInfoNo { get { return mCurrentBGMInfoNo; } }

    /// <summary>
    /// Filled by LoadAudioClip and read by GetAudioClip(string), keyed by the exact name passed in,
    /// including any ".unity3d" suffix.
    /// </summary>
    private Dictionary<string, AudioClip> mAudioClipDict = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Fetched for the "sound" path on the first GetAudioClip(name, extention, type) call;
    /// LoadAudioClip does nothing until that has happened.
    /// </summary>
    private AssetBundleOperation m_soundLoader;

    /// <summary>
    /// Last applied volumes; tweens start from these values.
    /// </summary>
    private float mBGMVolume = 1.0f;
    private float mEffectVolume = 1.0f;
    public float BGMVolume { get { return mBGMVolume; } }
    public float EffectVolume { get { return mEffectVolume;  } }

    /// <summary>
    /// Static, so the BGM history is shared by every ESoundManager and outlives any one component.
    /// </summary>
    static Stack<int> gBGMStack = new Stack<int>();

    void Awake()
    {
        // Keeps the sources, listener and cached state across scene loads so BGM carries on
        // between scenes.
        DontDestroyOnLoad(gameObject);

        // BGM은 같은 소스 재생
        mBgmSource = gameObject.AddComponent<AudioSource>();
        mBgmSource.volume = 0.7f;
        mBgmSource.playOnAwake = false;
        mBgmSource.loop = true;

        // 이펙트 사운드는 각각 다른 소스에서 재생
        mEffectSource = gameObject.AddComponent<AudioSource>();
        mEffectSource.playOnAwake = false;
        mEffectSource.loop = false;

        mEffectBGMSource = gameObject.AddComponent<AudioSource>();
        mEffectBGMSource.volume = 0.7f;
        mEffectBGMSource.playOnAwake = false;
        mEffectBGMSource.loop = false;

        mVoiceSource = gameObject.AddComponent<AudioSource>();
        mVoiceSource.volume = 0.8f;
        mVoiceSource.playOnAwake = false;
        mVoiceSource.loop = false;

        mEffectLoopSource = gameObject.AddComponent<AudioSource>();
        mEffectLoopSource.volume = 0.8f;
        mEffectLoopSource.playOnAwake = false;
        mEffectLoopSource.loop = true;

        gameObject.AddComponent<AudioListener>();

        // A stored 1, which is also the default when unset, means on; any other value means off.
        is_bgm_on = cCustomPrefs.GetInt(PlayerPrefsString.GetBGM(), 1) == 1;
        is_effect_on = cCustomPrefs.GetInt(PlayerPrefsString.GetSound(), 1) == 1;

        mButtonSoundManager = new cButtonSoundManager();

        // Applying the stored volumes here overwrites the 0.7 and 0.8 set above for the BGM,
        // effect-BGM, effect and voice sources.
        BGMVolumeChangeUpdate(cCustomPrefs.GetFloat(PlayerPrefsString.GetBGMVolume(), 1.0f));
        EffectVolumeChangeUpdate(cCustomPrefs.GetFloat(PlayerPrefsString.GetSoundVolume(), 1.0f));
    }

    /// <summary>
    /// An unknown scene name returns early and leaves the current BGM untouched.
    /// </summary>
    public void PlayBGMWithSceneName(string scene_name)
    {
        DataFormSceneSound form = GameData.Instance.mSceneSound.Get(scene_name);
        if (form == null)
        {
            return;
        }

        Play(form.sound_info_no);
    }

    /// <summary>
    /// Plays a sound using the type stored in the sound table. STOP_BGM_INFO_NO clears the BGM clip
    /// and current BGM number, first pushing the old number when asked. An unknown info number or
    /// an unloadable clip returns without changing any state.
    /// </summary>
    public void Play(int info_no, bool is_push_stack = false)
    {
        if (info_no == ESoundManager.STOP_BGM_INFO_NO)
        {
            if (is_push_stack && mCurrentBGMInfoNo > 0)
            {
                ESoundManager.gBGMStack.Push(mCurrentBGMInfoNo);
            }

            mCurrentBGMInfoNo = -1;
            mBgmSource.clip = null;
            return;
        }

        DataFormSound form = GameData.Instance.mSound.Get(info_no);
        if (form == null)
        {
            return;
        }


        AudioClip clip = GetAudioClip(form.name, form.extention, (ESoundType)form.type);

        if (clip == null)
        {
            return;
        }


        mCurrentClip = clip;
        // Must be set before PlayClip, because the BGM branch copies it into mCurrentBGMInfoNo.
        mCurrentPlaySoundInfoNo = info_no;

        PlayClip(clip, (ESoundType)form.type, is_push_stack);
    }

    /// <summary>
    /// The caller's type overrides the table type, e.g. to play a BGM row as a one-shot effect.
    /// Here the stop value never pushes the old BGM.
    /// </summary>
    public void Play(int info_no, ESoundType type, bool is_push_stack = false)
    {
        if (info_no == ESoundManager.STOP_BGM_INFO_NO)
        {
            mCurrentBGMInfoNo = -1;
            mBgmSource.clip = null;
            return;
        }

        DataFormSound form = GameData.Instance.mSound.Get(info_no);
        if (form == null)
        {
            return;
        }

        AudioClip clip = GetAudioClip(form.name, form.extention, type);

        if (clip == null)
            return;
        mCurrentPlaySoundInfoNo = info_no;

        PlayClip(clip, type, is_push_stack);
    }

    /// <summary>
    /// Plays a clip named directly rather than through the sound table. info_no is recorded so that
    /// a BGM type can set the current BGM number, and is_push_stack stays at its false default.
    /// </summary>
    public void playEx(int info_no, string name, string extention, ESoundType type)
    {
        AudioClip clip = GetAudioClip(name, extention, type);

        if (clip == null)
        {
            return;
        }

        mCurrentPlaySoundInfoNo = info_no;

        PlayClip(clip, type);
    }


    /// <summary>
    /// BGM Stack에 현재 BGM을 추가한다
    /// </summary>
    public void PushCurrentBGM()
    {
        if (mCurrentBGMInfoNo > 0)
        {
            ESoundManager.gBGMStack.Push(mCurrentBGMInfoNo);
        }
    }

    /// <summary>
    /// After the clip is cleared, ResumeBGM or SetBgm(true) has nothing to play until PlayClip
    /// assigns a new BGM.
    /// </summary>
    public void StopBgm()
    {
        mBgmSource.Stop();
        mBgmSource.clip = null;
    }

    public void PauseBGM()
    {
        mBgmSource.Pause();
    }

    public void ResumeBGM()
    {
        // Nothing happens while BGM is switched off.
        if(is_bgm_on)
            mBgmSource.Play();
    }

    public void StopEffectSound()
    {
        mEffectSource.Stop();
        mEffectSource.clip = null;
    }

    /// <summary>
    /// 루프되는 효과사운드 끄기
    /// </summary>
    public void StopEffectLoopSound()
    {
        mEffectLoopSource.Stop();
        mEffectLoopSource.clip = null;
    }

    /// <summary>
    /// With is_auto_play false only the flag changes, and the source keeps its state until the next
    /// PlayClip or ResumeBGM reads the flag.
    /// </summary>
    public void SetBgm(bool on, bool is_auto_play = true)
    {
        is_bgm_on = on;
        if (on)
        {
            if (is_auto_play)
            {
                mBgmSource.Play();
            }
        }
        else
        {
            if (is_auto_play)
            {
                mBgmSource.Stop();
            }
        }
    }

    /// <summary>
    /// Only updates the flag; voice or loop sounds already playing are not stopped.
    /// </summary>
    public void SetSound(bool on)
    {
        is_effect_on = on;
    }

    public void UnloadAllLoader()
    {
    }

    /// <summary>
    /// Asks the sound bundle for bundle file_name and asset "." + extention, then falls back to
    /// Resources at "Sound/" + file_name; the type argument is unused. For example, "click" with
    /// "wav" tries LoadAssetBundle("click", ".wav", true), then Resources.Load("Sound/click"). A
    /// null or empty name returns null before any loading.
    /// </summary>
    public AudioClip GetAudioClip(string file_name, string extention, ESoundType type)
    {
        if (string.IsNullOrEmpty(file_name))
        {
            return null;
        }

        AudioClip clip = null;

        string bundleName = file_name;
        string assetName = "." + extention;

        // While the loader stays null, it is fetched again on every call.
        if (m_soundLoader == null)
        {
            m_soundLoader = AssetBundleManager.Instance.GetAssetBundleOperation(PATH);
        }

        if (m_soundLoader != null)
        {
            clip = m_soundLoader.LoadAssetBundle<AudioClip>(bundleName, assetName, true);
        }

        if (clip == null)
        {
            clip = Resources.Load("Sound/" + file_name) as AudioClip;
        }
        return clip;
    }

    /// <summary>
    /// The BGM branch takes its info number from mCurrentPlaySoundInfoNo, so a direct caller
    /// records whatever number was stored last.
    /// </summary>
    public void PlayClip(AudioClip clip, ESoundType type, bool is_push_stack = false)
    {
        if (clip == null)
        {
            return;
        }

        switch (type)
        {
            case ESoundType.BGM:
                {
                    // Pushing before overwriting keeps the previous BGM restorable; numbers of 0
                    // or below, including -1 for none, are not pushed.
                    if (is_push_stack && mCurrentBGMInfoNo > 0)
                    {
                        ESoundManager.gBGMStack.Push(mCurrentBGMInfoNo);
                    }

                    mCurrentBGMInfoNo = mCurrentPlaySoundInfoNo;

                    // A same-named clip that is already playing is left alone, so re-requesting
                    // the current BGM does not restart it. The clip is assigned even while BGM is
                    // off, so a later SetBgm(true) plays it.
                    if (mBgmSource.clip == null || mBgmSource.clip.name != clip.name || !mBgmSource.isPlaying)
                    {
                        mBgmSource.clip = clip;

                        if (is_bgm_on)
                        {
                            mBgmSource.Play();
                        }
                    }
                }
                break;
            case ESoundManager.ESoundType.EFFECT:
                if (is_effect_on)
                {
                    // PlayOneShot lets several effects overlap on one source.
                    mEffectSource.PlayOneShot(clip);
                }
                break;
            case ESoundManager.ESoundType.EFFECT_BGM:
                {
                    // Gated by the BGM flag, not the effect flag. BGM is paused for the jingle and
                    // PlayBGMDelay runs after clip.length seconds, so a 2.5 s clip brings BGM back
                    // 2.5 s later.
                    if (is_bgm_on)
                    {
                        mBgmSource.Pause();
                        mEffectBGMSource.PlayOneShot(clip);
                        Invoke("PlayBGMDelay", clip.length);
                    }
                }
                break;
            case ESoundManager.ESoundType.VOICE:
                {
                    // Assigned even while effects are off, so only playback is suppressed.
                    mVoiceSource.clip = clip;
                    if (is_effect_on)
                    {
                        mVoiceSource.Play();
                    }
                }
                break;
            case ESoundManager.ESoundType.EFFECT_LOOP:
                {
                    if (is_effect_on)
                    {
                        mEffectLoopSource.clip = clip;
                        mEffectLoopSource.Play();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Plays the popped number without pushing, so a restore does not re-add the track being
    /// replaced; an empty stack does nothing.
    /// </summary>
    public void PlayBGMWithStack()
    {
        if (ESoundManager.gBGMStack.Count <= 0)
        {
            return;
        }

        int info_no = ESoundManager.gBGMStack.Pop();
        Play(info_no);
    }

    /// <summary>
    /// Invoked by name from the EFFECT_BGM branch, so renaming it breaks that call. It starts BGM
    /// without checking is_bgm_on when it fires.
    /// </summary>
    void PlayBGMDelay()
    {
        mBgmSource.Play();
    }

    /// <summary>
    /// 특정 시간 동안 BGM, Effect를 천천히 변경한다.
    /// </summary>
    public void VolumeChange(float val, float time)
    {
        BGMVolumeChange(val, time);
        EffectVolumeChange(val, time);
    }

    /// <summary>
    /// Applies BGM and effect volumes immediately, each with its own value.
    /// </summary>
    public void VolumeChange2(float val1, float val2)
    {
        BGMVolumeChange(val1, 0);
        EffectVolumeChange(val2, 0);
    }

    void VolumeChangeUpdate(float v)
    {
        BGMVolumeChangeUpdate(v);
        EffectVolumeChangeUpdate(v);
    }

    /// <summary>
    /// The effect-BGM source follows the BGM volume, so jingles match background music.
    /// </summary>
    void BGMVolumeChangeUpdate(float v)
    {
        mBgmSource.volume = v;
        mEffectBGMSource.volume = v;

        mBGMVolume = v;
    }

    /// <summary>
    /// Voice shares the effect volume.
    /// </summary>
    void EffectVolumeChangeUpdate(float v)
    {
        mEffectSource.volume = v;
        mVoiceSource.volume = v;

        mEffectVolume = v;
    }

    /// <summary>
    /// Writes the target to prefs at once, before any tween reaches it. With time above 0, iTween
    /// animates from mBGMVolume to val and calls BGMVolumeChangeUpdate by name on this GameObject
    /// on each update, so the method name must stay in step with this string.
    /// </summary>
    public void BGMVolumeChange(float val, float time, bool save = false)
    {
        cCustomPrefs.SetFloat(PlayerPrefsString.GetBGMVolume(), val, false);

        if (time <= 0)
        {
            BGMVolumeChangeUpdate(val);
        }
        else
        {
            iTween.ValueTo(gameObject, iTween.Hash(
               "from", mBGMVolume,
               "to", val,
               "time", time,
               "onupdate", "BGMVolumeChangeUpdate"
           ));
        }
    }

    /// <summary>
    /// Same pattern for effects; iTween calls EffectVolumeChangeUpdate by name.
    /// </summary>
    public void EffectVolumeChange(float val, float time, bool save = false)
    {
        cCustomPrefs.SetFloat(PlayerPrefsString.GetSoundVolume(), val, false);

        if (time <= 0)
        {
            EffectVolumeChangeUpdate(val);
        }
        else
        {
            iTween.ValueTo(gameObject, iTween.Hash(
               "from", mEffectVolume,
               "to", val,
               "time", time,
               "onupdate", "EffectVolumeChangeUpdate"
           ));
        }
    }



    public void InitAudioClip()
    {
        mAudioClipDict.Clear();
    }

    /// <summary>
    /// Caches a bundle clip under sound_name and skips names already cached. The name is split
    /// after removing ".unity3d": "voice.ogg.unity3d" gives "voice.ogg", then asset name "voice"
    /// and extension ".ogg". Nothing is cached if the loader has not been fetched yet or the load
    /// fails.
    /// </summary>
    public void LoadAudioClip(string sound_name)
    {
        if (mAudioClipDict.ContainsKey(sound_name))
        {
            return;
        }

        string bundleName = sound_name.Replace(".unity3d", string.Empty);
        string assetName = Path.GetFileNameWithoutExtension(bundleName);
        string extention = Path.GetExtension(bundleName);
        if (m_soundLoader == null )
        {
            return;
        }

        AudioClip clip = m_soundLoader.LoadAssetBundle<AudioClip>(assetName, extention, true);
   
        if (clip == null) 
        {
            return;
        }

        if (clip != null)
        {
            mAudioClipDict.Add(sound_name, clip);
        }
    }

    /// <summary>
    /// Reads the cache only and never loads, so names not first passed to LoadAudioClip return
    /// null.
    /// </summary>
    public AudioClip GetAudioClip(string sound_name)
    {
        if (sound_name.Contains("Sound_CG_1139_v_Skill2.ogg"))
        {
            if(mAudioClipDict.ContainsKey(sound_name))
            {
                return mAudioClipDict[sound_name];
            }
        }

        if (!mAudioClipDict.ContainsKey(sound_name))
        {
            return null;
        }

        return mAudioClipDict[sound_name];
    }
}

/// <summary>
/// Chooses a click sound for a button event: a row matching both the button name and its owning
/// scene or popup, otherwise the "default_button_sound_info_no" constant.
/// </summary>
public class cButtonSoundManager
{
    public const string EVENT_NOTIFY_KEY = "event_notify";

    public cButtonSoundManager()
    {
        // Each instance adds its own callback under EVENT_NOTIFY_KEY.
        cDelegateManager.Instance.AddDelegate(EVENT_NOTIFY_KEY, EventNotifyCallback);
    }

    private void EventNotifyCallback(params object[] param)
    {
        // Expects the clicked GameObject as the first argument; anything else casts to null and is
        // ignored in EventNotify.
        if (param == null || param.Length == 0)
        {
            return;
        }

        EventNotify(param[0] as GameObject);
    }

    /// <summary>
    /// UIButtonMessage를 가지고 있지 않는 객체들은 사운드를 재생하지 않는다.
    /// </summary>
    private bool IsNoSoundObject(GameObject obj)
    {
        UIButtonMessage msg = obj.GetComponent<UIButtonMessage>();

        return msg == null;
    }

    private void EventNotify(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        if (IsNoSoundObject(obj))
        {
            return;
        }

        // Rows are looked up by object name, so same-named buttons on different screens are told
        // apart only by parent_name.
        List<DataFormButtonSound> resultList = GameData.Instance.mButtonSound.Get(obj.name);
        if (resultList.Count == 0)
        {
            ESoundManager.Instance.Play(cDataUtil.GetConstant("default_button_sound_info_no"), false);
            return;
        }

        string parentName = GetParentName(obj);
        if (string.IsNullOrEmpty(parentName))
        {
            ESoundManager.Instance.Play(cDataUtil.GetConstant("default_button_sound_info_no"), false);
            return;
        }


        // The first row whose parent_name matches wins.
        for (int i = 0; i < resultList.Count; ++i)
        {
            if (resultList[i].parent_name == parentName)
            {
                // false is is_push_stack; the sound type comes from the sound table.
                ESoundManager.Instance.Play(resultList[i].sound_info_no, false);
                return;
            }
        }

        ESoundManager.Instance.Play(cDataUtil.GetConstant("default_button_sound_info_no"), false);
    }

    /// <summary>
    /// GameObject에 SceneManager가 있으면 SceneManager에 붙어있는 객체의 이름을, PopupBase가 있으면 PopupBase에 붙어있는 객체의 이름을 반환한다
    /// </summary>
    private string GetParentName(GameObject obj)
    {
        MonoBehaviour mono = null;

        // GetComponentInParent also checks obj itself, and SceneManager takes precedence over
        // PopupBase.
        mono = obj.GetComponentInParent<SceneManager>();
        if (mono == null)
        {
            mono = obj.GetComponentInParent<PopupBase>();
        }

        if (mono == null)
        {
            return string.Empty;
        }

        // Strips "(Clone)" so instantiated prefabs match the prefab names used in the table.
        return mono.name.Replace("(Clone)", string.Empty);
    }
}
