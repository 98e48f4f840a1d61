/*
 * Static math helpers for 2D direction and degree conversion, signed angles, weighted random
 * picks, and lerp, inverse lerp, clamp and random for ulong and double values, plus a random XZ
 * point. GetPriorityRandom builds a weight array for GetPriorityRandomIndex, which totals it with
 * Sum; Random(ulong) feeds a random t into the ulong Lerp.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GarnoNo
{
    public static class Helper
    {
        #region Vector Calculations

        /// <summary>
        /// Reads dir as a unit vector and picks an inverse trig function by quadrant, so results
        /// run from -90 to 270. For example, (0.707, -0.707) takes the first branch and gives -45,
        /// (-1, 0) takes the last and gives 180, and (0, -1) gives 270.
        /// </summary>
        public static float DirectionToDegree(Vector2 dir)
        {
            float angleRadians = 0f;
            if (dir.x > 0f)
            {
                angleRadians = Mathf.Asin(dir.y);
            }
            else if (dir.y > 0f)
            {
                angleRadians = Mathf.Acos(dir.x);
            }
            else
            {
                float mirroredY = -dir.y;
                mirroredY = Mathf.Clamp(mirroredY, -1f, 1f);
                angleRadians = Mathf.Asin(mirroredY) + Mathf.PI;
            }

            return (angleRadians * Mathf.Rad2Deg);
        }

        public static Vector2 DegreeToDirection(float deg)
        {
            // 0 degrees gives (1, 0) and 90 gives (0, 1); the result always has unit length.
            return new Vector2(Mathf.Cos(deg * Mathf.Deg2Rad), Mathf.Sin(deg * Mathf.Deg2Rad));
        }

        /// <summary>
        /// Measures the angle from the positive x axis to the vector from vec1 to vec2.
        /// Vector2.Angle is unsigned (0..180), so the sign comes from comparing heights; (0,0) to
        /// (0,-1) gives -90.
        /// </summary>
        public static float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
        {
            // Relative vector
            Vector2 v2 = vec2 - vec1;

            // Asuming that up is up
            float sign = (vec2.y < vec1.y) ? -1f : 1f;
            return Vector2.Angle(Vector2.right, v2) * sign;
        }

        public static float AngleBetweenVector3(Vector3 vec1, Vector3 vec2)
        {
            // Relative vector
            Vector3 v3 = vec2 - vec1;

            // Asuming that up is up
            float sign = (vec2.y < vec1.y) ? -1f : 1f;
            // Unlike the 2D version, any z difference adds to the unsigned angle, while the sign
            // still comes only from y.
            return Vector3.Angle(Vector3.right, v3) * sign;
        }

        #endregion

        #region Mathematical

        #region Priority Index

        /// <summary>
        /// Weighted pick that returns -1 for null or empty input. With weights {3,1}, r is drawn
        /// from 1..4: r 1–3 picks index 0 and r 4 picks index 1, so a weight of 0 is never picked.
        /// </summary>
        public static int GetPriorityRandomIndex(params int[] args)
        {
            int index = -1;
            if (args != null && args.Length > 0)
            {
                int sum = Sum(args);
                int currentSum = 0, r = UnityEngine.Random.Range(1, sum + 1);
                for (int i = 0; i < args.Length; i++)
                {
                    currentSum += args[i];
                    if (r <= currentSum)
                    {
                        index = i;
                        break;
                    }
                }
            }

            return index;
        }

        public static T GetPriorityRandom<T>(IEnumerable<T> list, System.Func<T, int> getPriority)
        {
            T selectedItem = default(T);
            // The sequence is enumerated several times (Count, foreach, ElementAt), so it must
            // yield the same items in the same order each time for the chosen index to match its
            // weight.
            int[] priorities = new int[list.Count()];
            int curIndex = 0;

            foreach (var item in list)
            {
                priorities[curIndex] = getPriority(item);
                curIndex++;
            }

            int selectedIndex = GetPriorityRandomIndex(priorities);
            // An empty sequence gives index -1, so default(T) is returned.
            if (selectedIndex >= 0 && selectedIndex < list.Count())
            {
                selectedItem = list.ElementAt(selectedIndex);
            }

            return selectedItem;
        }

        #endregion

        public static int Sum(params int[] args)
        {
            int sum = 0;
            if (args != null && args.Length > 0)
            {
                foreach (var item in args)
                {
                    sum += item;
                }
            }

            return sum;
        }


        public static ulong Lerp(ulong start, ulong end, float t)
        {
            t = Mathf.Clamp01(t);

            // With start 100, end 200 and t 0.25 the result is 100 + 25 = 125; the cast drops the
            // fractional part of the scaled difference.
            return (start + (ulong) ((end - start) * t));
        }

        public static double Lerp(double start, double end, float t)
        {
            t = Mathf.Clamp01(t);

            return start + (end - start) * t;
        }

        public static float InverseLerp(ulong start, ulong end, ulong val)
        {
            if (start == end)
            {
                // A zero-width range reports 1 instead of dividing by zero.
                return 1f;
            }

            // Out-of-range values are clamped first: with start 100 and end 200, val 250 gives 1
            // and val 150 gives 0.5.
            val = Clamp(start, end, val);

            return (float) ((double) (val - start) / (double) (end - start));
        }

        public static ulong Clamp(ulong min, ulong max, ulong val)
        {
            // The argument order is min, max, value, unlike Mathf.Clamp.
            return (val < min ? min : (val > max ? max : val));
        }

        public static ulong Random(ulong min, ulong max)
        {
            float t = UnityEngine.Random.Range(0f, 1f);
            return Lerp(min, max, t);
        }

        public static Vector3 RandomInsideXZCircle()
        {
            var radius = UnityEngine.Random.value;
            var angleDegrees = UnityEngine.Random.value * 360;
            var rot = Matrix4x4.Rotate(Quaternion.Euler(0, angleDegrees, 0));
            // The radius is uniform in 0..1 rather than spread by area, so points fall more
            // densely near the centre; y is always 0.
            return rot * new Vector3(radius, 0, 0);
        }

        #endregion
    }
}
