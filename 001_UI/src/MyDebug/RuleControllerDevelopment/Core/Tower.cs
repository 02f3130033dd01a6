/*
 * Stack of figures ordered with the bottom at index 0 and the top at the last index, with lookups
 * for neighbours and operations that merge and cut stacks. Combine moves every figure of another
 * tower onto this one and empties it. Split cuts a figure and everything above it off into a new
 * tower. TowerExtensions take a tower's type and team from its top figure.
 */
using MyDebug.RuleControllerDevelopment.Core.Figures;
using Classes;
using System;
using System.Collections.Generic;

namespace MyDebug.RuleControllerDevelopment.Core
{
    public class Tower
    {
        private List<IFigure> _figures;
        public IEnumerable<IFigure> Figures => _figures;

        /// <summary>
        /// An empty list is rejected like null, both with ArgumentNullException. The caller's list
        /// object is kept, so later changes to it change the tower.
        /// </summary>
        public Tower(List<IFigure> figures)
        {
            if (figures == null || figures.Count == 0)
            {
                throw new ArgumentNullException();
            }

            _figures = figures;
        }

        public Tower(IFigure figure)
        {
            if (figure == null)
            {
                throw new ArgumentNullException();
            }

            _figures = new List<IFigure> { figure };
        }


        public int Size => _figures.Count;

        /// <summary>
        /// On an empty tower, as left by splitting at the base, this and GetBottomFigure throw
        /// ArgumentOutOfRangeException, and so do the Type and Team extensions.
        /// </summary>
        public IFigure GetTopFigure()
        {
            return _figures[^1];
        }
        
        public IFigure GetBottomFigure()
        {
            return _figures[0];
        }

        public int? GetIndex(IFigure figure)
        {
            var index = _figures.IndexOf(figure);
            return index != -1 ? index : null;
        }

        /// <summary>
        /// Returns null when the figure is absent or is the bottom one.
        /// </summary>
        public IFigure GetLowerFigure(IFigure figure)
        {
            int? index = GetIndex(figure);
            return index is not null and > 0 ? _figures[index.Value - 1] : null;
        }

        public IFigure GetUpperFigure(IFigure figure)
        {
            int? index = GetIndex(figure);
            if (index == null)
                return null;
            bool isTopFigure = index == _figures.Count - 1;
            return isTopFigure ? null : _figures[index.Value + 1];
        }

        /// <summary>
        /// The other tower ends up empty, so its top and bottom lookups throw afterwards.
        /// </summary>
        public void Combine(Tower aboveTower)
        {
            _figures.AddRange(aboveTower._figures);
            aboveTower._figures.Clear();
        }

        #region Slicing

        /// <summary>
        /// Example: [A, B, C, D] split at C returns a new tower [C, D] and leaves [A, B]; a figure
        /// not in the tower gives null.
        /// </summary>
        public Tower Split(IFigure slicingFigure)
        {
            int slicingFigureIndex = _figures.IndexOf(slicingFigure);
            if (slicingFigureIndex == -1)
            {
                return null;
            }

            if (slicingFigureIndex == 0)
            {
                ValravioLogger.LogWarning(0, "Tower.Split не рекомендуется применять к базовой фигуре башни, так как на выходе мы получаем пустую базовую башню, что в дальнейшем может повлечь дополнительные ошибки!");
            }
            return Split(slicingFigureIndex);
        }

        private Tower Split(int slicingIndex)
        {
            if (slicingIndex >= _figures.Count)
            {
                return null; 
            }

            // GetRange copies the upper slice into a new list before RemoveRange trims this one,
            // so the two towers never share a list.
            var aboveTower = new Tower(_figures.GetRange(slicingIndex, _figures.Count - slicingIndex));
            _figures.RemoveRange(slicingIndex, _figures.Count - slicingIndex);

            return aboveTower;
        }

        #endregion
    }

    public static class TowerExtensions
    {
        public static FigureType Type(this Tower tower)
        {
            return tower.GetTopFigure().Type;
        }
        
        public static Team Team(this Tower tower)
        {
            return tower.GetTopFigure().Team;
        }
    }
}
