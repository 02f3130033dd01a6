/*
 * Bridges the persisted Settings object and the UI's SettingsModel. LoadSettings copies each field
 * value into the matching model property, and SaveSettings copies the other way into
 * SettingsProvider.Fields before saving. CreateSettingsModel adds the list of usable screen
 * resolutions and clamps the stored resolution index to it. CreateDefaultSettingsModel builds a
 * fresh settings tree reset to its attribute defaults and turns it into a model.
 * GetResolutionsList is also used when graphics settings are applied, so both sides index the same
 * filtered list.
 */
using System.Collections.Generic;
using Misc.Settings;
using UnityEngine;
using UI;
using UI.Data;

namespace Misc.UiUtils
{
    /// <summary>
    /// Статический класс, предоставляющий утилитарные методы для конвертации из SettingsProvider в SettingsModel
    /// </summary>
    public static class SettingsModelHelper
    {
        /// <summary>
        ///     Генерирует полный SettingsModel из переданного источника.<br />
        ///     <param name="dataSource">Источник данных, из которого будет суммирована модель</param>
        ///     <param name="targetModel">Дополняемая модель. Если null - будет создана новая</param>
        ///     <returns><see cref="SettingsModel" /> взятый целиком из переданного провайдера</returns>
        /// </summary>
        /// <remarks>внимание! По окончанию метода точка во времени берется момент, когда уже сформировались все ресолюшны</remarks>
        public static SettingsModel CreateSettingsModel(this Settings.Settings dataSource, SettingsModel targetModel = null)
        {
            // A model that is passed in is reused, so flags set on it beforehand, such as
            // IsDefault, survive.
            if (targetModel == null)
                targetModel = new SettingsModel();
            targetModel = LoadSettings(targetModel, dataSource);
            // The resolution list is rebuilt from the current screen modes on each call, replacing
            // whatever the model held.
            var resolutions = targetModel.GraphicSettings.ResolutionModel;
            {
                resolutions.Resolutions = GetResolutionsList();
                // Same fallback as when graphics are applied: -1 or an index past the end picks
                // the last resolution. A stored 7 with 4 entries becomes 3.
                if (resolutions.CurrentResolutionIndex >= resolutions.Resolutions.Count || resolutions.CurrentResolutionIndex == -1)
                    resolutions.CurrentResolutionIndex = resolutions.Resolutions.Count - 1;
            }
            return targetModel;
        }

        /// <summary>
        ///     Создает настройки по умолчанию. Использовать, в случае если нет сохраненных настроек для SettingsProvider<br />
        ///     <returns>SettingsModel со всеми значениями по умолчанию (очевидно, иначе это бессмысленно)</returns>
        /// </summary>
        /// <remarks>внимание! По окончанию метода точка во времени берется момент, когда уже сформировались все ресолюшны</remarks>
        public static SettingsModel CreateDefaultSettingsModel()
        {
            var target = new SettingsModel();
            {
                target.IsDefault = true;
            }
            // Uses a generator of its own, so the defaults go into a new settings object and not
            // into SettingsProvider.Fields.
            var settingsGenerator = new SettingsObjectGenerator();
            settingsGenerator.TryGenerate(out Settings.Settings settings, out SettingsObjectContext context);
            var settingsDataProvider = new SettingsDataProvider(context);
            // Fills each leaf with its attribute default before conversion; otherwise the leaves
            // keep the zero values from construction. For example, ResolutionIndex becomes -1
            // instead of 0, so the model picks the last resolution.
            settingsDataProvider.TryLoadDefaultValues();
            target = CreateSettingsModel(settings, target);
            return target;
        }

