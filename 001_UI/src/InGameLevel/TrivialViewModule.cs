/*
 * Builds and drives the scene objects of a board game level: one board and a fixed roster of
 * figures instantiated from prefabs in a PackCore, plus raycast queries that turn screen points
 * into figures or board coordinates. Initialize must run first, because board creation, figure
 * setup and flipping all read _modelsPack. CreateFiguresOnScene must run before SetActive,
 * RelocateFigureTo or GetFigureFromScreenPosition, since those search the Figures list it builds
 * and the list is null until then. Figures are created inactive at the world origin; callers then
 * place and show them through the returned FigureView objects.
 */
using System;
using System.Collections.Generic;
using Packs.ModelsPack;
using UnityEngine;
using Object = UnityEngine.Object;

namespace InGameLevel
{
    /// <summary>
    /// Keeps no per-frame logic; all work happens in direct calls from whoever holds the
    /// IViewModule.
    /// </summary>
    public class TrivialViewModule : MonoBehaviour, IViewModule
    {
        /// <summary>
        /// Set only by Initialize; source of the prefabs, the board and figure base transforms, and
        /// the flip and team rotation axes.
        /// </summary>
        private PackCore _modelsPack;

        /// <summary>
        /// Null until CreateFiguresOnScene runs; each call replaces it with a new list, so figures
        /// from an earlier call stay in the scene but no longer pass the membership checks or
        /// FindFigure.
        /// </summary>
        private List<FigureView> Figures { get; set; }


        /// <summary>
        /// Only stores the pack; no objects are created here.
        /// </summary>
        public void Initialize(PackCore packCore)
        {
            _modelsPack = packCore;
        }

        public void Tick()
        {
        }

#region Figures Actions

        /// <summary>
        /// Rejects a null view and any view not in the current Figures list, then toggles its
        /// GameObject, which CreateFigure leaves inactive.
        /// </summary>
        public void SetActive(FigureView targetFigureView, bool value)
        {
            Classes.AssertsManager.AssertByNull(targetFigureView);
            // Throws NullReferenceException instead if CreateFiguresOnScene has not run yet, since
            // Figures is still null.
            if (Figures.Contains(targetFigureView) == false)
                throw new Exception("targetFigureView не было в списке фигур!");

            targetFigureView.GameObject.SetActive(value);
        }

        /// <summary>
        /// The position is nullable only to pass through the null assert; a missing value is
        /// rejected before .Value is read.
        /// </summary>
        public void RelocateFigureTo(FigureView targetFigureView, Vector3? newPosition)
        {
            Classes.AssertsManager.AssertByNull(targetFigureView);
            Classes.AssertsManager.AssertByNull(newPosition);
            if (Figures.Contains(targetFigureView) == false)
                throw new Exception("targetFigureView не было в списке фигур!");

            // Writes localPosition, so the figure ends up relative to the figures folder object it
            // was parented to in CreateFigure, not at that point in world space.
            targetFigureView.GameObject.transform.localPosition = newPosition.Value;
        }

        /// <summary>
        /// Turns the figure a half turn about the pack's flip axes in its own local space; unlike
        /// SetActive and RelocateFigureTo it does not check that the view is in Figures.
        /// </summary>
        public void InstantlyFlipFigure(FigureView targetFigureView)
        {
            Classes.AssertsManager.AssertByNull(targetFigureView);
            Classes.Rotator.RotateAlongAxes(targetFigureView.GameObject,
                                            _modelsPack.Figures.FlipRotationAxes,
                                            180,
                                            Space.Self);
        }


        /// <summary>
        /// Casts a ray from the main camera through the screen point, hitting only colliders on the
        /// figures layer within MAX_RAYCAST_DISTANCE; returns null when nothing is hit.
        /// </summary>
        public FigureView GetFigureFromScreenPosition(Vector2? screenPoint)
        {
            Classes.AssertsManager.AssertByNull(screenPoint);

            FigureView resultFigureView = null;

            Ray ray = DataHandler.MainCamera.ScreenPointToRay(screenPoint.Value);
            if (Physics.Raycast(ray,
                                out RaycastHit hit,
                                Consts.MAX_RAYCAST_DISTANCE,
                                LayerMask.GetMask(Consts.LAYER_FIGURES_NAME)))
            {
                // hit.transform is the rigidbody's transform when the collider has one, otherwise
                // the collider's own transform, so the match below only succeeds if that object is
                // the figure's root GameObject rather than a child.
                GameObject hittedObject = hit.transform.gameObject;
                resultFigureView = FindFigure(hittedObject);
                // Anything on the figures layer that is not one of the created figures makes the
                // lookup fail here.
                Classes.AssertsManager.AssertByNull(resultFigureView, "В слое фигур обнаружен посторонний объект!");

                // Draws the ray up to the hit point for 5 seconds in the editor's Scene view; it
                // has no effect on the result.
                Debug.DrawRay(ray.origin, ray.direction * hit.distance, Color.red, 5);
            }

            return resultFigureView;
        }

