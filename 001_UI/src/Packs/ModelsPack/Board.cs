/*
 * Stores board placement data as a ScriptableObject: the first cell's pivot offset, the step to a
 * diagonal neighbour cell, and a base scale and rotation for the board model. The values come only
 * from the Inspector and are exposed read-only.
 */
using UnityEngine;

namespace Packs.ModelsPack
{
	[CreateAssetMenu(fileName = "Board`s data", menuName = "Packs/Board", order = 10)]
	public class Board : ScriptableObject
	{
		[SerializeField, Tooltip("Смещение pivot ячейки A1 относительно pivot доски")]
		private Vector3 _firstCellPivotPosition;
		[SerializeField, Tooltip("Смещение pivot диагональной ячейки (например B2) относительно базовой (A1)")]
		private Vector2 _diagonalBetweenCellPivotIncrement;
		[SerializeField, Space(10), Tooltip("Множитель базового размера модели доски")]
		private float _baseScale;
		[SerializeField, Tooltip("Базовое значение Rotation для модели доски")]
		private Vector3 _baseRotation;

		public Vector3 FirstCellPivotPosition => _firstCellPivotPosition;
		public Vector2 DiagonalBetweenCellPivotIncrement => _diagonalBetweenCellPivotIncrement;
		public float BaseScale => _baseScale;
		public Vector3 BaseRotation => _baseRotation;
	}
}
