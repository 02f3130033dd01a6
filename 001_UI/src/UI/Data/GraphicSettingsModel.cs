/*
 * Groups graphics settings: observable quality and screen mode, plus the resolution list model.
 */
namespace UI.Data
{
    public class GraphicSettingsModel
    {
        public Observable<GraphicQuality> GraphicQuality;
        public ResolutionModel ResolutionModel;
        public Observable<ScreenConfiguration> ScreenConfiguration;
    }
}
