/*
 * Keeps one persistent audio manager across scenes. Music plays on the GameObject's own
 * AudioSource. Sound effects play on a pool of child AudioSources: an idle one is reused,
 * otherwise a new one is added. The pool only grows. The music and sound switches are stored as
 * text through PlayerPrefsController. A PlayEffAboveMusic call pauses the music, and LateUpdate
 * resumes it once that effect finishes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundController : MonoBehaviour {
    #region Singleton
    public static SoundController instance;
    #endregion
    //---------------------------------------------------------
    public static bool isMusic;
    public static bool isSound;
    private AudioSource musicSource;
    private List<AudioSource> _listEff;
    private AudioSource _tempEff;
    public AudioClip[] _clips;
    private bool isNeedCreateNew = true;
    private bool isHaveEffAboveMusic;
    private int _tempIndexEff;
    //=========================================================
    // Use this for initialization
    void Awake () {
        // A duplicate from a later scene is destroyed at once. The return keeps it from replacing
        // instance.
        if (instance) {
            DestroyImmediate (gameObject);
            return;
        }
        DontDestroyOnLoad (gameObject);
        instance = this;
        musicSource = GetComponent<AudioSource> ();
        // bool.Parse accepts the "True"/"False" text that the setters store, in any case. Any
        // other stored text throws a FormatException.
        isMusic = bool.Parse (PlayerPrefsController.GetStringData ("MUSIC_SETTING", "true"));
        isSound = bool.Parse (PlayerPrefsController.GetStringData ("SOUND_SETTING", "true"));
        musicSource.mute = !isMusic;
        _listEff = new List<AudioSource>();
    }
    //---------------------------------------------------------
    public void SetMusic (bool _value) {
        isMusic = _value;
        musicSource.mute = !isMusic;
        PlayerPrefsController.SetStringData("MUSIC_SETTING", isMusic.ToString());
    }
        
    public void SetSound (bool _value) {
        isSound = _value;
        // Only blocks new effects; effects already playing keep going.
        PlayerPrefsController.SetStringData("SOUND_SETTING", isSound.ToString());
    }

    public void ChangeSettingMusic () {
        isMusic = !isMusic;
        musicSource.mute = !isMusic;
        PlayerPrefsController.SetStringData("MUSIC_SETTING",isMusic.ToString());
    }
    public void ChangeSettingSound () {
        isSound = !isSound;
        PlayerPrefsController.SetStringData("SOUND_SETTING", isSound.ToString());
    }

    public void PlayMusic (AudioClip clip, float _volume = 0.5f, bool isLoop = true) {
        musicSource.clip = clip;
        musicSource.loop = isLoop;
        musicSource.volume = _volume;
        musicSource.Play ();
    }

    public void PlayEffAboveMusic(AudioClip clip, float _volume = 0.5f){
        if (!isSound) return;
        isHaveEffAboveMusic = true;
        musicSource.Pause ();
        PlayEffInList (clip, _volume, false, true);
    }

    void LateUpdate(){
        // The flag is checked first, so the list is only indexed after an effect has set
        // _tempIndexEff.
        if(isHaveEffAboveMusic && !_listEff[_tempIndexEff].isPlaying){
            isHaveEffAboveMusic = false;
            musicSource.Play ();
        }
    }
    public void PlaySfx (AudioClip clip, float _volum = 1f, bool isLoop = false) {
        if (!isSound) return;
        PlayEffInList (clip, _volum, isLoop);
    }
    public void PlayRandomSfx (params AudioClip[] clips) {
        if (!isSound) return;
        // Random.Range with integers excludes its upper bound, giving indexes 0 to Length-1. An
        // empty array still makes clips[0] throw.
        int rand = Random.Range (0, clips.Length);
        PlayEffInList (clips[rand]);
    }

    public void StopEffInList (AudioClip _clip) {
        // Stops only the first playing source with this clip.
        for (int i = 0; i < _listEff.Count; i++) {
            if(_listEff[i].isPlaying && _listEff[i].clip == _clip){
                _listEff[i].Stop();
                break;
            }
        }
    }

    private void CreateNewInstance(AudioClip _clip, float _volum = 1f, bool isLoop = false){
        GameObject go = new GameObject ();
        go.name = "SoundEff";
        go.transform.SetParent (transform);
        go.AddComponent<AudioSource>();
        _tempEff = go.GetComponent<AudioSource>();
        _tempEff.playOnAwake = false;
        _tempEff.clip = _clip;
        _tempEff.volume = _volum;
        _tempEff.loop = isLoop;
        _tempEff.Play();
        _listEff.Add(_tempEff);
        //-------
    }

    /// <summary>
    /// Takes the first idle source in list order. If every source is busy, it creates one. When
    /// isAbove is set, it records the index used so LateUpdate can watch that source.
    /// </summary>
    private void PlayEffInList (AudioClip _clip, float _volum = 1f, bool isLoop = false, bool isAbove = false) {
        isNeedCreateNew = true;
        for (int i = 0; i < _listEff.Count; i++) {
            if(!_listEff[i].isPlaying){
                _listEff[i].clip = _clip;
                _listEff[i].loop = isLoop;
                _listEff[i].volume = _volum;
                _listEff[i].Play();
                if(isAbove) _tempIndexEff = i;
                isNeedCreateNew = false;
                break;
            }
        }
        if(isNeedCreateNew) {
            CreateNewInstance(_clip, _volum, isLoop);
            if(isAbove) _tempIndexEff = _listEff.Count -1;
        }
    }

}
