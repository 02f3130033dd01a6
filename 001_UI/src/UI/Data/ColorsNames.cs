/*
 * Gives each colour of a theme group a fixed integer position. Every enum starts at 0 and counts
 * up in declaration order with no explicit values, so casting a name to int gives its index in
 * that group's colour list. The state and role enums in ElementStates copy these values, so
 * inserting, removing or reordering a name shifts every later index and changes which colour those
 * states pick.
 */
namespace UI.Data
{
    // Names of the colours of each group. A value indexes ColorGroup.Colors of its group, in the
    // field order of the matching class (BaseColors, TextColors, InteractiveColors,
    // AdditionalColors, BlackoutColors).

    public enum BaseColorsNames
    {
        Background,
        Substrate,
        WhiteAccent,
        ActiveElement,
        Accent,
        Header,
        BaseElement,
        Blackout
    }

    public enum TextColorsNames
    {
        WhiteText100,
        WhiteText75,
        /// <summary>
        /// WhiteText50 is 2, the value ThemeColorsNames.SecondaryText and
        /// ElementColorsText.Secondary hold.
        /// </summary>
        WhiteText50,
        WhiteText25,
        ActiveElementText90,
        BlackoutText90,
        AccentText100,
        InnerText100,
        ActiveText100,
        ActiveText50,
        CorrectionText90
    }

    public enum InteractiveColorsNames
    {
        WhiteDefaultIcon90,
        WhiteClear0,
        WhiteHighlight10,
        WhiteSelected15,
        Scroll20,
        ActiveClick20,
        ActiveElement100,
        Accent100,
        AccentClick100,
        AccentOutline30,
        Element50,
        /// <summary>
        /// Element100 is 11, the index ButtonState.Default and ElementColorsInteractive.Default
        /// resolve to.
        /// </summary>
        Element100,
        Element1Highlight100,
        ElementClick100,
        OutlineDisable30,
        FillDisableElement75,
        FillDisable100,
        ElementDisable100,
        Fill75,
        DarkDefaultIcon90,
        DarkHighlight80,
        DarkClick100,
        Error75,
        Error25,
        Deactivate100,
        Deactivate15,
        Activate100,
        Activate15
    }

    public enum AdditionalColorsNames
    {
        HalfWhite50,
        White5,
        White10,
        Active5,
        Active10,
        Active20,
        Online100,
        ActiveElement60,
        DefaultContext25,
        SystemMessage50,
        HighlightContext50,
        DisableContext90,
        Handicap100,
        Element75
    }

    public enum BlackoutColorsNames
    {
        BlackoutBDefault10,
        BlackoutBHighlight15,
        BlackoutBClick30,
        BlackoutAHighlight10,
        BlackoutAClick25,
        SeparatingElement25
    }
}