        /// <summary>
        /// Raycasts only against the board layer and returns the world hit point, or null when the
        /// ray misses the board.
        /// </summary>
        public Vector2? GetOnBoardPoint(Vector2? screenPoint)
        {
            Classes.AssertsManager.AssertByNull(screenPoint);

            Ray ray = DataHandler.MainCamera.ScreenPointToRay(screenPoint.Value);

            if (Physics.Raycast(ray,
                                out RaycastHit hit,
                                Consts.MAX_RAYCAST_DISTANCE,
                                LayerMask.GetMask(Consts.LAYER_BOARD_NAME)))
            {
                // The cast to Vector2 keeps x and y and drops z; a hit at (1.5, 0, 2) returns
                // (1.5, 0).
                return (Vector2)hit.point;
            }

            return null;
        }

        /// <summary>
        /// Linear search over Figures by GameObject; returns null when no figure owns the object.
        /// </summary>
        private FigureView FindFigure(GameObject gameObject)
        {
            Classes.AssertsManager.AssertByNull(gameObject);

            foreach (var figure in Figures)
            {
                if (figure.GameObject.Equals(gameObject))
                    return figure;
            }

            return null;
        }

#endregion

#region Create

        /// <summary>
        /// Creates the board at the world origin with the pack's Euler rotation and a uniform
        /// scale, so BaseScale 2 gives localScale (2, 2, 2); no reference to the board is kept.
        /// </summary>
        public void CreateBoardOnScene()
        {
            GameObject boardGO = Instantiate(_modelsPack.Prefabs.Board);
            boardGO.name = "GameBoard";
            boardGO.transform.SetPositionAndRotation(Vector3.zero,
                                                     Quaternion.Euler(_modelsPack.Board.BaseRotation));
            boardGO.transform.localScale = Vector3.one * _modelsPack.Board.BaseScale;
        }

