/*
 * Checks the settings provider against PlayerPrefs. With one stored key and the rest absent,
 * construction rewrites every key with its default. Save writes field values as strings in the
 * current culture, Load reads a changed string back into a field, and ResetToDefaults restores
 * both the fields and the stored strings.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SettingsTests
    {
        private const string Volume = "ROOT:Sound:MasterVolume";
        private const string MoveHints = "ROOT:Game:Highlight:Move:IsEnabled";

        [Fact]
        public void MissingKeysGetDefaultsAndValuesGoThroughPlayerPrefs()
        {
            ClientStart.Splash();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString(Volume, "0.9");
            // Construction reads PlayerPrefs, and the 0.9 set above does not survive because
            // another key is missing.
            new SettingsProvider();
            // One key missing: every key is written with its default.
            Assert.Equal(0.5f.ToString(CultureInfo.CurrentCulture), PlayerPrefs.GetString(Volume));
            Assert.Equal(true.ToString(), PlayerPrefs.GetString(MoveHints));

            SettingsProvider.Fields.Sound.MasterVolume.Value = 0.8f;
            SettingsProvider.Fields.Game.Highlight.Move.IsEnabled.Value = false;
            SettingsProvider.Instance.Save();
            Assert.Equal(0.8f.ToString(CultureInfo.CurrentCulture), PlayerPrefs.GetString(Volume));
            Assert.Equal(false.ToString(), PlayerPrefs.GetString(MoveHints));

            // Written in the current culture's format, as Save writes it, so Load parses it back
            // as 0.25.
            PlayerPrefs.SetString(Volume, 0.25f.ToString(CultureInfo.CurrentCulture));
            SettingsProvider.Instance.Load();
            Assert.Equal(0.25f, SettingsProvider.Fields.Sound.MasterVolume.Value);

            SettingsProvider.Instance.ResetToDefaults();
            Assert.Equal(0.5f, SettingsProvider.Fields.Sound.MasterVolume.Value);
            Assert.True(SettingsProvider.Fields.Game.Highlight.Move.IsEnabled.Value);
            Assert.Equal(true.ToString(), PlayerPrefs.GetString(MoveHints));
        }
    }
}
