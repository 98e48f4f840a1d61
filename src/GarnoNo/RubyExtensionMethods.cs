/*
 * Static extension helpers: world-position setters for transforms, vector swizzles, line geometry,
 * random picks and shuffles, ordinal and abbreviated number text, random integer splitting, range
 * checks, UI alpha, center-based rectangle overlap, camera visibility and mesh vertex coloring
 * from packed color codes. Several overloads funnel into one worker: AbbrivateNum(float) floors
 * into the int version, the Color32 and uint ChangeMeshColor forms convert to Color, and the Ray
 * overloads unpack origin and direction. Randomness comes from UnityEngine.Random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GarnoNo
{
    public static class RubyExtensionMethods
    {
        #region Transform Manipulation

        /// <summary>
        /// Transform.position returns a copy, so each setter edits that copy and assigns the whole
        /// vector back; all of them work in world space.
        /// </summary>
        public static void SetX(this Transform transform, float x)
        {
            Vector3 pos = transform.position;
            pos.x = x;
            transform.position = pos;
        }

        public static void SetY(this Transform transform, float y)
        {
            Vector3 pos = transform.position;
            pos.y = y;
            transform.position = pos;
        }

        public static void SetZ(this Transform transform, float z)
        {
            Vector3 pos = transform.position;
            pos.z = z;
            transform.position = pos;
        }


        public static void SetXY(this Transform transform, Vector2 xy)
        {
            transform.SetXY(xy.x, xy.y);
        }

        public static void SetXY(this Transform transform, float x, float y)
        {
            Vector3 pos = transform.position;
            pos.x = x;
            pos.y = y;
            transform.position = pos;
        }

        public static void SetXZ(this Transform transform, Vector2 xz)
        {
            transform.SetXZ(xz.x, xz.y);
        }

        public static void SetXZ(this Transform transform, float x, float z)
        {
            Vector3 pos = transform.position;
            pos.x = x;
            pos.z = z;
            transform.position = pos;
        }

        #endregion Transform Manipulation

        #region Vector Extensions

        public static Vector2 xy(this Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public static Vector2 xz(this Vector3 v)
        {
            return new Vector2(v.x, v.z);
        }

        public static Vector3 xy0(this Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        /// <summary>
        /// Returns v2's angle minus v1's, both from Helper.DirectionToDegree, so the sign depends
        /// on the argument order.
        /// </summary>
        public static float AngleTo(this Vector2 v1, Vector2 v2)
        {
            float angle1 = Helper.DirectionToDegree(v1);

            float angle2 = Helper.DirectionToDegree(v2);

            return angle2 - angle1;
        }

        #endregion Vector Extensions

        #region Line Extensions

        public static float DistanceToLine(this Vector3 v, Vector3 origin, Vector3 direction)
        {
            // The length of the cross product of the unit direction with the offset is the
            // perpendicular distance: origin zero, direction (1,0,0) and point (3,4,0) give 4.
            return Vector3.Cross(direction.normalized, (v - origin)).magnitude;
        }

        public static float DistanceToLine(this Vector3 v, Ray ray)
        {
            return DistanceToLine(v, ray.origin, ray.direction);
        }

        public static Vector3 NearestPointOnLine(this Vector3 v, Vector3 origin, Vector3 direction)
        {
            // Projects the offset onto the unit direction: for the same point (3,4,0) the result
            // is (3,0,0). A zero direction normalizes to zero and yields origin.
            direction.Normalize();
            v -= origin;
            float projectionLength = Vector3.Dot(v, direction);

            return origin + (direction * projectionLength);
        }

        public static Vector3 NearestPointOnLine(this Vector3 v, Ray ray)
        {
            return v.NearestPointOnLine(ray.origin, ray.direction);
        }

        #endregion Line Extensions

        #region List-Manipulations

        public static T GetRandom<T>(this IEnumerable<T> list)
        {
            return list.GetRandom(null);
        }
        
        /// <summary>
        /// Draws a random element and, if the predicate rejects it, tries again with one fewer
        /// trial; after 10 rejected draws, or for an empty source, default(T) is returned.
        /// </summary>
        public static T GetRandom<T>(this IEnumerable<T> list, Func<T, bool> predicate, int trials = 10)
        {
            T element = default(T);
            if (list.Count() < 1 || trials == 0) return element;

            // Random.Range with ints excludes the upper bound, so every index from 0 to Count-1
            // can be drawn.
            int randomIndex = UnityEngine.Random.Range(0, list.Count());
            
            element = list.ElementAt(randomIndex);

            if(predicate!=null)
            if(!predicate.Invoke(element))
            {
                return GetRandom(list, predicate, trials - 1);
            }

            return element;
        }

        /// <summary>
        /// Fisher–Yates: walking n down from the end, each slot swaps with a random index in 0..n,
        /// since the upper bound n+1 is exclusive.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = UnityEngine.Random.Range(0, n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
        
        /// <summary>
        /// Same retry scheme as GetRandom but returns the index, or -1 when the source is empty or
        /// 50 draws all fail the predicate.
        /// </summary>
        public static int GetRandomIndex<T>(this IEnumerable<T> list, Func<T, bool> predicate, int trials = 50)
        {
            if (list.Count() < 1 || trials == 0) return -1;

            int randomIndex = UnityEngine.Random.Range(0, list.Count());
            
            T element = list.ElementAt(randomIndex);

            if(predicate!=null)
            if(!predicate.Invoke(element))
            {
                return GetRandomIndex(list, predicate, trials - 1);
            }

            return randomIndex;
        }

        #endregion

        #region String-Manipulations

        public static string GetOrderText(this int index)
        {

            // Double digit numbers between 10-19 end in th, e.g. 12th, 18th.
            int indexMod100 = index % 100;
            // 11 through 19 of each hundred take 'th' before the last digit is checked: 112 gives
            // '112th', 121 gives '121st'.
            if (indexMod100 > 10 && indexMod100 < 20)
            {
                return string.Format("{0}th", index);
            }

            int indexMod10 = indexMod100 % 10;

            switch (indexMod10)
            {
                case 1:
                    return string.Format("{0}st", index);
                case 2:
                    return string.Format("{0}nd", index);
                case 3:
                    return string.Format("{0}rd", index);
                default:
                    return string.Format("{0}th", index);
            }
        }

        public static string AbbrivateNum(this float num) 
        {
            // Floors first, so 999.9 returns '999'.
            return Mathf.FloorToInt(num).AbbrivateNum();
        }

        public static string AbbrivateNum(this int num)
        {
            if (num < 1000)
            {
                return string.Empty + num;
            }

            // Magnitude counts whole factors of 1000, is capped at 8, and picks the suffix letter
            // at magnitude-1: 1,500,000 gives magnitude 2 and '1.50m'.
            int magnitude = Math.Min((int)(Mathf.Log(num) / Mathf.Log(1000)), 8);

            return string.Format("{0:0.00}{1}",
                                 num / Mathf.Pow(1000, magnitude),
                                 "kmbtqQZM".ElementAt(magnitude - 1));
        }

        public static string AbbrivateNum(this ulong num)
        {
            if (num < 1000)
            {
                return string.Empty + num;
            }

            int magnitude = (int)(Math.Log(num) / Math.Log(1000));

            // Formats to two decimals, then keeps four characters and trims a dot, leaving three
            // significant digits: 12,345 becomes '12.3k', and 123,456 becomes '123.' trimmed to
            // '123k'.
            string scaledText = string.Format("{0:0.00}", num / Math.Pow(1000, magnitude));
            scaledText = scaledText.Substring(0, 4).Trim('.');

            return string.Format("{0}{1}", scaledText, "kmbtqQZM".ElementAt(magnitude - 1));
        }

        public static string AbbrivateNum(this double num)
        {
            if (num < 1000)
            {
                return string.Empty + num;
            }

            // Same as the ulong version but with the magnitude capped at 8; values below 1000 use
            // default double formatting.
            int magnitude = Math.Min((int)(Math.Log(num) / Math.Log(1000)), 8);

            string scaledText = string.Format("{0:0.00}", num / Math.Pow(1000, magnitude));
            scaledText = scaledText.Substring(0, 4).Trim('.');

            return string.Format("{0}{1}", scaledText,"kmbtqQZM".ElementAt(magnitude - 1));
        }

        #endregion

        #region Random Array Generation

        /// <summary>
        /// Splits val into distAmount random parts: each step takes val/distAmount give or take
        /// half of that, and the last part takes whatever remains. E.g. 10 into 3 makes the first
        /// part 3 plus a random -1..1.
        /// </summary>
        public static int[] Distribute(this int val, int distAmount)
        {
            if (distAmount <= 1)
                return new int[1] { val };
            
            // A val below distAmount is raised to distAmount, so the parts can sum to more than
            // the value passed in.
            if (val < distAmount)
                val = distAmount;

            int[] ret = new int[1];
            ret[0] = val / distAmount;
            int half = ret[0] / 2;
            ret[0] += UnityEngine.Random.Range(-half, half + 1);
            val -= ret[0];
            return AddRange(ret, val.Distribute(distAmount - 1));
        }

        /// <summary>
        /// Concatenates a then b into a new array; neither input is changed.
        /// </summary>
        public static int[] AddRange(this int[] a, int[] b)
        {
            int[] result = new int[a.Length + b.Length];
            Array.Copy(a, result, a.Length);
            Array.ConstrainedCopy(b, 0, result, a.Length, b.Length);
            return result;
        }
        #endregion

        #region Number Comparison

        /// <summary>
        /// Exclusive by default: 5.Between(1, 5) is false, and with inclusive true it is true.
        /// </summary>
        public static Boolean Between(this int x, int min, int max, bool inclusive = false)
        {
            if (inclusive)
                return x <= max && x >= min;
            else
                return x < max && x > min;
        }

        public static Boolean Between(this float x, float min, float max, bool inclusive = false)
        {
            if (inclusive)
                return x <= max && x >= min;
            else
                return x < max && x > min;
        }

        #endregion

        #region UI

        public static void SetAlpha(this Graphic graphic, float a)
        {
            Color c = graphic.color;
            c.a = a;
            graphic.color = c;
        }

        #endregion UI

        #region Square Collision

        /// <summary>
        /// Treats x and y as the rectangle's center, not its corner, and counts touching edges as
        /// overlap; SimpleRect fills x and y with the transform's world position to match.
        /// </summary>
        public static bool CollidesWith(this Rect r1, Rect r2)
        {
            float w1half = r1.width / 2;
            float w2half = r2.width / 2;
            float h1half = r1.height / 2;
            float h2half = r2.height / 2;

            float r1_left = r1.x - w1half;
            float r2_left = r2.x - w2half;
            float r1_right = r1.x + w1half;
            float r2_right = r2.x + w2half;
            float r1_top = r1.y + h1half;
            float r2_top = r2.y + h2half;
            float r1_bottom = r1.y - h1half;
            float r2_bottom = r2.y - h2half;

            bool alignX = (r1_right >= r2_left) && (r1_left <= r2_right);
            bool alignY = (r1_top >= r2_bottom) && (r1_bottom <= r2_top);

            return alignX && alignY;
        }

        public static Rect SimpleRect(this RectTransform t)
        {
            return new Rect { x = t.position.x, y = t.position.y, width = t.rect.width, height = t.rect.height };
        }

        #endregion

        #region Mesh-Color

        public static bool IsVisibleToCamera(this Transform transform, Camera camera)
        {
            if (transform && camera)
            {
                // Only the transform's pivot is tested: z > 0 means it is in front of the camera,
                // and viewport x and y must lie strictly inside 0..1. A destroyed or missing
                // transform or camera returns false.
                Vector3 posInCamera = camera.WorldToViewportPoint(transform.position);
                if (posInCamera.z > 0 && posInCamera.x > 0 && posInCamera.x < 1 && posInCamera.y > 0 && posInCamera.y < 1)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static void ChangeMeshColor<T>(this T comp, Color color) where T: Component
        {
            MeshFilter filter = comp.GetComponent<MeshFilter>();
            if (filter != null)
            {
                var mesh = filter.mesh;
                if (mesh != null)
                {
                    var colors = mesh.colors;
                    // A mesh without vertex colors gets a new array with one entry per vertex, so
                    // every vertex ends up with the given color.
                    if(colors.Length <= 0)
                        colors = new Color[mesh.vertices.Length];
                    for (int i = 0; i < colors.Length; ++i)
                    {
                        colors[i] = color;
                    }
                    mesh.colors = colors;
                }
            }
        }

        public static void ChangeMeshColor<T>(this T comp, Color32 color) where T : Component
        {
            // Color32 converts implicitly to Color, so this overload and the uint one both end in
            // the Color version.
            Color new_color = color;
            comp.ChangeMeshColor(new_color);
        }

        public static void ChangeMeshColor<T>(this T comp, uint colorCode) where T : Component
        {
            comp.ChangeMeshColor(colorCode.ToColor());
        }

        /// <summary>
        /// 4 byte to Color
        /// </summary>
        /// <param name="colorCode"></param>
        /// <returns></returns>
        public static Color ToColor(this uint colorCode)
        {
            // Packed as RGBA from the high byte down: 0xFF0000FF gives opaque red.
            byte r = Convert.ToByte((colorCode & 0xff000000) >> 24);
            byte g = Convert.ToByte((colorCode & 0x00ff0000) >> 16);
            byte b = Convert.ToByte((colorCode & 0x0000ff00) >> 8);
            byte a = Convert.ToByte((colorCode & 0x000000ff));

            return new Color32(r,g,b,a);
        }


        /// <summary>
        /// Color returned by a 4 byte code HEX
        /// </summary>
        /// <param name="colorCode"></param>
        /// <returns></returns>
        public static Color ToColor(this int colorCode)
        {
            // The cast reinterprets the int's bits, so negative values still map to colors with a
            // red of 128 or more.
            return ((uint)colorCode).ToColor();
        }

        #endregion


        #region Color Manipulation

        public static Color ChangeAlpha(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }

        #endregion //Color Manipulation
    }
}
