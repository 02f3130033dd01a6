/*
 * Holds animation timings and offsets for figures on the board as a ScriptableObject asset,
 * created from the Packs/Animation entry of the Create menu. Each value is a private field set in
 * the Inspector and exposed through a read-only property, so code that reads the asset cannot
 * change it at runtime. No defaults or range checks apply here, so an unset field reads as zero.
 */
using UnityEngine;

namespace Packs.ModelsPack
{
	[CreateAssetMenu(fileName = "Animation params", menuName = "Packs/Animation", order = 10)]
	public class Animation : ScriptableObject
	{
		[SerializeField]
		private float _launchFigureHeightIncrement;
		[SerializeField]
		private float _launchFigureFallDuration;
		[SerializeField]
		private float _startLevelBetweenSpawnTimeDelay;
		[SerializeField]
		private float _startLevelFirstFigureDelay;
		[SerializeField]
		private float _takeFigureHeightIncrement;
		[SerializeField]
		private float _takeFigureDuration;
		[SerializeField]
		private float _placeFigureDuration;
		[SerializeField]
		private float _moveSelectedFigureDuration;
		[SerializeField]
		private float _castlingCastleMoveDuration;
		[SerializeField]
		private float _captureEnPassantMoveDuration;
		[SerializeField]
		private float _castlingPullUpPathOffset;
		[SerializeField]
		private float _captureEnPassantPullUpPathOffset;
		[SerializeField]
		private float _flipPullUpPathOffset;
		/// <summary>
		/// This is the only integer setting; every other value in the asset is a float.
		/// </summary>
		[SerializeField]
		private int _flipSpeedMultiplier;
		
		/// <summary>
		/// Each property returns its field unchanged, so the units are whatever the Inspector
		/// values mean to the code that reads them.
		/// </summary>
		public float LaunchFigureHeightIncrement => _launchFigureHeightIncrement;
		public float LaunchFigureFallDuration => _launchFigureFallDuration;
		public float StartLevelBetweenSpawnTimeDelay => _startLevelBetweenSpawnTimeDelay;
		public float StartLevelFirstFigureDelay => _startLevelFirstFigureDelay;
		public float TakeFigureHeightIncrement => _takeFigureHeightIncrement;
		public float TakeFigureDuration => _takeFigureDuration;
		public float PlaceFigureDuration => _placeFigureDuration;
		public float MoveSelectedFigureDuration => _moveSelectedFigureDuration;
		public float CastlingCastleMoveDuration => _castlingCastleMoveDuration;
		public float CaptureEnPassantMoveDuration => _captureEnPassantMoveDuration;
		public float CastlingPullUpPathOffset => _castlingPullUpPathOffset;
		public float CaptureEnPassantPullUpPathOffset => _captureEnPassantPullUpPathOffset;
		public float FlipPullUpPathOffset => _flipPullUpPathOffset;
		public int FlipSpeedMultiplier => _flipSpeedMultiplier;
	}
}
