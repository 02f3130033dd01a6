namespace UI.Data
{
    // Settings values. Each is used as a selector index, so values run from 0 without gaps.

    public enum Language
    {
        Russian
    }

    public enum InterfaceStyle
    {
        Classic,
        Modern
    }

    public enum GraphicQuality
    {
        Minimum,
        Normal,
        High
    }

    public enum ScreenConfiguration
    {
        Fullscreen,
        Windowed
    }
}
