/*
 * Wraps a figure's scene object together with its type, team and optional side, which are checked
 * when it is built. Turning selection on or off switches the object between the figures layer and
 * the default layer by name.
 */
using System;
using static Types;
using UnityEngine;
using Classes;

public class FigureView
{
    public GameObject GameObject { get; private set; }
    public string Name { get; private set; }
    public FigureTypes Type { get; private set; }
    public GameTeam Team { get; private set; }
    public FigureOnBoardSide? Side { get; private set; }

    public FigureView(GameObject figureGameObject, FigureTypes? type, GameTeam? team, FigureOnBoardSide? side)
    {
        AssertsManager.AssertByNull(figureGameObject);
        AssertsManager.AssertByNull(type);
        AssertsManager.AssertByNull(team);

        Name = figureGameObject.name;

        var isSidelessType = type == FigureTypes.PawnHelga ||
                             type == FigureTypes.PawnQueen ||
                             type == FigureTypes.King ||
                             type == FigureTypes.Queen;

        // The side must be null for the four sideless types and set for all others. For example, a
        // Knight without a side or a King with one throws.
        if ((side == null) != isSidelessType)
        {
            throw new Exception("Недопустимая пара type:side!");
        }

        GameObject = figureGameObject;
        Type = type.Value;
        Team = team.Value;
        Side = side;
    }

    public void TurnOnSelectionFeature()
    {
        GameObject.layer = LayerMask.NameToLayer(Consts.LAYER_FIGURES_NAME);
    }

    public void TurnOffSelectionFeature()
    {
        GameObject.layer = LayerMask.NameToLayer(Consts.LAYER_DEFAULT_NAME);
    }
}
