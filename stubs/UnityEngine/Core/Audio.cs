// Stand-in for Unity's AudioClip and AudioSource: nothing is heard; Play marks the source as
// playing for the clip's length (simulated time), volume is kept.
namespace UnityEngine
{
    public sealed partial class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = frequency > 0 ? (float) lengthSamples / frequency : 0f };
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

        public void PlayOneShot(AudioClip oneShot) => PlayOneShot(oneShot, 1f);

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot != null)
            {
                _playingUntil = System.Math.Max(_playingUntil, Time.time + oneShot.length);
            }
        }

        public void Stop()
        {
            _playingUntil = float.NegativeInfinity;
        }
    }
}
