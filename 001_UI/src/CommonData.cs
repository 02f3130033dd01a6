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
    /// Finds the folder objects by their configured names, creating any that the scene lacks.
    /// </summary>
    public static void Initialize()
    {
        var names = DataHandler.GP_PARAMS.Board.Folders;
        Folders.Figures = FindOrCreate(names.FiguresName);
        Folders.Highlighted = FindOrCreate(names.HighlightedName);
    }

    private static GameObject FindOrCreate(string name)
    {
        GameObject folder = GameObject.Find(name);
        return folder != null ? folder : new GameObject(name);
    }

    public static class Folders
    {
        public static GameObject Figures { get; internal set; }
        public static GameObject Highlighted { get; internal set; }
    }
}
