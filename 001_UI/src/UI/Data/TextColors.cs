/*
 * Serializable set of named text colours that a ColorTheme holds as one of its colour groups,
 * edited in the Inspector.
 */
using UnityEngine;

namespace UI.Data
{
    [System.Serializable]
    public class TextColors
    {
        public Color WhiteText100;
        public Color WhiteText75;
        public Color WhiteText50;
        public Color WhiteText25;
        public Color ActiveElementText90;
        public Color BlackoutText90;
        public Color AccentText100;
        public Color InnerText100;
        public Color ActiveText100;
        public Color ActiveText50;
        public Color CorrectionText90;
    }
}
