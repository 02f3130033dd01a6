/*
 * Modern-style variant of GameControlPanel that adds no behavior of its own.
 */
namespace UI.Game
{
    public class GameControlPanelModern : GameControlPanel
    {
    }
}
