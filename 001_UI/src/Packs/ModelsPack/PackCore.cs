using UnityEngine;
using static Types;

namespace Packs.ModelsPack
{
	/// <summary>
	/// Root asset of a visual pack: board placement, figure geometry, prefabs and animation
	/// timings.
	/// </summary>
	[CreateAssetMenu(fileName = "Pack core", menuName = "Packs/Core", order = 0)]
	public class PackCore : ScriptableObject
	{
		[SerializeField]
		private Board _board;
		[SerializeField]
		private Animation _animation;
		[SerializeField]
		private FiguresParams _figures;
		[SerializeField]
		private OtherParams _other;
		[SerializeField]
		private Prefabs _prefabs;

		public Board Board => _board;
		public Animation Animation => _animation;
		public FiguresParams Figures => _figures;
		public OtherParams Other => _other;
		public Prefabs Prefabs => _prefabs;

		/// <summary>
		/// Figure model geometry: heights used to stack figures and the rotations applied to the
		/// models.
		/// </summary>
		[System.Serializable]
		public class FiguresParams
		{
			[SerializeField, Tooltip("Поправка высоты pivot фигуры над ячейкой")]
			private float _pivotHeightCorrector;
			/// <summary>
			/// Example: with an increment of 0.2, the figure at index 3 in a tower sits 0.6 above
			/// the one at index 0.
			/// </summary>
			[SerializeField, Tooltip("Шаг высоты фигуры в башне на каждый индекс")]
			private float _heightByIndexIncrement;
			[SerializeField, Tooltip("Высота тела фигуры")]
			private float _figureBodyHeight;
			[SerializeField, Tooltip("Оси переворота фигуры")]
			private Axes _flipRotationAxes;
			/// <summary>
			/// Per its tooltip these axes apply only to figures of the black team.
			/// </summary>
			[SerializeField, Tooltip("Оси поворота фигур чёрной команды")]
			private Axes _teamRotationAxes;
			[SerializeField, Tooltip("Базовое значение Rotation для моделей фигур")]
			private Vector3 _baseRotation;
			/// <summary>
			/// Multiplies the model size, so 0 collapses the models and negative values mirror
			/// them.
			/// </summary>
			[SerializeField, Tooltip("Множитель базового размера моделей фигур")]
			private float _baseScale;

			public float PivotHeightCorrector => _pivotHeightCorrector;
			public float HeightByIndexIncrement => _heightByIndexIncrement;
			public float FigureBodyHeight => _figureBodyHeight;
			public Axes FlipRotationAxes => _flipRotationAxes;
			public Axes TeamRotationAxes => _teamRotationAxes;
			public Vector3 BaseRotation => _baseRotation;
			public float BaseScale => _baseScale;
		}

		[System.Serializable]
		public class OtherParams
		{
			/// <summary>
			/// Kept separate from the figure pivot corrector, so move points can be raised
			/// independently.
			/// </summary>
			[SerializeField, Tooltip("Смещение высоты точек подсветки ходов")]
			private float _movePointHeightOffset;

			public float MovePointHeightOffset => _movePointHeightOffset;
		}
	}
}
