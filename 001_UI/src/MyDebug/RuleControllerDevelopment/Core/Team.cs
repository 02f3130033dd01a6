/*
 * The two sides; Board compares each figure's Team against these values.
 */
namespace MyDebug.RuleControllerDevelopment.Core
{
    public enum Team
    {
        White,
        Black
    }
}