        /// <summary>
        /// Builds 32 figures, 16 per team, White first, each team in the same order; only the
        /// paired kinds get a Left or Right side. The returned list is the same instance held in
        /// Figures, so a caller who edits it changes what the membership checks accept.
        /// </summary>
        public List<FigureView> CreateFiguresOnScene()
        {
            Prefabs prefabs = _modelsPack.Prefabs;

            // Replaces any earlier list; previously created figures are not destroyed.
            Figures = new List<FigureView>();

            //White team
            Figures.Add(CreateFigure("White_PawnHelga",
                                     prefabs.HelgaPawnWhite,
                                     Types.FigureTypes.PawnHelga,
                                     Types.GameTeam.White));

            Figures.Add(CreateFigure("White_PawnQueen",
                                     prefabs.QueenPawnWhite,
                                     Types.FigureTypes.PawnQueen,
                                     Types.GameTeam.White));

            Figures.Add(CreateFigure("White_PawnCastleLeft",
                                     prefabs.CastlePawnWhite,
                                     Types.FigureTypes.PawnCastle,
                                     Types.GameTeam.White,
                                     Types.FigureOnBoardSide.Left));
            Figures.Add(CreateFigure("White_PawnCastleRight",
                                     prefabs.CastlePawnWhite,
                                     Types.FigureTypes.PawnCastle,
                                     Types.GameTeam.White,
                                     Types.FigureOnBoardSide.Right));

            Figures.Add(CreateFigure("White_PawnBishopLeft",
                                     prefabs.BishopPawnWhite,
                                     Types.FigureTypes.PawnBishop,
                                     Types.GameTeam.White,
                                     Types.FigureOnBoardSide.Left));
            Figures.Add(CreateFigure("White_PawnBishopRight",
                                     prefabs.BishopPawnWhite,
                                     Types.FigureTypes.PawnBishop,
                                     Types.GameTeam.White,
                                     Types.FigureOnBoardSide.Right));

            Figures.Add(CreateFigure("White_PawnKnightLeft",
                                     prefabs.KnightPawnWhite,
                                     Types.FigureTypes.PawnKnight,
                                     Types.GameTeam.White,
                                     Types.FigureOnBoardSide.Left));
            Figures.Add(CreateFigure("White_PawnKnightRight",
                                     prefabs.KnightPawnWhite,
                                     Types.FigureTypes.PawnKnight,
                                     Types.GameTeam.White,
                                     Types.FigureOnBoardSide.Right));

            Figures.Add(CreateFigure("White_King",
                                     prefabs.KingWhite,
                                     Types.FigureTypes.King,
                                     Types.GameTeam.White));

            Figures.Add(CreateFigure("White_Queen",
                                     prefabs.QueenWhite,
                                     Types.FigureTypes.Queen,
                                     Types.GameTeam.White));

            Figures.Add(CreateFigure("White_CastleLeft",
                                     prefabs.CastleWhite,
                                     Types.FigureTypes.Castle,
                                     Types.GameTeam.White,
                                     Types.FigureOnBoardSide.Left));
            Figures.Add(CreateFigure("White_CastleRight",
                                     prefabs.CastleWhite,
                                     Types.FigureTypes.Castle,
                                     Types.GameTeam.White,
                                     Types.FigureOnBoardSide.Right));

            Figures.Add(CreateFigure("White_BishopLeft",
                                     prefabs.BishopWhite,
                                     Types.FigureTypes.Bishop,
                                     Types.GameTeam.White,
                                     Types.FigureOnBoardSide.Left));
            Figures.Add(CreateFigure("White_BishopRight",
                                     prefabs.BishopWhite,
                                     Types.FigureTypes.Bishop,
                                     Types.GameTeam.White,
                                     Types.FigureOnBoardSide.Right));

            Figures.Add(CreateFigure("White_KnightLeft",
                                     prefabs.KnightWhite,
                                     Types.FigureTypes.Knight,
                                     Types.GameTeam.White,
                                     Types.FigureOnBoardSide.Left));
            Figures.Add(CreateFigure("White_KnightRight",
                                     prefabs.KnightWhite,
                                     Types.FigureTypes.Knight,
                                     Types.GameTeam.White,
                                     Types.FigureOnBoardSide.Right));


            //Black team
            Figures.Add(CreateFigure("Black_PawnHelga",
                                     prefabs.HelgaPawnBlack,
                                     Types.FigureTypes.PawnHelga,
                                     Types.GameTeam.Black));

            Figures.Add(CreateFigure("Black_PawnQueen",
                                     prefabs.QueenPawnBlack,
                                     Types.FigureTypes.PawnQueen,
                                     Types.GameTeam.Black));

            Figures.Add(CreateFigure("Black_PawnCastleLeft",
                                     prefabs.CastlePawnBlack,
                                     Types.FigureTypes.PawnCastle,
                                     Types.GameTeam.Black,
                                     Types.FigureOnBoardSide.Left));
            Figures.Add(CreateFigure("Black_PawnCastleRight",
                                     prefabs.CastlePawnBlack,
                                     Types.FigureTypes.PawnCastle,
                                     Types.GameTeam.Black,
                                     Types.FigureOnBoardSide.Right));

            Figures.Add(CreateFigure("Black_PawnBishopLeft",
                                     prefabs.BishopPawnBlack,
                                     Types.FigureTypes.PawnBishop,
                                     Types.GameTeam.Black,
                                     Types.FigureOnBoardSide.Left));
            Figures.Add(CreateFigure("Black_PawnBishopRight",
                                     prefabs.BishopPawnBlack,
                                     Types.FigureTypes.PawnBishop,
                                     Types.GameTeam.Black,
                                     Types.FigureOnBoardSide.Right));

            Figures.Add(CreateFigure("Black_PawnKnightLeft",
                                     prefabs.KnightPawnBlack,
                                     Types.FigureTypes.PawnKnight,
                                     Types.GameTeam.Black,
                                     Types.FigureOnBoardSide.Left));
            Figures.Add(CreateFigure("Black_PawnKnightRight",
                                     prefabs.KnightPawnBlack,
                                     Types.FigureTypes.PawnKnight,
                                     Types.GameTeam.Black,
                                     Types.FigureOnBoardSide.Right));

            Figures.Add(CreateFigure("Black_King",
                                     prefabs.KingBlack,
                                     Types.FigureTypes.King,
                                     Types.GameTeam.Black));

            Figures.Add(CreateFigure("Black_Queen",
                                     prefabs.QueenBlack,
                                     Types.FigureTypes.Queen,
                                     Types.GameTeam.Black));

            Figures.Add(CreateFigure("Black_CastleLeft",
                                     prefabs.CastleBlack,
                                     Types.FigureTypes.Castle,
                                     Types.GameTeam.Black,
                                     Types.FigureOnBoardSide.Left));
            Figures.Add(CreateFigure("Black_CastleRight",
                                     prefabs.CastleBlack,
                                     Types.FigureTypes.Castle,
                                     Types.GameTeam.Black,
                                     Types.FigureOnBoardSide.Right));

            Figures.Add(CreateFigure("Black_BishopLeft",
                                     prefabs.BishopBlack,
                                     Types.FigureTypes.Bishop,
                                     Types.GameTeam.Black,
                                     Types.FigureOnBoardSide.Left));
            Figures.Add(CreateFigure("Black_BishopRight",
                                     prefabs.BishopBlack,
                                     Types.FigureTypes.Bishop,
                                     Types.GameTeam.Black,
                                     Types.FigureOnBoardSide.Right));

            Figures.Add(CreateFigure("Black_KnightLeft",
                                     prefabs.KnightBlack,
                                     Types.FigureTypes.Knight,
                                     Types.GameTeam.Black,
                                     Types.FigureOnBoardSide.Left));
            Figures.Add(CreateFigure("Black_KnightRight",
                                     prefabs.KnightBlack,
                                     Types.FigureTypes.Knight,
                                     Types.GameTeam.Black,
                                     Types.FigureOnBoardSide.Right));


            return Figures;
        }

