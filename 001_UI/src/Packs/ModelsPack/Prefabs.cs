/*
 * Serializable holder of a pack's prefab references. GameScene.CreatePack sets Board and both move
 * points, then gives every field still null a figure prefab named after it, so any GameObject
 * field added here becomes a figure there.
 */
using UnityEngine;

namespace Packs.ModelsPack
{
	/// <summary>
	/// Prefabs of a pack: the board, the move hint points and every figure of both teams.
	/// </summary>
	[System.Serializable]
	public class Prefabs
	{
		public GameObject Board;
		public GameObject MovePointCorrect;
		public GameObject MovePointIncorrect;

		/// <summary>
		/// White's ten figures: five pawn kinds, then five pieces.
		/// </summary>
		public GameObject HelgaPawnWhite;
		public GameObject QueenPawnWhite;
		public GameObject CastlePawnWhite;
		public GameObject BishopPawnWhite;
		public GameObject KnightPawnWhite;
		public GameObject KingWhite;
		public GameObject QueenWhite;
		public GameObject CastleWhite;
		public GameObject BishopWhite;
		public GameObject KnightWhite;

		/// <summary>
		/// Black's ten mirror White's, differing only in the suffix.
		/// </summary>
		public GameObject HelgaPawnBlack;
		public GameObject QueenPawnBlack;
		public GameObject CastlePawnBlack;
		public GameObject BishopPawnBlack;
		public GameObject KnightPawnBlack;
		public GameObject KingBlack;
		public GameObject QueenBlack;
		public GameObject CastleBlack;
		public GameObject BishopBlack;
		public GameObject KnightBlack;
	}
}
