/*
 * Row data for a Swiss-system standings entry: number, name, rating, points, and tie-break as
 * text.
 */
namespace UI.Data
{
    public class SwissPlayerModel
    {
        public int Number;
        public string Name;
        public int Rating;
        public int Points;
        public string TieBreak;
    }
}
