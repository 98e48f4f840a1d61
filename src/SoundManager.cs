/*
 * Plays sounds through pooled SoundObject instances, reached statically through the singleton.
 * PlaySound takes a pooled object, places it at this manager, sets full volume and plays the clip
 * indexed by the AudioTypes value. The tire screech keeps a reference so that StopTireScreech can
 * fade the same object. The start fade goes to 0.5 and the stop fade goes to 0 and ends in
 * SoundObject.Stop, with each volume step delivered to SoundObject.VolumeControl.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;
using GarnoNo;

/// <summary>
/// Scene-wide sound entry point; the static methods reach this through
/// MonoSingleton&lt;SoundManager&gt;.Instance.
/// </summary>
public class SoundManager : MonoSingleton<SoundManager>
{
    [SerializeField] ReorderableList_AudioClip clips;
    [SerializeField] ReorderableList_AudioMixerGroup groups;

    [Header("Tire Screeching Settings")]
    [SerializeField] List<AudioClip> tireScreechingClips;

    // KEEP A REF TO TIRE SCREECHING PLAY
    SoundObject tireScreeching;/// so that we can stop it later..

    [SerializeField] float ThrottleRate = 0.2f;
    [SerializeField] AudioMixerGroup tireScreechingGroup;
    [SerializeField] float ThrottleSwitchTime = 0.05f;
    [SerializeField] float ThrottleMinT;
    [SerializeField] float ThrottleMaxT = 1f;
    [Range(0.0f, 1.0f)]
    public float ScreechVolume;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    public static void PlayTireScreech(float transitionTime = 0.2f)
    {
        MonoSingleton<SoundManager>.Instance.tireScreeching = MonoSingleton<ObjectPooler>.Instance.GetPooledObject<SoundObject>();
        MonoSingleton<SoundManager>.Instance.tireScreeching.Play(MonoSingleton<SoundManager>.Instance.tireScreechingClips.GetRandom());

        // Fades from the object's current volume to 0.5 over transitionTime. The tween is named so
        // that StopTireScreech can cancel it.
        iTween.ValueTo(MonoSingleton<SoundManager>.Instance.tireScreeching.gameObject, iTween.Hash("name", "TireScreechingOn", "from", MonoSingleton<SoundManager>.Instance.tireScreeching.volume, "to", 0.5f, "time", transitionTime, "onupdate", "VolumeControl", "easetype", iTween.EaseType.easeOutSine));
    }

    public static void StopTireScreech(float transitionTime = 0.2f)
    {
        // Cancelling the fade-in first keeps it from pushing the volume back up while the fade-out
        // runs. A prior PlayTireScreech is required, since tireScreeching is unset until then.
        iTween.StopByName(MonoSingleton<SoundManager>.Instance.tireScreeching.gameObject, "TireScreechingOn");// stop play if till playing as we have paused/deativated it..
        iTween.ValueTo(MonoSingleton<SoundManager>.Instance.tireScreeching.gameObject, iTween.Hash("name", "TireScreechingOff", "from", MonoSingleton<SoundManager>.Instance.tireScreeching.volume, "to", 0.0f, "time", transitionTime, "onupdate", "VolumeControl", "oncomplete", "Stop", "easetype", iTween.EaseType.easeOutSine));
    }

    void OnTireScreechPlayVolumeUpdate(float val)
    {
        MonoSingleton<SoundManager>.Instance.tireScreeching.volume = val;
    }

    void OnTireScreechPlayVolumeComplete()
    {
        MonoSingleton<SoundManager>.Instance.tireScreeching.Stop();
    }

    public static void PlaySound(AudioTypes sound)
    {
        SoundObject soundObj = MonoSingleton<ObjectPooler>.Instance.GetPooledObject<SoundObject>();
        soundObj.transform.position = MonoSingleton<SoundManager>.Instance.transform.position;
        soundObj.volume = 1;
        // The enum value is the clip index, so the AudioTypes order must match the clips list; for
        // example, Jump (2) plays the third clip.
        soundObj.Play(MonoSingleton<SoundManager>.Instance.clips[(int)sound]);
    }
}

public enum AudioTypes
{
    ButtonClick,
    Explosion,
    Jump,
    Tire,
    GetItem,
    ComboBreak,
    Ambient,
    LevelUp,
    Perfect,
    Great,
    Good,
    Launch,
    IceCrash,
    OptionChanged,
    OptionPopUp,
    Spin,
    LetsRoll,
    WinSound,
    CommonPrizeSound,
    RarePrizeSound,
    EpicPrizeSound,
    GoldenPrizeSound,
    RubyPrizeSound,
    Tick,
    Tock,
    HappySuccess,
    RubyCollect,
    MenuButtonDown,
    MenuButtonUp,
    Popup,
    DailyClaim,
    DailyCarUnlock,
    UnlockCar,
    Error,
    RubyBonus
}
