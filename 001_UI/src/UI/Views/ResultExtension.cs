/*
 * Maps every tour result to the single character and the theme colour that ResultItem displays.
 * GetChar and GetColor cover the same seven cases. Any other enum value throws
 * ArgumentOutOfRangeException.
 */
using System;
using UI.Data;
using UnityEngine;

namespace UI.Views
{
    public static class ResultExtension
    {
        public static char GetChar(this ParticipantTourResult tourResult)
        {
            switch (tourResult)
            {
                case ParticipantTourResult.Win:
                    return '1';
                // LackOfOpponent shows '1' like a win, but GetColor gives it the neutral colour
                // rather than the win colour.
                case ParticipantTourResult.LackOfOpponent:
                    return '1';
                case ParticipantTourResult.Loose:
                    return '0';
                case ParticipantTourResult.InGame:
                    return '*';
                case ParticipantTourResult.Absent:
                    return '-';
                case ParticipantTourResult.Late:
                    return 'L';
                case ParticipantTourResult.Draw:
                    // '½' is a non-ASCII character, so the text font needs a glyph for it.
                    return '½';
                default:
                    throw new ArgumentOutOfRangeException(nameof(tourResult), tourResult, null);
            }
        }

        public static Color GetColor(this ParticipantTourResult tourResult)
        {
            // All four colours are read from the current theme on every call, so the result always
            // reflects the active theme.
            var emerald100 = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ElementColorsInteractive.Attention);
            var white64 = ThemeData.GetElementColor(ColorsGroup.Text, 2);
            var red24 = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ElementColorsInteractive.Negative);
            var accentLime100 = ThemeData.GetElementColor(ColorsGroup.Text, 6);

            // Draw and InGame share a colour, and Absent, Late and LackOfOpponent share another.
            switch (tourResult)
            {
                case ParticipantTourResult.Win:
                    return emerald100;
                case ParticipantTourResult.LackOfOpponent:
                    return white64;
                case ParticipantTourResult.Loose:
                    return red24;
                case ParticipantTourResult.InGame:
                    return accentLime100;
                case ParticipantTourResult.Absent:
                    return white64;
                case ParticipantTourResult.Late:
                    return white64;
                case ParticipantTourResult.Draw:
                    return accentLime100;
                default:
                    throw new ArgumentOutOfRangeException(nameof(tourResult), tourResult, null);
            }
        }
    }
}
