/*
 * On failure each helper calls CrashHandler.Report, which logs the message and shows the crash
 * dialog, and then returns to its caller, which carries on.
 */
using UnityEngine;

namespace Classes
{
    public static class AssertsManager
    {
        public static void AssertByNull<T>(T target, string assertComment = null)
        {
            // A GameObject is tested with Unity's overridden Equals, so a destroyed object also
            // counts as null; other types use a plain null comparison.
            if (target is GameObject o ? !o.Equals(null) : target != null)
            {
                return;
            }

            var targetName = typeof(T).Name;
            CrashHandler.Report($"Объект типа {targetName} был null!" +
                (assertComment == null ? "" : $" Комментарий: {assertComment}"));
        }

        public static void AssertByCond(bool condition, string assertComment = "")
        {
            // Reports when condition is true, so callers pass the failure case, for example index
            // < 0.
            if (condition)
            {
                CrashHandler.Report($"Не выполнилось условие. Текст: {assertComment}!");
            }
        }

        public static void AssertByRange(int value, int min, int max, string assertComment = "")
        {
            // Both bounds are inclusive, so value equal to min or max passes.
            if (value < min || value > max)
            {
                CrashHandler.Report($"Значение было вне диапазона. Текст: {assertComment}!");
            }
        }

        public static void AssertByRange(float value, float min, float max, string assertComment = "")
        {
            if (value < min || value > max)
            {
                CrashHandler.Report($"Значение было вне диапазона. Текст: {assertComment}!");
            }
        }
    }
}
