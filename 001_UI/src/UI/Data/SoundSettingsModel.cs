/*
 * Groups observable volume levels for general output, sound effects and music.
 */
namespace UI.Data
{
    public class SoundSettingsModel
    {
        public Observable<float> GeneralVolume;
        public Observable<float> SoundsVolume;
        public Observable<float> MusicVolume;
    }
}
