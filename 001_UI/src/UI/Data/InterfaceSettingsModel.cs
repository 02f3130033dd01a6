/*
 * Groups observable interface settings: gamma, colour theme, language and interface style.
 */
using UnityEngine;

namespace UI.Data
{
    public class InterfaceSettingsModel
    {
        public Observable<float> Gamma;
        public Observable<ColorThemesName> ColorThemesName;
        public Observable<Language> Language;
        public Observable<InterfaceStyle> InterfaceStyle;
    }
}
