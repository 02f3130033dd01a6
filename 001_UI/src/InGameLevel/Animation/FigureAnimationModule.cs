/*
 * Drives the on-screen animation of board figures by building chains of activities for taking,
 * placing (normal move, castling, en passant), returning and dragging figures, and for the opening
 * drop of each team. Each chain runs through one ActivitiesProvider, and only Tick advances it. A
 * map from figure view to activity records which views are busy. New placement animations are
 * queued after a running one instead of overlapping it, and a final notifying node clears the map
 * entries. Figures stacked above a taken figure copy its movement through FigureFollowHandler
 * entries until FinishPlacingFigure removes them. IsPlayingAnimation is true while either
 * collection has an entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Classes;
using Misc;
using Misc.ActivitiesSystem;
using Misc.ActivitiesSystem.Activities;
using Misc.LerpMethods;
using Packs.ModelsPack;
using static Types;
using ActivitiesDictionary = System.Collections.Generic.Dictionary<FigureView, Misc.ActivitiesSystem.IActivity>;
using FigureFollowHandlersDictionary = System.Collections.Generic.Dictionary<FigureView, InGameLevel.Animation.FigureFollowHandler>;

namespace InGameLevel.Animation
{
    public class FigureAnimationModule : IFigureAnimationModule
    {
        /// <summary>
        /// Keyed by the view of the figure that follows. Assigning again for the same view replaces
        /// its handler, so a view has at most one target.
        /// </summary>
        private readonly FigureFollowHandlersDictionary _followHandlers = new FigureFollowHandlersDictionary();
        /// <summary>
        /// Views animated together share one entry that points to the same activity. An entry stays
        /// until the chain's last node removes it or TerminateFigureAcitivity removes it.
        /// </summary>
        private readonly ActivitiesDictionary _figureActivityMap = new ActivitiesDictionary();

        private readonly IViewModule _viewModule;
        private readonly IActivitiesProvider _activitiesProvider;
        private readonly Board _board;
        private readonly Packs.ModelsPack.Animation _animationParams;

        public FigureAnimationModule(IViewModule viewModule, Board board, Packs.ModelsPack.Animation animationParams)
        {
            _activitiesProvider = new ActivitiesProvider();
            _viewModule = viewModule;
            _board = board;
            _animationParams = animationParams;
        }

        public bool IsPlayingAnimation => _followHandlers.Count > 0 || _figureActivityMap.Count > 0;

        private UnityEngine.Vector3 TakeFigureHeightOffset => World.Up * _animationParams.TakeFigureHeightIncrement;
        private UnityEngine.Vector3 FlipPullUpPathOffset => World.Up * _animationParams.FlipPullUpPathOffset;
        private UnityEngine.Vector3 CastlingPullUpPathOffset => World.Up * _animationParams.CastlingPullUpPathOffset;

        private UnityEngine.Vector3 CaptureEnPassantPullUpPathOffset =>
            World.Up * _animationParams.CaptureEnPassantPullUpPathOffset;

        private UnityEngine.Vector3 LaunchFigureHeightOffset =>
            World.Up * _animationParams.LaunchFigureHeightIncrement;

        private float TakeFigureDuration => _animationParams.TakeFigureDuration;
        private float PlaceFigureDuration => _animationParams.PlaceFigureDuration;
        private float CastlingCastleMoveDuration => _animationParams.CastlingCastleMoveDuration;
        private float CaptureEnPassantMoveDuration => _animationParams.CaptureEnPassantMoveDuration;
        private float MoveSelectedFigureDuration => _animationParams.MoveSelectedFigureDuration;
        private float StartLevelBetweenSpawnTimeDelay => _animationParams.StartLevelBetweenSpawnTimeDelay;
        private float LaunchFigureFallDuration => _animationParams.LaunchFigureFallDuration;
        /// <summary>
        /// Fixed at half a second, unlike the other durations, which come from the animation
        /// parameters.
        /// </summary>
        private float FlipDuration => 0.5f;
        private UnityEngine.Vector3 FlipAxis => World.Right;

        /// <summary>
        /// The property builds a new LinearLerp on each read, so every activity gets its own
        /// instance.
        /// </summary>
        private ILerpMethod LerpMethod => new LinearLerp();

        #region [Жизненный цикл]

        /// <summary>
        /// Followers tick after the provider, so they read target transforms that this frame's
        /// activities have already moved.
        /// </summary>
        public void Tick()
        {
            _activitiesProvider.Tick();
            foreach (var followHandler in _followHandlers.Values)
            {
                followHandler.Tick();
            }
        }

        #endregion

        #region [Фигуры. Передвижение по полю]

        /// <summary>
        /// Lifts a figure together with everything stacked on it. The figures above do not get
        /// activities of their own; they follow the lifted figure.
        /// </summary>
        public void Take(Figure figure)
        {
            ValravioLogger.Log(2, $"Начато взятие фигуры игроком");
            AssertsManager.AssertByNull(figure);

            var cell = figure.Cell;
            var topItemIndex = _board.GetTopFigure(cell).Index;

            // The check covers the figure and every figure above it, and it runs before any
            // follower is created. If one of them is busy, the method returns and nothing changes.
            for (int i = figure.Index; i <= topItemIndex; i++)
            {
                var figureOfStack = _board.FindFigure(cell, i);
                FigureView viewFigure = figureOfStack.ViewFigureView;
                if (HasPlayingActivity(viewFigure))
                {
                    ValravioLogger.LogWarning
                        (2, "Попытка TakeFigure() взять фигуру, находящуюся в движении!");
                    return;
                }
            }
            // Starts at Index + 1, so only the figures above follow. The taken figure itself gets
            // the move activity.
            for (int i = figure.Index + 1; i <= topItemIndex; i++)
            {
                var figureOfStack = _board.FindFigure(cell, i);
                StartFollowFigure(figureOfStack, figure);
            }

            var viewFigureView = figure.ViewFigureView;
            var upMoveActivity = new MoveToActivity
            (
                viewFigureView,
                GetCellPosition(figure.Cell, figure.Index) + TakeFigureHeightOffset,
                TakeFigureDuration,
                LerpMethod
            );

            StartFigureActivity(upMoveActivity, viewFigureView);
        }

        /// <summary>
        /// Moves the view back to the slot of its model's current cell and index, plays the sound,
        /// then releases the figures that follow it. StartOrAppendActivity queues this after a
        /// running animation such as the lift from Take.
        /// </summary>
        public void MoveViewToModel(Figure figure)
        {
            UnityEngine.Debug.Log("Начато перемещение view фигуры на место её модели");
            AssertsManager.AssertByNull(figure);

            var viewFigureView = figure.ViewFigureView;
            var activity = new ActivitiesChainBuilder()
                           .AddNode(new MoveToActivity
                           (
                               viewFigureView,
                               GetCellPosition(figure.Cell, figure.Index),
                               PlaceFigureDuration,
                               LerpMethod
                           ))
                           .AddNode(new NotifyingActivity(PlayPlacingSound))
                           .AddNode(new NotifyingActivity(() => FinishPlacingFigure(figure)))
                           .Build();

            StartOrAppendActivity(activity, viewFigureView);
        }

        /// <summary>
        /// Every figure and position is read from the board model when this method runs, not when
        /// the chain plays. Node order: optional hover and flip of the target's top figure, the
        /// mover's descent, a sound, optional flip of the figure under the mover's old spot,
        /// releasing followers, and an optional flip of the active stack's top.
        /// </summary>
        public void PlaceDefault(Figure figure, Cell targetCell, RuleMovingFlipTargets flipTargets)
        {
            AssertsManager.AssertByNull(figure);

            var targetTopModel = _board.GetTopFigure(targetCell);
            var activeTopModel = _board.GetTopFigure(figure);
            
            // The number of figures already on the target cell, which is also the slot the mover
            // lands in. Example: an empty cell gives 0, and a top figure at index 2 gives 3.
            int targetStackedFigureHeight = targetTopModel == null ? 0 : targetTopModel.Index + 1;
            var activityChain = new ActivitiesChainBuilder();

            #region [Фликинг на target фигуре]

            // The mover first hovers two flip offsets above the landing spot. This leaves room for
            // the target's top figure, which is raised one offset less than the mover, to turn
            // over beneath it.
            if (flipTargets.HasFlag(RuleMovingFlipTargets.Target))
            {
                // This branch reads targetTopModel, so the Target flag needs a figure on the
                // target cell.
                activityChain.AddNode(new MoveToActivity
                (
                    figure.ViewFigureView,
                    GetCellPosition(targetCell, targetStackedFigureHeight) + FlipPullUpPathOffset * 2,
                    TakeFigureDuration,
                    LerpMethod)
                );

                #region flip

                var targetFlipActivities = new ActivitiesChainBuilder();

                var fromPosition = GetCellPosition(targetTopModel.Cell, targetTopModel.Index);
                // The offset is added once, so the flipped figure rises one offset above its
                // cell. This keeps it below the height the mover hovers at.
                var pullUpPosition = fromPosition + FlipPullUpPathOffset;

                targetFlipActivities.AddNode(new MoveToActivity
                (
                    targetTopModel.ViewFigureView,
                    pullUpPosition,
                    TakeFigureDuration,
                    LerpMethod)
                );
                targetFlipActivities.AddNode(new FlipActivity
                (
                    targetTopModel.ViewFigureView,
                    FlipAxis, 
                    LerpMethod, 
                    FlipDuration)
                );
                targetFlipActivities.AddNode(new MoveToActivity
                (
                    targetTopModel.ViewFigureView,
                    fromPosition,
                    PlaceFigureDuration,
                    LerpMethod)
                );

                targetFlipActivities.AddNode(new NotifyingActivity(PlayPlacingSound));

                activityChain.AddNode(targetFlipActivities.Build());

                #endregion
            }

            #endregion

            activityChain.AddNode(new MoveToActivity
            (
                figure.ViewFigureView,
                GetCellPosition(targetCell, targetStackedFigureHeight),
                PlaceFigureDuration,
                LerpMethod 
            ));
            activityChain.AddNode(new NotifyingActivity(PlayPlacingSound));

            #region [Фликинг под активной фигуры]

            if (flipTargets.HasFlag(RuleMovingFlipTargets.UnderActive))
            {
                var underActiveFlipActivities = new ActivitiesChainBuilder();
                
                // Looks up the figure directly below the mover in the cell the mover starts from,
                // so the mover must not be at index 0.
                var underActiveFigure = _board.FindFigure(figure.Cell, figure.Index - 1);
                var fromUnderActivePosition = GetCellPosition(figure.Cell, underActiveFigure.Index);
                var pullUpUnderActivePosition = fromUnderActivePosition + FlipPullUpPathOffset;

                underActiveFlipActivities.AddNode(new MoveToActivity
                (
                    underActiveFigure.ViewFigureView,
                    pullUpUnderActivePosition,
                    TakeFigureDuration,
                    LerpMethod)
                );
                underActiveFlipActivities.AddNode(new FlipActivity
                (
                    underActiveFigure.ViewFigureView,
                    FlipAxis,
                    LerpMethod,
                    FlipDuration
                ));
                underActiveFlipActivities.AddNode(new MoveToActivity
                (
                    underActiveFigure.ViewFigureView,
                    fromUnderActivePosition,
                    PlaceFigureDuration,
                    LerpMethod)
                );
                underActiveFlipActivities.AddNode(new NotifyingActivity(PlayPlacingSound));

                activityChain.AddNode(underActiveFlipActivities.Build());
            }

            #endregion
            
            // Placed before the active flip. Once followers are removed, the active stack's top is
            // no longer moved onto the mover each Tick and can be lifted and flipped on its own.
            activityChain.AddNode(new NotifyingActivity(() => FinishPlacingFigure(figure)));

            #region [Фликинг стейкка на активной фигуре]

            if (flipTargets.HasFlag(RuleMovingFlipTargets.Active))
            {
                var activeFlipActivities = new ActivitiesChainBuilder();
                
                // The slot the active stack's top reaches after landing. Example: with 2 figures
                // on the target, the mover at index 1 and the active top at index 3, the slot is 2
                // + 3 - 1 = 4.
                var activeFigurePosition = GetCellPosition(targetCell, targetStackedFigureHeight + activeTopModel.Index - figure.Index);
                var activeFigurePullUpPosition = activeFigurePosition + FlipPullUpPathOffset;

                activeFlipActivities.AddNode(new MoveToActivity
                (
                    activeTopModel.ViewFigureView,
                    activeFigurePullUpPosition,
                    TakeFigureDuration,
                    LerpMethod)
                );
                activeFlipActivities.AddNode(new FlipActivity
                (
                    activeTopModel.ViewFigureView,
                    FlipAxis,
                    LerpMethod, 
                    FlipDuration
                ));
                activeFlipActivities.AddNode(new MoveToActivity
                (
                    activeTopModel.ViewFigureView,
                    activeFigurePosition,
                    PlaceFigureDuration,
                    LerpMethod)
                );
                activeFlipActivities.AddNode(new NotifyingActivity(PlayPlacingSound));

                activityChain.AddNode(activeFlipActivities.Build());
            }

            #endregion

            var resultActivity = activityChain.Build();
            // activeTopModel may be the mover itself when nothing is stacked on it. The duplicate
            // view only writes the same map key twice.
            var figures = new List<FigureView>{figure.ViewFigureView, activeTopModel.ViewFigureView};
            if (targetTopModel != null)
            {
                figures.Add(targetTopModel.ViewFigureView);
            }
            StartOrAppendActivity(resultActivity, figures.ToArray());
        }

        /// <summary>
        /// Two chains run in parallel. The figure moves straight to the target cell's bottom slot,
        /// while the castle rises, crosses at the raised height and drops onto its destination.
        /// Each chain ends by releasing its own followers.
        /// </summary>
        public void PlaceCastling(Figure figure, Cell targetCell, Figure castleFigure, Cell castleDestCell)
        {
            AssertsManager.AssertByNull(targetCell);
            AssertsManager.AssertByNull(castleFigure);
            AssertsManager.AssertByNull(castleDestCell);

            var targetPosition = GetCellPosition(targetCell);
            var castlePositions = new[]
            {
                GetCellPosition(castleFigure.Cell) + CastlingPullUpPathOffset,
                GetCellPosition(castleDestCell) + CastlingPullUpPathOffset,
                GetCellPosition(castleDestCell),
            };
            var pullUpParallelActivity = new ActivitiesChainBuilder();
            var figureActivity = new ActivitiesChainBuilder();
            figureActivity.AddNode(new MoveToActivity
            (
                figure.ViewFigureView,
                targetPosition,
                PlaceFigureDuration,
                LerpMethod
            ));
            figureActivity.AddNode(new NotifyingActivity(PlayPlacingSound));
            figureActivity.AddNode(new NotifyingActivity(() => FinishPlacingFigure(figure)));
            var castleActivity = new ActivitiesChainBuilder();
            castleActivity.AddNode(new MoveToActivity
            (
                castleFigure.ViewFigureView,
                castlePositions[0],
                TakeFigureDuration,
                LerpMethod
            ));
            castleActivity.AddNode(new MoveToActivity
            (
                castleFigure.ViewFigureView,
                castlePositions[1],
                CastlingCastleMoveDuration,
                LerpMethod
            ));
            castleActivity.AddNode(new MoveToActivity
            (
                castleFigure.ViewFigureView,
                castlePositions[2],
                PlaceFigureDuration,
                LerpMethod
            ));
            castleActivity.AddNode(new NotifyingActivity(PlayPlacingSound));
            castleActivity.AddNode(new NotifyingActivity(() => FinishPlacingFigure(castleFigure)));
            pullUpParallelActivity.AddParallelNodes(figureActivity.Build(), castleActivity.Build());

            StartOrAppendActivity(
                pullUpParallelActivity.Build(),
                figure.ViewFigureView, castleFigure.ViewFigureView);
        }

        public void PlaceEnPassant(Figure figure, Cell targetCell, Figure otherPawnFigure)
        {
            AssertsManager.AssertByNull(targetCell);
            AssertsManager.AssertByNull(otherPawnFigure);

            // The captured pawn is lifted one offset above its own slot and carried over the
            // target cell at that height. It then drops to slot 0.
            var pawnPositions = new[]
            {
                GetCellPosition(otherPawnFigure.Cell, otherPawnFigure.Index) + CaptureEnPassantPullUpPathOffset,
                GetCellPosition(targetCell, otherPawnFigure.Index) + CaptureEnPassantPullUpPathOffset,
                GetCellPosition(targetCell, 0)
            };
            // The mover travels two offsets up, above the pawn's single offset, so their paths
            // stay apart. It then settles in slot 1, on top of the captured pawn.
            var figurePositions = new[]
            {
                GetCellPosition(targetCell, otherPawnFigure.Index) + CaptureEnPassantPullUpPathOffset * 2,
                GetCellPosition(targetCell, 1),
            };

            var figureActivity = new ActivitiesChainBuilder();
            figureActivity.AddNode(new MoveToActivity
            (
                figure.ViewFigureView,
                figurePositions[0],
                PlaceFigureDuration,
                LerpMethod
            ));

            var otherPawnMoveActivity = new ActivitiesChainBuilder();
            otherPawnMoveActivity.AddNode(new MoveToActivity
            (
                otherPawnFigure.ViewFigureView,
                pawnPositions[0],
                TakeFigureDuration,
                LerpMethod
            ));
            otherPawnMoveActivity.AddNode(new MoveToActivity
            (
                otherPawnFigure.ViewFigureView,
                pawnPositions[1],
                CaptureEnPassantMoveDuration,
                LerpMethod
            ));
            // The second parallel pair, which lowers both figures, starts as the builder's next
            // node after the first pair. Only the captured pawn's followers are released at the
            // end.
            var resultActivity = new ActivitiesChainBuilder()
                                 .AddParallelNodes(
                                     figureActivity.Build(),
                                     otherPawnMoveActivity.Build())
                                 .AddParallelNodes(
                                     new MoveToActivity
                                     (
                                         figure.ViewFigureView,
                                         figurePositions[1],
                                         PlaceFigureDuration,
                                         LerpMethod
                                     ),
                                     new MoveToActivity
                                     (
                                         otherPawnFigure.ViewFigureView,
                                         pawnPositions[2],
                                         PlaceFigureDuration,
                                         LerpMethod
                                     ))
                                 .AddNode(new NotifyingActivity(PlayPlacingSound))
                                 .AddNode(new NotifyingActivity(() => FinishPlacingFigure(otherPawnFigure)))
                                 .Build();
            StartOrAppendActivity(
                resultActivity,
                figure.ViewFigureView, otherPawnFigure.ViewFigureView);
        }

        public void Return(Figure figure)
        {
            UnityEngine.Debug.Log("Начат возврат фигуры домой");
            AssertsManager.AssertByNull(figure, 
                "При вызове метода возврата активная фигура не может быть null!");
            MoveViewToModel(figure);
        }

        /// <summary>
        /// Ends any animation the figure is in and removes its map entry first, so
        /// StartFigureActivity finds no entry. The move then uses the selected-figure duration.
        /// </summary>
        public void MoveToCellPosition(Figure figure, Cell cell, int index = 0)
        {
            FigureView figureView = figure.ViewFigureView;
            TerminateFigureAcitivity(figureView);
            UnityEngine.Vector3 position = GetCellPosition(cell, index);
            var activity = new ActivitiesChainBuilder()
                           .AddNode(new MoveToActivity(figureView, position, MoveSelectedFigureDuration, LerpMethod))
                           .Build();

            StartFigureActivity(activity, figure.ViewFigureView);
        }

        #endregion

        #region [Фигуры. Анимация в начале матча]

        /// <summary>
        /// Each team's wave times are computed on their own, both starting from group 0, so the two
        /// waves play at the same time.
        /// </summary>
        public void StartLocalLevelPlacement()
        {
            PlaceFiguresWithWavesAnimation(GameTeam.White);
            PlaceFiguresWithWavesAnimation(GameTeam.Black);
        }

        /// <summary>
        /// Places only playerTeam's figures. isInstantly skips the animation.
        /// </summary>
        public void StartNetworkLevelPlacement(GameTeam playerTeam, bool isInstantly = false)
        {
            if (isInstantly)
            {
                PlaceFiguresInstantly(playerTeam);
                return;
            }

            PlaceFiguresWithWavesAnimation(playerTeam);
        }

        /// <summary>
        /// Moves and shows the figures directly, without creating activities. The activity map
        /// stays empty and IsPlayingAnimation is not affected.
        /// </summary>
        private void PlaceFiguresInstantly(GameTeam playerTeam)
        {
            foreach (var figure in _board.Figures.Where(figure => figure.Team == playerTeam))
            {
                UnityEngine.Vector3 location = GetCellPosition(figure.Cell);
                _viewModule.RelocateFigureTo(figure.ViewFigureView, location);
                figure.ViewFigureView.GameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Reads the board when it runs, so it uses the target's cell at that moment. It removes
        /// the followers for every index above the target up to the top figure.
        /// </summary>
        private void StopAllFiguresOnTopFromFollowing(Figure target)
        {
            var baseCell = target.Cell;
            Figure topFigure = _board.GetTopFigure(baseCell);

            int topIdx = topFigure.Index;

            for (int i = target.Index + 1; i <= topIdx; i++)
            {
                StopFollowingFigure(_board.FindFigure(baseCell, i));
            }
        }

        // Фигуры команды 'делятся' на воображаемые группы,
        // номер которых зависит от ряда и столбца клетки фигуры.
        // Для каждой фигуры вычисляется смещение времени по формуле
        // time = numOfGroup * TimeBetweenGroups, 
        // где numOfGroup - номер группы, а TimeBetweenGroups - время между высадкой групп. 

        #region PlaceFiguresWithWavesAnimation

        private void PlaceFiguresWithWavesAnimation(GameTeam playerTeam)
        {
            using IEnumerator<Figure> figures =
                _board.Figures.Where(figure => figure.Team == playerTeam).GetEnumerator();

            while (figures.MoveNext())
            {
                Figure figure = figures.Current;

                // Что такое группа -- описано над методом.
                int numOfGroup;
                if (GameTeam.White == playerTeam)
                {
                    // White takes row 1 from X = 1 to 8 as groups 0 to 7. Any other row runs
                    // backwards as 16 - X, so X = 8 gives 8 and X = 1 gives 15: one snake over two
                    // rows.
                    numOfGroup = figure.Cell.Y == 1
                        ? figure.Cell.X - 1
                        : 8 - figure.Cell.X + 8;
                }
                else
                {
                    // Black mirrors this. Row 8 gives 8 - X (X = 8 is group 0), and other rows
                    // give 7 + X (X = 1 is 8, X = 8 is 15).
                    numOfGroup = figure.Cell.Y == 8
                        ? 8 - figure.Cell.X
                        : 8 + figure.Cell.X - 1;
                }

                // The delay parameter is in milliseconds. Example: with a delay of 50 and group
                // 15, 750 ms becomes 0.75 s.
                float offsetTime = ConvertToSeconds(numOfGroup * StartLevelBetweenSpawnTimeDelay);

                UnityEngine.Vector3 endPosition = GetCellPosition(figure.Cell);
                UnityEngine.Vector3 startPosition = endPosition + LaunchFigureHeightOffset;

                // The view is moved to its height offset before the delay. It becomes active only
                // when the notifying node runs and then falls to its cell's slot 0.
                _viewModule.RelocateFigureTo(figure.ViewFigureView, startPosition);
                var activity = new ActivitiesChainBuilder()
                               .AddNode(new DelayActivity(offsetTime))
                               .AddNode(new NotifyingActivity
                               (
                                   calledMethod: () => figure.ViewFigureView.GameObject.SetActive(true)
                               ))
                               .AddNode(new MoveToActivity
                               (
                                   figure.ViewFigureView,
                                   endPosition,
                                   LaunchFigureFallDuration,
                                   LerpMethod
                               ))
                               .Build();
                StartFigureActivity(activity, figure.ViewFigureView);
            }
        }
        #endregion

        private void TerminateFigureAcitivity(FigureView figureViewView)
        {
            // The map entry is removed even when there is no activity, so the figure is always
            // free for a new StartFigureActivity.
            if(_figureActivityMap.TryGetValue(figureViewView, out var activity))
            {
                TerminateActivity(activity);
            }
            RemoveFiguresFromActivityMap(figureViewView);
        }

        private void FinishPlacingFigure(Figure figure)
        {
            StopAllFiguresOnTopFromFollowing(figure);
        }

        #endregion

        #region [Работа с Activity]

        private void TerminateActivity(IActivity activity) => _activitiesProvider.Terminate(activity);
        private void CompleteActivity(IActivity activity) => _activitiesProvider.Complete(activity);

        /// <summary>
        /// The given activity is wrapped with a last node that removes the figures from the map.
        /// The map is filled before Start, so the views count as busy from the first Tick.
        /// </summary>
        private void StartFigureActivity(IActivity activity,
            params FigureView[] figures)
        {
            foreach (var f in figures) AssertsManager.AssertByCond(_figureActivityMap.ContainsKey(f),
                "Для фигуры может быть только одно активное активити");
            var chainActivity = new ActivitiesChainBuilder()
                                .AddNode(activity)
                                .AddNode(new NotifyingActivity(() => RemoveFiguresFromActivityMap(figures)))
                                .Build();
            AddFiguresToActivityMap(chainActivity, figures);
            _activitiesProvider.Start(chainActivity);
        }

        /// <summary>
        /// Finds the first figure whose mapped activity is still unfinished. If none is found, the
        /// animation starts at once. Otherwise it is queued after that activity, and every figure
        /// passed in is treated as part of one group.
        /// </summary>
        private void StartOrAppendActivity(IActivity activity,
            params FigureView[] figures)
        {
            IActivity toAppend = null;
            foreach (var f in figures)
            {
                if (TryGetFigureActiveActivity(f, out toAppend)) break;
            }

            if (toAppend == null)
            {
                StartFigureActivity(activity, figures);
                return;
            }

            var activityToStore = new ActivitiesChainBuilder()
                                  .AddNode(activity)
                                  .AddNode(new NotifyingActivity(() => RemoveFiguresFromActivityMap(figures)))
                                  .Build();
            foreach (var f in figures) _figureActivityMap[f] = activityToStore;
            
            IActivity busyActivityHandle = toAppend; // валит ошибку без выделения в новую переменную
            // The handle is passed by ref, so the provider may change it. The lambda captures the
            // variable, not its value, so it maps the figures to whatever the handle holds when
            // the node runs.
            _activitiesProvider.AppendAfterLast(ref busyActivityHandle,
                new NotifyingActivity(() => AddFiguresToActivityMap(busyActivityHandle, figures)));
            _activitiesProvider.AppendAfterLast(ref busyActivityHandle, activityToStore);
            // This overwrites the entries set just above, so once the method returns the figures
            // map to busyActivityHandle.
            AddFiguresToActivityMap(busyActivityHandle, figures);
        }
        #endregion

        private bool TryGetFigureActiveActivity(FigureView figureView, out IActivity activityToAppend)
        {
            // An entry whose activity has finished counts as no activity, so a stale entry never
            // causes an append.
            return _figureActivityMap.TryGetValue(figureView, out activityToAppend) && 
                   !activityToAppend.IsFinished;
        }

        private void AddFiguresToActivityMap(IActivity activity, params FigureView[] figures)
        {
            foreach (var f in figures) _figureActivityMap[f] = activity;
        }

        private void RemoveFiguresFromActivityMap(params FigureView[] figures)
        {
            foreach (var f in figures) _figureActivityMap.Remove(f);
        }

        private void StartFollowFigure(Figure figure, Figure target)
        {
            // Only z carries a value: the z gap between the follower's slot and the target's slot
            // on the target's cell. The follower matches the target's x and y exactly.
            var offset = new UnityEngine.Vector3(
                0, 0,
                GetCellPosition(target.Cell, figure.Index).z - GetCellPosition(target.Cell, target.Index).z);
            _followHandlers[figure.ViewFigureView] = new FigureFollowHandler
            (
                _viewModule,
                figure.ViewFigureView,
                target.ViewFigureView,
                offset 
            );
        }

        private void StopFollowingFigure(Figure figure)
        {
            _followHandlers.Remove(figure.ViewFigureView);
        }

        private void PlayPlacingSound()
        {
            SoundController.Instance.PlayMoveSound();
        }

        /// <summary>
        /// Cell.ToPosition gives the position for stack slot index. The default 0 is the slot used
        /// for a figure with nothing under it.
        /// </summary>
        private UnityEngine.Vector3 GetCellPosition(Cell cell, int index = 0)
        {
            return cell.ToPosition(index);
        }

        private bool HasPlayingActivity(FigureView figureView)
        {
            // Checks only that an entry exists. Unlike TryGetFigureActiveActivity, it does not
            // check IsFinished.
            return _figureActivityMap.ContainsKey(figureView);
        }

        private static float ConvertToSeconds(float valueInMilliseconds)
        {
            return valueInMilliseconds / 1000f;
        }
    }
}
