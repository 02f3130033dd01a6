/*
 * Applies a resolution and display mode to the screen, taken from either the UI settings model or
 * the persisted Graphics group. Both entry points funnel into _Apply, which picks a resolution
 * from a list by index and calls Screen.SetResolution at 60 Hz.
 */
using System.Collections.Generic;
using UI.Data;
using UnityEngine;

namespace Misc.Extensions
{
    public static class GraphicsSettingsExtensions
    {
        public static void Apply(this GraphicSettingsModel settings)
        {
            _Apply(settings.ResolutionModel.Resolutions, settings.ResolutionModel.CurrentResolutionIndex, settings.ScreenConfiguration);
        }

        public static void Apply(this Settings.Graphics settings)
        {
            // The stored DisplayModeIndex is cast straight to ScreenConfiguration, so its integer
            // must match that enum's values.
            _Apply(UiUtils.SettingsModelHelper.GetResolutionsList(), settings.ResolutionIndex, (ScreenConfiguration)settings.DisplayModeIndex.Value);
        }

        private static void _Apply(List<Resolution> resList, int curResIndex, ScreenConfiguration screenConf)
        {
            // An index past the end, or the -1 default, falls back to the last entry. With 5
            // resolutions and index -1, index 4 is used.
            if(curResIndex >= resList.Count || curResIndex == -1)
                curResIndex = resList.Count - 1;
            var resolution = resList[curResIndex];
            // Only these two configurations are mapped, and any other value makes the switch
            // expression throw.
            var fullScreenMode = screenConf switch
            {
                ScreenConfiguration.Fullscreen => FullScreenMode.ExclusiveFullScreen,
                ScreenConfiguration.Windowed => FullScreenMode.Windowed
            };
            Screen.SetResolution(resolution.width, resolution.height, fullScreenMode, 60);
        }
    }
}
