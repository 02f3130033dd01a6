/*
 * Outlines the figure under the mouse and every figure stacked above it in the same cell, but only
 * when the top figure of that stack belongs to the team to move. Renderers are cached per figure
 * at construction. Tick and Clear then switch rendering layer masks on them, and Tick clears the
 * previous outline before redrawing.
 */
using System.Collections.Generic;
using Classes;
using InGameLevel.Animation;
using static Types;
using UnityEngine;

namespace InGameLevel
{
	public class FiguresHighlighter
	{
		/// <summary>
		/// Filled once from board.Figures, so every figure that Tick and Clear visit must have been
		/// on the board at construction.
		/// </summary>
		private Dictionary<Figure, MeshRenderer> _rendererFromFigure;
		private readonly IViewModule _viewModule;
		private readonly IFigureAnimationModule _animationModule;
		private readonly Board _board;

		public FiguresHighlighter(IViewModule viewModule, IFigureAnimationModule animationModule, Board board)
		{
			_viewModule = viewModule;
			_animationModule = animationModule;
			_board = board;
			_rendererFromFigure = new Dictionary<Figure, MeshRenderer>();

			foreach (var figure in board.Figures)
			{
				if (!figure.ViewFigureView.GameObject.TryGetComponent<MeshRenderer>(out var renderer))
				{
					ValravioLogger.LogError(0, "model meshRendererGivingError");
				}
				_rendererFromFigure[figure] = renderer;
			}
		}

		public void Tick(GameTeam currentTeam)
		{
			if (!SettingsProvider.Fields.Game.Highlight.Figures.IsEnabled.Value)
			{
				return;
			}
			// Clearing comes before the animation and hover checks, so each early return leaves no
			// stale outline.
			Clear();
			if (_animationModule.IsPlayingAnimation)
			{
				return;
			}

			var mouseFigure = _viewModule.GetFigureFromScreenPosition((Vector2)Input.mousePosition);
			if (mouseFigure == null)
			{
				return;
			}
			
			var mouseModelFigure = _board.FindFigure(mouseFigure);
			if (_board.GetTopFigure(mouseModelFigure).Team != currentTeam)
			{
				return;
			}

			foreach (var figure in _board.Figures)
			{
				// Example: a cell holds indexes 0, 1 and 2, and the mouse is over 1; then 1 and 2
				// are outlined.
				if (figure.Cell.Equals(mouseModelFigure.Cell) && figure.Index >= mouseModelFigure.Index)
				{
					_rendererFromFigure[figure].renderingLayerMask =
						RenderingLayerMasksHelper.MaskFromName(Consts.RENDER_LAYER_OUTLINE_NAME);
				}
			}
		}

		public void Clear()
		{
			foreach (var figure in _board.Figures)
			{
				if (_rendererFromFigure[figure].renderingLayerMask ==
				    RenderingLayerMasksHelper.MaskFromName(Consts.RENDER_LAYER_OUTLINE_NAME))
				{
					_rendererFromFigure[figure].renderingLayerMask =
						RenderingLayerMasksHelper.MaskFromName(Consts.RENDER_LAYER_DEFAULT_NAME);
				}
			}
		}
	}
}
