/*
 * Wraps a pooled AudioSource. Play sets the clip, and optionally the mixer group, starts playback
 * and starts a coroutine that deactivates the object back to the pool once the source stops
 * playing. The volume property and VolumeControl let iTween fades drive the source's volume.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using GarnoNo;

public class SoundObject : PoolableObject
{
    AudioSource _source;

    #region Properties
    public AudioClip Clip
    {
        get { return source.clip; }
        set { source.clip = value; }
    }

    public AudioMixerGroup Group
    {
        get { return source.outputAudioMixerGroup; }
        set { source.outputAudioMixerGroup = value; }
    }

    public float volume
    {
        get { return source.volume; }
        set { source.volume = value; }
    }

    AudioSource source
    {
        // The AudioSource is looked up on first use and cached.
        get { return _source ?? (_source = GetComponent<AudioSource>()); }
    }
    #endregion

    public void Play(AudioClip clip, AudioMixerGroup group)
    {
        Clip = clip;
        Group = group;
        source.Play();
        StartCoroutine(CleanupRoutine());
    }

    public void Play(AudioClip clip)
    {
        Clip = clip;
        source.Play();
        StartCoroutine(CleanupRoutine());
    }

    public void Stop()
    {
        source.Stop();
    }

    IEnumerator CleanupRoutine()
    {// cleans up sound object after sound play...
        // One frame is always waited before isPlaying is checked. Stop also ends the loop, so a
        // stopped sound goes back to the pool too.
        yield return null;
        while (source.isPlaying)
            yield return null;

        Deactivate();
    }

    public override void CleanUp()
    {
    }

    public override void Init()
    {
    }

    public void VolumeControl(float val)
    {
        volume = val;
    }
}
