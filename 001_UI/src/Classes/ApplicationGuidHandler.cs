/*
 * Lazily generates a random Guid on first read and then returns that same value for the rest of
 * the process; nothing stores it between runs.
 */
using System;

namespace Classes
{
    public static class ApplicationGuidHandler
    {
        public static Guid Guid
        {
            get
            {
                if (_guid.Equals(Guid.Empty))
                {
                    LoadGuid();
                }
                return _guid;
            }
        }

        private static void LoadGuid()
        {
            _guid = Guid.NewGuid();
        }

        private static Guid _guid;
    }
}