        /// <summary>
        /// Загружает настройки из провайдера в модель
        /// </summary>
        public static SettingsModel LoadSettings(SettingsModel model, Settings.Settings dataSource)
        {
            // Copies field by field. Field<T> values convert implicitly to T, while integer
            // indices are cast to the UI enums, so each stored number must match its enum value.
            var controlsData = dataSource.Controls;
            var interfaceData = dataSource.Interface;
            var gameData = dataSource.Game;
            var graphicData = dataSource.Graphics;
            var soundData = dataSource.Sound;

            var controlModel = model.ControlSettings;
            var interfaceModel = model.InterfaceSettings;
            var gameModel = model.GameSettings;
            var graphicModel = model.GraphicSettings;
            var soundModel = model.SoundSettings;
            controlModel.MouseSensitivity.Value = controlsData.MouseSensitivity;
            interfaceModel.Gamma.Value = interfaceData.Gamma;
            // The theme is read from ColorThemeIndex; the Ui group's ThemeName is not read here.
            interfaceModel.ColorThemesName.Value = (ColorThemesName)interfaceData.ColorThemeIndex.Value;
            interfaceModel.Language.Value = (Language)interfaceData.LanguageIndex.Value;
            interfaceModel.InterfaceStyle.Value = (InterfaceStyle)interfaceData.StyleIndex.Value;
            gameModel.HighlightingMoves.Value = gameData.Highlight.Move.IsEnabled;
            gameModel.OutlineFigures.Value = gameData.Highlight.Figures.IsEnabled;
            gameModel.OutlineColor.Value = gameData.Highlight.Figures.MainColor;
            gameModel.OutlineWidth.Value = gameData.Highlight.Figures.Thickness;
            gameModel.OutlineAlpha.Value = gameData.Highlight.Figures.Opacity;
            graphicModel.GraphicQuality.Value = (GraphicQuality)graphicData.QualityIndex.Value;
            // The raw stored index, possibly -1, is copied as is; CreateSettingsModel clamps it
            // once the resolution list is known.
            graphicModel.ResolutionModel.CurrentResolutionIndex.Value = graphicData.ResolutionIndex;
            graphicModel.ScreenConfiguration.Value = (ScreenConfiguration)graphicData.DisplayModeIndex.Value;

            soundModel.GeneralVolume.Value = soundData.MasterVolume;
            return model;
        }

        /// <summary>
        /// Сохраняет настройки из модели в провайдер
        /// </summary>
        public static void SaveSettings(SettingsModel dataSource)
        {
            // Writes into the shared SettingsProvider.Fields tree rather than into a passed
            // object, and persists it at the end through SettingsProvider.Instance.Save.
            var controlsModel = SettingsProvider.Fields.Controls;
            var interfaceModel = SettingsProvider.Fields.Interface;
            var gameModel = SettingsProvider.Fields.Game;
            var graphicModel = SettingsProvider.Fields.Graphics;
            var soundModel = SettingsProvider.Fields.Sound;

            var controlData = dataSource.ControlSettings;
            var interfaceData = dataSource.InterfaceSettings;
            var gameData = dataSource.GameSettings;
            var graphicData = dataSource.GraphicSettings;
            var soundData = dataSource.SoundSettings;
            controlsModel.MouseSensitivity.Value = controlData.MouseSensitivity;
            interfaceModel.Gamma.Value = interfaceData.Gamma;
            interfaceModel.ColorThemeIndex.Value = (int)interfaceData.ColorThemesName.Value;
            interfaceModel.LanguageIndex.Value = (int)interfaceData.Language.Value;
            interfaceModel.StyleIndex.Value = (int)interfaceData.InterfaceStyle.Value;
            // The theme is written twice: as an integer index in Interface and as the enum value
            // in the Ui group.
            SettingsProvider.Fields.Ui.ThemeName.Value = interfaceData.ColorThemesName.Value;
            gameModel.Highlight.Move.IsEnabled.Value = gameData.HighlightingMoves;
            gameModel.Highlight.Figures.IsEnabled.Value = gameData.OutlineFigures;
            gameModel.Highlight.Figures.MainColor.Value = gameData.OutlineColor;
            gameModel.Highlight.Figures.Thickness.Value = gameData.OutlineWidth;
            gameModel.Highlight.Figures.Opacity.Value = gameData.OutlineAlpha;
            graphicModel.QualityIndex.Value = (int)graphicData.GraphicQuality.Value;
            graphicModel.ResolutionIndex.Value = graphicData.ResolutionModel.CurrentResolutionIndex;
            graphicModel.DisplayModeIndex.Value = (int)graphicData.ScreenConfiguration.Value;

            // Enum values are cast back to integers above, mirroring the casts in LoadSettings, so
            // a save followed by a load gives back the same model values.
            soundModel.MasterVolume.Value = soundData.GeneralVolume;
            SettingsProvider.Instance.Save();
        }

        /// <summary>
        /// Возвращает список доступных ресолюшенов для пользователя
        /// </summary>
        public static List<Resolution> GetResolutionsList()
        {
            var supportedResolutions = Screen.resolutions;
            var result = new List<Resolution>();
            foreach (var res in supportedResolutions)
            {
                var mod = res;
                // The refresh rate is zeroed so that modes differing only in rate compare equal
                // and collapse into one. For example, 1920x1080 at 60 Hz and at 144 Hz become a
                // single entry.
                mod.refreshRate = 0;
                // Modes narrower or shorter than the minimum size are dropped. The rest keep the
                // order of Screen.resolutions, so the last entry is whichever mode Unity lists
                // last.
                if (mod.width < Consts.MIN_SCREEN_SIZE.width || mod.height < Consts.MIN_SCREEN_SIZE.height)
                    continue;
                
                // Resolution is a struct, so Contains compares field values and the first
                // occurrence of each size wins.
                if(!result.Contains(mod))
                    result.Add(mod);
            }

            return result;
        }
    }
    
}
