/*
 * Groups observable game settings: move highlighting, plus the figure outline toggle, colour,
 * width and alpha.
 */
using UnityEngine;

namespace UI.Data
{
    public class GameSettingsModel 
    {
        public Observable<bool> HighlightingMoves;
        public Observable<bool> OutlineFigures;

        public Observable<Color> OutlineColor;
        public Observable<float> OutlineWidth;
        public Observable<float> OutlineAlpha;
    }
}
