/*
 * Holds a color as hue, saturation, value and alpha floats and converts between it and Unity's RGB
 * Color through Color.RGBToHSV and Color.HSVToRGB. The implicit operator lets it be passed
 * wherever a Color is expected.
 */
using UnityEngine;

namespace GarnoNo
{
    [System.Serializable]
    public struct ColorHSV
    {
        // Constructor.
        public ColorHSV(float h, float s, float v, float a)
        {
            this.h = Mathf.Clamp01(h);
            this.s = Mathf.Clamp01(s);
            this.v = Mathf.Clamp01(v);
            this.a = Mathf.Clamp01(a);
        }

        // Constructor.
        public ColorHSV(float h, float s, float v)
        {
            this.h = Mathf.Clamp01(h);
            this.s = Mathf.Clamp01(s);
            this.v = Mathf.Clamp01(v);
            this.a = 1f;
        }

        // Constructor.
        public ColorHSV(int h, int s, int v, int a)
        {
            // Byte-style inputs are mapped to 0..1 by dividing by 255, so 128 becomes about 0.502;
            // values outside 0..255 end up clamped to 0 or 1.
            this.h = Mathf.Clamp01(h / 255f);
            this.s = Mathf.Clamp01(s / 255f);
            this.v = Mathf.Clamp01(v / 255f);
            this.a = Mathf.Clamp01(a / 255f);
        }

        // Constructor.
        public ColorHSV(int h, int s, int v)
        {
            this.h = Mathf.Clamp01(h / 255f);
            this.s = Mathf.Clamp01(s / 255f);
            this.v = Mathf.Clamp01(v / 255f);
            this.a = 1f;
        }

        // Construct HSV from RGB color.
        public ColorHSV(Color c)
        {
            Color.RGBToHSV(c, out this.h, out this.s, out this.v);
            // Alpha is copied as given, without the clamping the other constructors apply.
            this.a = c.a;
        }

        // Convert to RGB color (inplicitly).
        public static implicit operator Color(ColorHSV c)
        {
            Color color = Color.HSVToRGB(c.h, c.s, c.v);
            color.a = c.a;
            return color;
        }

        /// <summary>
        /// The fields are public, so writing them directly skips the 0..1 clamping done at
        /// construction.
        /// </summary>
        public float h;
        public float s;
        public float v;
        public float a;
    }
}
