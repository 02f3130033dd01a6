// Stand-in for Unity's Color.RGBToHSV and Color.HSVToRGB (used by the colour sliders): hue,
// saturation and value each from 0 to 1.
using System;

namespace UnityEngine
{
    public partial struct Color
    {
        public static void RGBToHSV(Color rgbColor, out float H, out float S, out float V)
        {
            float max = Math.Max(rgbColor.r, Math.Max(rgbColor.g, rgbColor.b));
            float min = Math.Min(rgbColor.r, Math.Min(rgbColor.g, rgbColor.b));
            float delta = max - min;

            V = max;
            S = max > 0f ? delta / max : 0f;

            if (delta <= 0f)
            {
                H = 0f;
                return;
            }

            float hue;
            if (max == rgbColor.r)
            {
                hue = (rgbColor.g - rgbColor.b) / delta;
            }
            else if (max == rgbColor.g)
            {
                hue = 2f + (rgbColor.b - rgbColor.r) / delta;
            }
            else
            {
                hue = 4f + (rgbColor.r - rgbColor.g) / delta;
            }

            hue /= 6f;
            H = hue < 0f ? hue + 1f : hue;
        }

        public static Color HSVToRGB(float H, float S, float V)
        {
            float h = (H - MathF.Floor(H)) * 6f;
            int sector = (int)MathF.Floor(h) % 6;
            float f = h - MathF.Floor(h);
            float p = V * (1f - S);
            float q = V * (1f - S * f);
            float t = V * (1f - S * (1f - f));

            return sector switch
            {
                0 => new Color(V, t, p, 1f),
                1 => new Color(q, V, p, 1f),
                2 => new Color(p, V, t, 1f),
                3 => new Color(p, q, V, 1f),
                4 => new Color(t, p, V, 1f),
                _ => new Color(V, p, q, 1f)
            };
        }
    }
}
