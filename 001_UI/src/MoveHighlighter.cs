/*
 * Creates one marker per candidate move under the highlighted folder, using the correct or the
 * incorrect prefab according to IsActive, and Clear destroys all of them. Nothing is shown when
 * move highlighting is disabled in settings.
 */
using System.Collections.Generic;
using Classes;
using Packs.ModelsPack;
using UnityEngine;

public class MoveHighlighter
{
    private readonly PackCore _packCore;
    private readonly List<GameObject> _movePoints = new();

    public MoveHighlighter(PackCore packCore)
    {
        _packCore = packCore;
    }

    public void Highlight(List<MoveInfo> moves)
    {
        if (!SettingsProvider.Fields.Game.Highlight.Move.IsEnabled.Value) return;

        foreach (var moveInfo in moves)
        {
            // The marker is shifted by one body height per figure already on the target. An end
            // figure at Index 1 gives z = -2 × FigureBodyHeight, and an empty target gives 0,
            // before the pack offset is added.
            var heightOffset = ((moveInfo.EndFigure == null ? 0 : moveInfo.EndFigure.Index + 1) *
                                -_packCore.Figures.FigureBodyHeight);

            heightOffset += _packCore.Other.MovePointHeightOffset;
            var posInBoard = new Vector3
            {
                x = moveInfo.EndCell.Value.ToPosition().x,
                y = moveInfo.EndCell.Value.ToPosition().y,
                z = heightOffset
            };

            var movePoint = moveInfo.IsActive
                ? Object.Instantiate(_packCore.Prefabs.MovePointCorrect)
                : Object.Instantiate(_packCore.Prefabs.MovePointIncorrect);

            movePoint.transform.localPosition = posInBoard;
            // SetParent keeps the world position by default, and the position was set while the
            // object had no parent, so it acts as a world position.
            movePoint.transform.SetParent(CommonData.Folders.Highlighted.transform);
            
            _movePoints.Add(movePoint);
        }
    }

    public void Clear()
    {
        // Destroys and removes markers from the front until the list is empty.
        while (_movePoints.Count > 0)
        {
            Object.Destroy(_movePoints[0]);
            _movePoints.RemoveAt(0);
        }
    }
}
