// Stand-in for Unity's AudioClip and AudioSource: nothing is heard; Play marks the source as
// playing for the clip's length (simulated time), volume is kept.
namespace UnityEngine
{
    public sealed partial class AudioClip : Object
    {
        public float length { get; }
    }

    public partial class AudioSource : Behaviour
    {
        private float _playingUntil = float.NegativeInfinity;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public bool isPlaying => _playingUntil == float.PositiveInfinity || Time.time < _playingUntil;

        public void Play()
        {
            float length = clip == null ? 0f : clip.length;
            _playingUntil = loop && length > 0f ? float.PositiveInfinity : Time.time + length;
        }
    }
}
