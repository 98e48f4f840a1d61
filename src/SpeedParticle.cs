/*
 * Ramps the speed particle emission rate up to 30 over 0.5 seconds, rotated to match the last road
 * piece, and back down to 0 over 1.5 seconds. Both ramps are iTween float tweens that write
 * rateOverTime.
 */
using UnityEngine;
using System.Collections;
using GarnoNo;

public class SpeedParticle : RGMonoBehaviour
{
    public void StartEmitting(Transform lastRoadTransform)
    {
        // A null road leaves the emission unchanged.
        if (lastRoadTransform == null) return;

        transform.rotation = Quaternion.Euler(0, 0, lastRoadTransform.localRotation.eulerAngles.z);
        var em = particleSystem.emission;
        // Stopping the running tween keeps a pending fade-out from fighting this fade-in. Both
        // ramps start from the current constant rate, so switching mid-ramp has no jump.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, new System.Collections.Hashtable{
            {"from", em.rateOverTime.constant},
            {"to", 30f},
            {"time", 0.5f},
            {"easetype", iTween.EaseType.easeInSine},
            {"onUpdate", "OnEmittionUpdate"}
        });
    }

    public void StopEmitting()
    {
        iTween.Stop(gameObject);
        var em = particleSystem.emission;
        iTween.ValueTo(gameObject, new System.Collections.Hashtable{
            {"from", em.rateOverTime.constant},
            {"to", 0f},
            {"time", 1.5f},
            {"easetype", iTween.EaseType.easeInSine},
            {"onUpdate", "OnEmittionUpdate"}
        });
    }

    void OnEmittionUpdate(float value)
    {
        var em = particleSystem.emission;
        em.rateOverTime = new ParticleSystem.MinMaxCurve(value);
    }
}
