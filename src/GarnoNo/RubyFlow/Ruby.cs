/*
 * Moves a pooled ruby image from its current local position to MoveTarget in one of two ways,
 * reports RubyValue through OnRubyReach on arrival, then shrinks it away and returns it to the
 * pool. DistortedMovement steers it frame by frame with a fading sideways offset. TwoStepMovement
 * chains iTween tweens instead: a random spread, a move to the target, and a fade-out, each
 * started by the previous tween's oncomplete callback. CleanUp resets scale, image and listener so
 * a reused instance starts fresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace GarnoNo.RubyFlow
{
    [Serializable]
    public class DistortedMovementSettings {
        /// <summary>
        /// Weight of the extra offset added to the unit direction each frame;
        /// DistortionDiminishRoutine lowers it toward zero over DistortionFadeTime.
        /// </summary>
        public float DistortionMagnitude = 1f;
        public float DistortionFadeTime = 1f;
        public Vector2 DistortionDirection;
        public float Delay;
        public float Speed = 1000f;
    }

    [Serializable]
    public class TwoStepMovementSettings {
        public float SpreadTime = 1f;
        public float SpreadMinSpeed = 25f;
        public float SpreadMaxSpeed = 100f;
        public float Delay;
        public Vector2 SpreadDirection;
        public iTween.EaseType SpreadEaseType;
        public float MoveTime = 1f;
        public iTween.EaseType MoveEaseType;
    }

    public class Ruby : PoolableObject
    {
        #region Fields

        public Vector2 MoveTarget;
        public ulong RubyValue;

        [Header("Distorted Movement")]
        public DistortedMovementSettings DistortedMovementSettings;

        [Header("Two Step Movement")]
        public TwoStepMovementSettings TwoStepMovementSettings;

        #endregion

        #region Properties

        /// <summary>
        /// Receives RubyValue once per flight, just before the fade-out; cleared in CleanUp.
        /// </summary>
        public UnityAction<ulong> OnRubyReach;

        #endregion

        #region Public Functions

        public void DistortedMovement()
        {
            StartCoroutine(DistortedFlowRoutine());
        }

        public void TwoStepMovement()
        {
            TwoStepFlowRoutine();
        }

        IEnumerator DistortedFlowRoutine()
        {
            yield return new WaitForSeconds(DistortedMovementSettings.Delay);

            image.enabled = true;
            StartCoroutine(DistortionDiminishRoutine());

            var distanceVector = MoveTarget - transform.localPosition.xy();
            // Stops once within 3 units; comparing squared lengths avoids a square root in the
            // test.
            while (distanceVector.sqrMagnitude > 3f * 3f)
            {
                var distortionAmount = DistortedMovementSettings.DistortionDirection.normalized * DistortedMovementSettings.DistortionMagnitude;
                // Speed scales down linearly inside 100 units. At 50 units away the factor is 0.5
                // and at 3 units it is 0.03, so with Speed 1000 the last steps move at about 30
                // units per second.
                var slowdownFactor = Mathf.Clamp01(distanceVector.magnitude / 100f);
                var displacement = (distanceVector.normalized + distortionAmount) * DistortedMovementSettings.Speed * TimeManager.DeltaTime * slowdownFactor;
                transform.localPosition += displacement.xy0();
                yield return null;
                distanceVector = MoveTarget - transform.localPosition.xy();
            }

            if (OnRubyReach != null)
            {
                OnRubyReach(RubyValue);
            }

            FadeOut();
        }

        IEnumerator DistortionDiminishRoutine()
        {
            var timer = 0f;
            var baseDistortion = DistortedMovementSettings.DistortionMagnitude;
            // Skipped entirely when the fade time is 0.1 or less, which leaves the magnitude as it
            // was. Otherwise, a base of 1 with a fade time of 1 gives about 0.5 after half a
            // second.
            while (timer < DistortedMovementSettings.DistortionFadeTime && DistortedMovementSettings.DistortionFadeTime > 0.1f)
            {
                var t = timer / DistortedMovementSettings.DistortionFadeTime;
                DistortedMovementSettings.DistortionMagnitude = Mathf.Lerp(baseDistortion, 0, t);
                timer += TimeManager.DeltaTime;
                yield return null;
            }

            if(DistortedMovementSettings.DistortionFadeTime > 0.1f){
                DistortedMovementSettings.DistortionMagnitude = 0;
            }
            yield break;
        }

        void TwoStepFlowRoutine()
        {
            var set = TwoStepMovementSettings;
            // Random.Range on floats can return either bound. The result is used as a distance:
            // direction (1,0) with 60 puts the spread point 60 units to the right.
            var speed = UnityEngine.Random.Range(set.SpreadMinSpeed,set.SpreadMaxSpeed);
            Vector2 spreadLocation = set.SpreadDirection.normalized * speed;
            spreadLocation += transform.localPosition.xy();
            // iTween finds the callbacks by method name on this object, so OnSpreadStart and
            // OnSpreadComplete must keep those names. The image stays hidden until the delayed
            // tween actually starts.
            var hash = iTween.Hash("name", "Spread", "x", spreadLocation.x, "y", spreadLocation.y, "islocal", true, "time", set.SpreadTime,"delay",set.Delay,"easetype", set.SpreadEaseType, "oncomplete", "OnSpreadComplete","onstart","OnSpreadStart");

            iTween.MoveTo(gameObject, hash);
            hash = iTween.Hash("name", "SpreadScale", "scale", Vector3.zero, "time", set.SpreadTime, "delay", set.Delay, "easetype", set.SpreadEaseType);
            // ScaleFrom grows the ruby from zero to its current scale with the same delay and
            // timing as the spread.
            iTween.ScaleFrom(gameObject, hash);
        }

        public void OnSpreadStart(){
            image.enabled = true;
        }

        public void OnSpreadComplete()
        {
            var set = TwoStepMovementSettings;
            var hash = iTween.Hash("name", "TwoStepMove", "x", MoveTarget.x, "y", MoveTarget.y, "islocal", true, "time", set.MoveTime, "easetype", set.MoveEaseType, "oncomplete", "OnMoveComplete");

            iTween.MoveTo(gameObject, hash);
        }

        public void OnMoveComplete()
        {
            if (OnRubyReach != null)
            {
                OnRubyReach(RubyValue);
            }

            FadeOut();
        }

        void FadeOut()
        {
            // Shrinks to zero in 0.2 s with easeInBack, then OnComplete hands the object back
            // through Deactivate.
            var hash = iTween.Hash("name", "FadeOut", "time", 0.2f, "scale", Vector3.zero, "easetype", iTween.EaseType.easeInBack, "oncomplete", "OnComplete");
            iTween.ScaleTo(gameObject, hash);
        }

        public void OnComplete()
        {
            Deactivate();
        }

        public override void Init()
        {

        }

        public override void CleanUp()
        {
            StopParticle();
            if (image != null){
                image.enabled = false;
            }
            
            // The fade-out left the scale at zero, so it is restored before reuse.
            transform.localScale = Vector3.one;     
            // Dropping listeners keeps a recycled ruby from notifying its previous owner.
            OnRubyReach = null;
        }
        #endregion

        #region Private Functions

        void StartParticle()
        {
            particleSystem.Clear();
            particleSystem.Play();
        }

        void StopParticle()
        {
            if (particleSystem != null)
            {
                particleSystem.Stop();
            }
        }

        /// <summary>
        /// Sets the sorting layer and order on the particle system's renderer.
        /// </summary>
        public void SetLayerSettings(int layerID, int orderlayer)
        {
            ParticleSystemRenderer renderer = particleSystem.GetComponent<ParticleSystemRenderer>();
            renderer.sortingLayerID = layerID;
            renderer.sortingOrder = orderlayer;
        }
        #endregion
    }
}
