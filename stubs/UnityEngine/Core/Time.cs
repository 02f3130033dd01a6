// Stand-in for Unity's Time: simulated time. Each frame advances it by the host's fixed step, so
// runs repeat; inside FixedUpdate deltaTime/time answer the fixed step, as in Unity.
namespace UnityEngine
{
    public static partial class Time
    {
        private static float _time;
        private static float _deltaTime;
        private static float _fixedTime;
        private static bool _inFixedStep;

        public static float time => _inFixedStep ? _fixedTime : _time;

        public static float deltaTime => _inFixedStep ? fixedDeltaTime : _deltaTime;

        public static float fixedTime => _fixedTime;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        internal static void AdvanceFrame(float step)
        {
            _deltaTime = step;
            _time += step;
            frameCount++;
        }

        internal static void BeginFixedStep()
        {
            _fixedTime += fixedDeltaTime;
            _inFixedStep = true;
        }

        internal static void EndFixedStep()
        {
            _inFixedStep = false;
        }

        internal static void Reset()
        {
            _time = 0f;
            _deltaTime = 0f;
            _fixedTime = 0f;
            _inFixedStep = false;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }
    }
}
