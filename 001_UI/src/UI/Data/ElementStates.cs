namespace UI.Data
{
    // Colours of a widget's states, by the colour each state takes from its group.

    /// <summary>States of a button or field, as colours of the Interactive group.</summary>
    public enum ButtonState
    {
        White = InteractiveColorsNames.WhiteDefaultIcon90,
        BaseEmpty = InteractiveColorsNames.WhiteClear0,
        Selected = InteractiveColorsNames.AccentOutline30,
        Default = InteractiveColorsNames.Element100,
        Highlighted = InteractiveColorsNames.Element1Highlight100,
        Click = InteractiveColorsNames.ElementClick100,
        Inactive = InteractiveColorsNames.OutlineDisable30,
        Disable = InteractiveColorsNames.FillDisable100,
        ErrorBold = InteractiveColorsNames.Error75,
        Error = InteractiveColorsNames.Error25
    }

    /// <summary>States of a label, as colours of the Text group.</summary>
    public enum TextState
    {
        White = TextColorsNames.WhiteText100,
        Inactive = TextColorsNames.WhiteText25
    }

    /// <summary>States of a substrate or icon, as colours of the Base group.</summary>
    public enum BaseState
    {
        Dark = BaseColorsNames.Background,
        White = BaseColorsNames.WhiteAccent,
        WhiteConst = BaseColorsNames.BaseElement
    }

    /// <summary>Text-group colours by their role.</summary>
    public enum ElementColorsText
    {
        Primary = TextColorsNames.WhiteText100,
        Secondary = TextColorsNames.WhiteText50
    }

    /// <summary>Interactive-group colours by their role.</summary>
    public enum ElementColorsInteractive
    {
        Default = InteractiveColorsNames.Element100,
        AccentLightness = InteractiveColorsNames.Accent100,
        AccentDarkness = InteractiveColorsNames.AccentClick100,
        Disabled = InteractiveColorsNames.ElementDisable100,
        Attention = InteractiveColorsNames.Activate100,
        Negative = InteractiveColorsNames.Deactivate100
    }

    /// <summary>Additional-group colours by their role.</summary>
    public enum ElementColorsAdditional
    {
        SoftAccent = AdditionalColorsNames.Active20
    }

    /// <summary>Text-group colour indexes by their role, passed where an index is taken.</summary>
    public static class ThemeColorsNames
    {
        public const int Primary = (int)TextColorsNames.WhiteText100;
        public const int SecondaryText = (int)TextColorsNames.WhiteText50;
        public const int Gray = (int)TextColorsNames.WhiteText25;
    }
}
