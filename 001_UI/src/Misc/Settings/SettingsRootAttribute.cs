/*
 * Marks the class that TryGenerate accepts as the top of a settings tree; any other type is
 * rejected.
 */
using System;

namespace Misc.Settings
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SettingsRootAttribute : Attribute
    {
        
    }
}
