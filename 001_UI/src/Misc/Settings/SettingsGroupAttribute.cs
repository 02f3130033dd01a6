/*
 * Marks a class as a nested group that the generator descends into.
 */
using System;

namespace Misc.Settings
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SettingsGroupAttribute : Attribute
    {
        
    }
}
