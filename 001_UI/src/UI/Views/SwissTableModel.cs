/*
 * Holds a list of SwissPlayerModel entries and has no behavior.
 */
using System.Collections.Generic;
using UI.Data;

namespace UI.Views
{
    public class SwissTableModel
    {
        public List<SwissPlayerModel> SwissPlayerModels;
    }
}
