/*
 * Response holding a time, an additional time and a no-limits flag, all fixed at construction and
 * read-only afterwards.
 */
namespace Networking.Responses
{
    public class ClockSettingsSync : IResponse
    {
        public ClockSettingsSync(float time, float additionalTime, bool noLimits)
        {
            Time = time;
            AdditionalTime = additionalTime;
            NoLimits = noLimits;
        }

        public float Time { get; }
        public float AdditionalTime { get; }
        public bool NoLimits { get; }
    }
}
