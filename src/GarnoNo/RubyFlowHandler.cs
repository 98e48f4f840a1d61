/*
 * Spawns pooled Ruby objects that fly from a start point to a target on this canvas. Each spawn
 * method splits a total value across the rubies so their values add up to the total. It staggers
 * their start delays and gives each a random direction for the chosen movement style. Overloads
 * taking a per-point rate cap the count at maxRuby. Overloads taking Transforms convert them to
 * canvas positions through the reference camera, so SetReferenceCamera must be called first.
 */
using GarnoNo.RubyFlow;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GarnoNo
{
    public class RubyFlowHandler : MonoBehaviour
    {
        private Camera referenceCamera;

        private Canvas canvas;

        [Header("Testing")] public Transform TestFlowStart;

        public Transform Target;

        /// <summary>
        /// Each ruby gets a copy of this delegate when it spawns. Actions added later do not reach
        /// rubies already in flight.
        /// </summary>
        public UnityAction<ulong> OnRubyReach;

        [Header("Distorted Movement Settings")]
        public float Time = 0.5f;

        public float DistortionFadeTime = 0.5f;
        public float Speed = 1000.0f;

        public float DistortionMagnitude = 0.5f;

        [Header("Two Step Movement Settings")]
        public float TwoStepTime = 0.5f;

        public float SpreadTime = 0.5f;
        public float SpreadMinSpeed = 25.0f;
        public float SpreadMaxSpeed = 100.0f;
        public float MoveTime = 1.0f;
        public iTween.EaseType SpreadEaseType = iTween.EaseType.easeInOutQuart;
        public iTween.EaseType MoveEaseType = iTween.EaseType.easeInOutCubic;

        public ulong SendAmount = 1000;
        public uint RubyAmount = 10;

        private Canvas Canvas
        {
            // Looks up the Canvas on this object on first use and caches it.
            get { return canvas ?? (canvas = GetComponent<Canvas>()); }
        }

        private void Update()
        {
        }

        public RubyFlowHandler AddOnRubyReach(UnityAction<ulong> action)
        {
            OnRubyReach += action;
            return this;
        }

        public void SpawnRubyFlowDistorted(ulong totalValue, ulong rubyPerPoint, uint maxRuby, Transform pos,
            Transform target)
        {
            SpawnRubyFlowDistorted(totalValue, rubyPerPoint, maxRuby, TransformToScreenPosition(pos),
                TransformToScreenPosition(target));
        }

        /// <summary>
        /// For example, total 5000 at 100 per point gives 50 rubies; with maxRuby 20 only 20 spawn,
        /// and each carries 250. A maxRuby of 0 yields amount 0, which throws in the next call.
        /// </summary>
        public void SpawnRubyFlowDistorted(ulong totalValue, ulong rubyPerPoint, uint maxRuby, Vector2 pos, Vector2 target)
        {
            var amount = VariableRubyAmount(totalValue, rubyPerPoint);
            amount = amount <= maxRuby ? amount : maxRuby;
            SpawnRubyFlowDistorted(totalValue, amount, pos, target);
        }

        public void SpawnRubyFlowDistorted(ulong totalValue, uint amount, Transform pos, Transform target)
        {
            SpawnRubyFlowDistorted(totalValue, amount, TransformToScreenPosition(pos), TransformToScreenPosition(target));
        }

        public void SpawnRubyFlowDistorted(ulong totalValue, uint amount, Vector2 pos, Vector2 target)
        {
            var delay = 0.0f;

            // amount must be nonzero, or the ulong division throws. Total 1003 over 10 rubies
            // gives 100 each with surplus 3, so rubies 0–2 carry 101, summing to 1003.
            var baseShare = totalValue / amount;
            var surplus = (uint) (totalValue % amount);

            var incrementDelay = Time / amount;

            for (var i = 0; i < amount; i++)
            {
                var ruby = ObjectPooler.Instance.GetPooledObject<Ruby>();

                // If the pool is empty, that ruby is skipped. Its share is not passed to the
                // others, and the delay does not advance.
                if (ruby != null)
                {
                    // Draws the ruby on this canvas's sorting layer and order.
                    ruby.SetLayerSettings(Canvas.sortingLayerID, Canvas.sortingOrder);

                    // worldPositionStays false keeps the ruby's local transform, so pos and target
                    // are read in this handler's local space.
                    ruby.transform.SetParent(transform, false);
                    ruby.transform.localPosition = pos;
                    ruby.transform.localScale = Vector3.one;
                    ruby.transform.localRotation = Quaternion.identity;

                    ruby.MoveTarget = target;
                    ruby.RubyValue = baseShare;
                    ruby.RubyValue += (ulong) (i < surplus ? 1 : 0);

                    ruby.OnRubyReach = OnRubyReach;

                    ruby.DistortedMovementSettings = new DistortedMovementSettings
                    {
                        DistortionFadeTime = DistortionFadeTime,
                        Delay = delay,
                        Speed = Speed,
                        DistortionMagnitude = DistortionMagnitude,
                        DistortionDirection = Random.insideUnitCircle
                    };

                    // Starts the movement only after every setting above is assigned.
                    ruby.DistortedMovement();

                    delay += incrementDelay;
                }
            }
        }

        public void SpawnRubyFlowTwoStep(ulong totalValue, ulong rubyPerPoint, uint maxRuby, Transform pos,
            Transform target)
        {
            SpawnRubyFlowTwoStep(totalValue, rubyPerPoint, maxRuby, TransformToScreenPosition(pos),
                TransformToScreenPosition(target));
        }
        
        public void SpawnRubyFlowTwoStep(ulong totalValue, ulong rubyPerPoint, uint maxRuby, Vector2 pos, Vector2 target)
        {
            var amount = VariableRubyAmount(totalValue, rubyPerPoint);
            amount = amount <= maxRuby ? amount : maxRuby;
            SpawnRubyFlowTwoStep(totalValue, amount, pos, target);
        }

        public void SpawnRubyFlowTwoStep(ulong totalValue, uint amount, Transform pos, Transform target)
        {
            SpawnRubyFlowTwoStep(totalValue, amount, TransformToScreenPosition(pos),
                TransformToScreenPosition(target));
        }

        public void SpawnRubyFlowTwoStep(ulong totalValue, uint amount, Vector2 pos, Vector2 target)
        {
            var delay = 0.0f;

            // Same split as the distorted flow: the first surplus rubies each carry one extra
            // unit, and a zero amount throws.
            var baseShare = totalValue / amount;
            var surplus = (uint) (totalValue % amount);

            // With TwoStepTime 0.5 and 5 rubies, delays are 0, 0.1, … 0.4.
            var incrementDelay = TwoStepTime / amount;

            for (var i = 0; i < amount; i++)
            {
                var ruby = ObjectPooler.Instance.GetPooledObject<Ruby>();

                if (ruby != null)
                {
                    ruby.SetLayerSettings(Canvas.sortingLayerID, Canvas.sortingOrder);
                    
                    ruby.transform.SetParent(transform, false);
                    ruby.transform.localPosition = pos;
                    ruby.transform.localScale = Vector3.one;
                    ruby.transform.localRotation = Quaternion.identity;

                    ruby.MoveTarget = target;
                    ruby.RubyValue = baseShare;
                    ruby.RubyValue += (ulong) (i < surplus ? 1 : 0);

                    ruby.OnRubyReach = OnRubyReach;

                    ruby.TwoStepMovementSettings = new TwoStepMovementSettings
                    {
                        Delay = delay,
                        SpreadTime = SpreadTime,
                        SpreadMinSpeed = SpreadMinSpeed,
                        SpreadMaxSpeed = SpreadMaxSpeed,
                        MoveTime = MoveTime,
                        SpreadDirection = Random.insideUnitCircle,
                        SpreadEaseType = SpreadEaseType,
                        MoveEaseType = MoveEaseType
                    };

                    ruby.TwoStepMovement();

                    delay += incrementDelay;
                }
            }
        }

        /// <summary>
        /// Integer division, then a floor of 1.1 truncated to uint, so at least 1 ruby results. 50
        /// over 100 gives 0, which becomes 1; 5000 over 100 gives 50. A rubyPerPoint of 0 throws.
        /// </summary>
        private uint VariableRubyAmount(ulong totalValue, ulong rubyPerPoint)
        {
            return (uint)Mathf.Max(totalValue / rubyPerPoint, 1.1f);
        }

        /// <summary>
        /// Scales the CanvasScaler reference resolution by rate. On 1080x1920, rate (0.25, -0.5)
        /// gives (270, -960).
        /// </summary>
        public Vector2 RateToPosition(Vector2 rate)
        {
            var pos = GetComponent<CanvasScaler>().referenceResolution;
            pos.x *= rate.x;
            pos.y *= rate.y;
            return pos;
        }

        /// <summary>
        /// Screen pixels are divided by the screen size to get 0..1, then shifted by 0.5 so the
        /// screen centre is 0. On a 1080x1920 screen, pixel (810, 480) becomes (0.75, 0.25), then
        /// (0.25, -0.25), then (270, -480) on a matching reference resolution.
        /// </summary>
        public Vector2 TransformToScreenPosition(Transform tr)
        {
            var pos = referenceCamera.WorldToScreenPoint(tr.position).xy();

            pos.x /= Screen.width;
            pos.y /= Screen.height;
            pos -= Vector2.one / 2.0f;

            return RateToPosition(pos);
        }

        public RubyFlowHandler SetReferenceCamera(Camera cam)
        {
            referenceCamera = cam;
            return this;
        }
    }
}
