/*
 * Plain exception subclass with a default constructor and a message-only constructor.
 */
using System;

namespace Misc
{
    public class ParseException : Exception
    {
        public ParseException()
        {
        }

        public ParseException(string message) : base(message)
        {
        }
    }
}