        /// <summary>
        /// Instantiates one figure, hides it, names it, parents it under the figures folder and
        /// applies the base transform; side stays null for single pieces such as the king or queen.
        /// </summary>
        private FigureView CreateFigure(string name,
                                        GameObject prefab,
                                        Types.FigureTypes type,
                                        Types.GameTeam team,
                                        Types.FigureOnBoardSide? side = null)
        {
            // Each call creates a new copy, so the two Left and Right figures that share a prefab
            // are separate objects.
            GameObject figureGO = Instantiate(prefab);

            // Deactivated straight away so the figure stays hidden until SetActive shows it.
            figureGO.SetActive(false);

            figureGO.name = name;
            // SetParent keeps the world transform here; the world placement in
            // SetupFigureTransform is applied after parenting.
            figureGO.transform.SetParent(CommonData.Folders.Figures.transform);

            FigureView figureView = new FigureView(figureGO,
                                                   type,
                                                   team,
                                                   side);

            // Runs after the FigureView is built because the black-team turn reads
            // figureView.Team.
            SetupFigureTransform(figureView);
            return figureView;
        }

        /// <summary>
        /// Puts the figure at the world origin with the pack's base rotation and uniform scale,
        /// then turns black figures a further half turn.
        /// </summary>
        private void SetupFigureTransform(FigureView figureView)
        {
            Classes.AssertsManager.AssertByNull(figureView);
            Classes.AssertsManager.AssertByNull(figureView.GameObject);

            // Sets world position and rotation, so the folder object's transform does not shift
            // the starting point, although later RelocateFigureTo calls are local to that folder.
            figureView.GameObject.transform.SetPositionAndRotation(Vector3.zero,
                                                                   Quaternion.Euler(_modelsPack.Figures.BaseRotation));
            figureView.GameObject.transform.localScale = Vector3.one * _modelsPack.Figures.BaseScale;

            // Only the Black team is turned, 180 degrees about the team rotation axes in local
            // space, after the base rotation has been applied.
            if (figureView.Team == Types.GameTeam.Black)
            {
                Classes.Rotator.RotateAlongAxes(figureView.GameObject,
                                                _modelsPack.Figures.TeamRotationAxes,
                                                180,
                                                Space.Self);
            }
        }

#endregion
    }
}
