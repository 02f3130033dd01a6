/*
 * Holds mouse sensitivity as an observable float setting.
 */
namespace UI.Data
{
    public class ControlSettingsModel
    {
        public Observable<float> MouseSensitivity;
    }
}
