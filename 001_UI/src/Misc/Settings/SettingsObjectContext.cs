/*
 * Carries the results of one generator run: the Field<T> leaves in discovery order, with each
 * leaf's key path and default keyed by the leaf instance.
 */
using System.Collections.Generic;

namespace Misc.Settings
{
    public class SettingsObjectContext
    {
        public List<object> ListOfFields;
        public Dictionary<object, string> Accesses;
        public Dictionary<object, object> DefaultValues;
    }
}
