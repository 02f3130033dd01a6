// Stand-in for Unity's Screen, Resolution and FullScreenMode: a 1920 x 1080 screen with four display
// modes; SetResolution records the new resolution.
using System;

namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        Windowed = 3
    }

    [Serializable]
    public partial struct Resolution : IEquatable<Resolution>
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public bool Equals(Resolution other) => width == other.width && height == other.height && refreshRate == other.refreshRate;
        public override bool Equals(object obj) => obj is Resolution r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(width, height, refreshRate);
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public sealed partial class Screen
    {
        private static readonly Resolution[] _resolutions =
        {
            new() { width = 1280, height = 720, refreshRate = 60 },
            new() { width = 1366, height = 768, refreshRate = 60 },
            new() { width = 1600, height = 900, refreshRate = 60 },
            new() { width = 1920, height = 1080, refreshRate = 60 },
        };

        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static Resolution[] resolutions => (Resolution[]) _resolutions.Clone();

        /// <summary>
        /// Here the mode and refresh rate are ignored and width and height change at once, whereas
        /// Unity also applies the mode and switches after the current frame.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
