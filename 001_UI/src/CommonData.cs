using Packs.ModelsPack;
using UnityEngine;

/// <summary>
/// Shared data of the game scene: the selected pack and the scene folders that group figures
/// and move hints (named by DataHandler.GP_PARAMS.Board.Folders).
/// </summary>
public static class CommonData
{
    public static PackCore PackCore { get; set; }

    /// <summary>
    /// Finds the scene's folder objects by their configured names.
    /// </summary>
    public static void Initialize()
    {
        var names = DataHandler.GP_PARAMS.Board.Folders;
        Folders.Figures = GameObject.Find(names.FiguresName);
        Folders.Highlighted = GameObject.Find(names.HighlightedName);
    }

    public static class Folders
    {
        public static GameObject Figures { get; internal set; }
        public static GameObject Highlighted { get; internal set; }
    }
}
