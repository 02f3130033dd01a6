/*
 * A data holder with a list of match strings, which starts empty.
 */
using System.Collections.Generic;

namespace UI.Views
{
    public class PlayerMatchesModel
    {
        public List<string> Matches = new List<string>();
    }
}
