using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests
{
    // Inside the namespace, so Board names the MyDebug board rather than the global one.
    using MyDebug.RuleControllerDevelopment.Core;
    using MyDebug.RuleControllerDevelopment.Core.Figures;
    using MyDebug.RuleControllerDevelopment.Core.Moves;

    public class MyDebugRulesTests
    {
        /// <summary>
        /// Indexed by x, so entry 0 is the A file and entry 7 the H file.
        /// </summary>
        private static readonly FigureType[] BackRank =
        {
            FigureType.Castle, FigureType.Knight, FigureType.Bishop, FigureType.Queen,
            FigureType.King, FigureType.Bishop, FigureType.Knight, FigureType.Castle
        };

        // Each pawn holds the type it flips to: Castle on A/H, Knight on B/G, Bishop on C/F,
        // Queen on D and Helga on E.
        private static readonly FigureType[] PawnTypes =
        {
            FigureType.Castle, FigureType.Knight, FigureType.Bishop, FigureType.Queen,
            FigureType.Helga, FigureType.Bishop, FigureType.Knight, FigureType.Castle
        };

        /// <summary>
        /// White holds rows 0 and 1 and black rows 6 and 7. Each call builds a new dictionary, so a
        /// test may remove cells from it without touching other tests.
        /// </summary>
        private static Dictionary<Cell, Tower> StartPosition()
        {
            var towers = new Dictionary<Cell, Tower>();
            for (int x = 0; x < 8; x++)
            {
                towers[new Cell(x, 0)] = new Tower(new DefaultFigure(BackRank[x], Team.White));
                towers[new Cell(x, 1)] = new Tower(new PawnFigure(PawnTypes[x], Team.White));
                towers[new Cell(x, 6)] = new Tower(new PawnFigure(PawnTypes[x], Team.Black));
                towers[new Cell(x, 7)] = new Tower(new DefaultFigure(BackRank[x], Team.Black));
            }
            return towers;
        }

        private static IFigure TopAt(Board board, int x, int y)
        {
            return board.FindTower(new Cell(x, y)).GetTopFigure();
        }

        /// <summary>
        /// Unavailable results are dropped, so the cells come back in the generator's order;
        /// callers sort them before comparing.
        /// </summary>
        private static List<Cell> Available(List<Result<AvailableMove, UnavailableMove>> results)
        {
            return results.Where(r => r.IsSuccess).Select(r => r.Unwrap().Cell).ToList();
        }

        private static IMove MoveTo(List<Result<AvailableMove, UnavailableMove>> results, int x, int y)
        {
            // Single fails the test when there is no available move to the cell or more than one.
            return results.Single(r => r.IsSuccess && r.Unwrap().Cell.Equals(new Cell(x, y))).Unwrap().Move;
        }

        /// <summary>
        /// The move goes into the history after it is applied, so later generation can see it as
        /// the last move; en passant depends on that.
        /// </summary>
        private static void Play(MoveGenerator generator, History history, IFigure figure, int x, int y)
        {
            IMove move = MoveTo(generator.Generate(figure), x, y);
            move.Apply();
            history.Push(move);
        }

        [Fact]
        public void Pawn_FromStart_StepsOneOrTwoOntoEmptyCells()
        {
            var board = new Board(StartPosition());
            var generator = new MoveGenerator(board, new History());

            var results = generator.Generate(TopAt(board, 4, 1));

            Assert.Equal(new[] { new Cell(4, 2), new Cell(4, 3) }, Available(results).OrderBy(c => c.Y));
            // From the start no result is an unavailable move; every generated cell is legal.
            Assert.All(results, r => Assert.True(r.IsSuccess));

            // Once moved, it steps one only.
            MoveTo(results, 4, 3).Apply();
            // The move was not pushed to a history, yet the pawn still knows it has moved.
            Assert.Equal(new[] { new Cell(4, 4) }, Available(generator.Generate(TopAt(board, 4, 3))));
        }

        [Fact]
        public void Knight_FromStart_JumpsToEmptyCellsAndOntoOwnPawn()
        {
            var board = new Board(StartPosition());
            var generator = new MoveGenerator(board, new History());

            var results = generator.Generate(TopAt(board, 6, 0));

            // E2 holds a white pawn, and the knight may land on it to build a tower; f3 and h3 are
            // empty.
            Assert.Equal(new[] { new Cell(4, 1), new Cell(5, 2), new Cell(7, 2) }, Available(results).OrderBy(c => c.X));
        }

        [Fact]
        public void Tower_KnightStackedOnPawn_LeavesWithTheTopPartOnly()
        {
            var board = new Board(StartPosition());
            var history = new History();
            var generator = new MoveGenerator(board, history);
            IFigure pawn = TopAt(board, 4, 1);
            IFigure knight = TopAt(board, 6, 0);

            Play(generator, history, knight, 4, 1);
            // Figures run from the bottom of the tower to the top.
            Assert.Equal(new[] { pawn, knight }, board.FindTower(new Cell(4, 1)).Figures);
            // The pawn as base moves the tower by the knight's pattern.
            Assert.Equal(Available(generator.Generate(knight)), Available(generator.Generate(pawn)));

            // The knight moves alone and the pawn stays on e2.
            Play(generator, history, knight, 5, 3);
            Assert.Equal(new[] { pawn }, board.FindTower(new Cell(4, 1)).Figures);
            Assert.Same(knight, TopAt(board, 5, 3));

            // A black pawn under the white pawn that took it en passant on d6 moves by the white top.
            var towers = new Dictionary<Cell, Tower>
            {
                [new Cell(4, 0)] = new Tower(new DefaultFigure(FigureType.King, Team.White)),
                [new Cell(4, 7)] = new Tower(new DefaultFigure(FigureType.King, Team.Black)),
                [new Cell(3, 7)] = new Tower(new DefaultFigure(FigureType.Queen, Team.Black)),
                [new Cell(4, 4)] = new Tower(new PawnFigure(FigureType.Helga, Team.White)),
                [new Cell(3, 6)] = new Tower(new PawnFigure(FigureType.Queen, Team.Black)),
            };
            board = new Board(towers);
            history = new History();
            generator = new MoveGenerator(board, history);
            IFigure blackPawn = TopAt(board, 3, 6);
            // Black steps d7 to d5, two squares, beside the white pawn on e5.
            Play(generator, history, blackPawn, 3, 4);
            Play(generator, history, TopAt(board, 4, 4), 3, 5);
            // D7 is empty once the black pawn has left it, so the white top steps there only.
            Assert.Equal(new[] { new Cell(3, 6) }, Available(generator.Generate(TopAt(board, 3, 5))));
            Assert.Equal(new[] { new Cell(3, 6) }, Available(generator.Generate(blackPawn)));
        }

        [Fact]
        public void King_WithFreeShortSide_CastlesKingToG1AndRookToF1()
        {
            var towers = StartPosition();
            // Clearing f1 and g1 frees the short side.
            towers.Remove(new Cell(5, 0));
            towers.Remove(new Cell(6, 0));
            var board = new Board(towers);
            var generator = new MoveGenerator(board, new History());
            IFigure king = TopAt(board, 4, 0);
            IFigure rook = TopAt(board, 7, 0);

            IMove castling = MoveTo(generator.Generate(king), 6, 0);
            Assert.IsType<CastlingMove>(castling);

            castling.Apply();
            Assert.Same(king, TopAt(board, 6, 0));
            Assert.Same(rook, TopAt(board, 5, 0));
            // Both the king's and the rook's start cells are left empty.
            Assert.False(board.HasFigure(new Cell(4, 0)));
            Assert.False(board.HasFigure(new Cell(7, 0)));
        }

        [Fact]
        public void Pawn_BesideEnemyPawnThatJustDoubleStepped_TakesItEnPassant()
        {
            var board = new Board(StartPosition());
            var history = new History();
            var generator = new MoveGenerator(board, history);
            IFigure whitePawn = TopAt(board, 4, 1);
            IFigure blackPawn = TopAt(board, 3, 6);

            Play(generator, history, whitePawn, 4, 3);
            // This is a one-square step.
            Play(generator, history, TopAt(board, 5, 6), 5, 5);
            Play(generator, history, whitePawn, 4, 4);
            // A one-square step beside it gives no en passant.
            Play(generator, history, TopAt(board, 5, 5), 5, 4);
            // Only the straight step to e6 is offered, with no capture onto f6.
            Assert.Equal(new[] { new Cell(4, 5) }, Available(generator.Generate(whitePawn)));
            // A white move in between, so the black double step that follows is the last move.
            Play(generator, history, TopAt(board, 0, 1), 0, 2);
            Play(generator, history, blackPawn, 3, 4);

            IMove capture = MoveTo(generator.Generate(whitePawn), 3, 5);
            Assert.IsType<CaptureEnPassantMove>(capture);

            capture.Apply();
            // The taken pawn is not removed; it ends under the taker in one tower.
            Assert.Equal(new[] { blackPawn, whitePawn }, board.FindTower(new Cell(3, 5)).Figures);
            Assert.False(board.HasFigure(new Cell(3, 4)));
            Assert.False(board.HasFigure(new Cell(4, 4)));
        }

        [Fact]
        public void PinnedCastle_MoveOffTheKingsFile_IsUnavailableAndBoardIsLeftAsItWas()
        {
            // The white castle on e2 stands between its king on e1 and the black castle on e8.
            var towers = new Dictionary<Cell, Tower>
            {
                [new Cell(4, 0)] = new Tower(new DefaultFigure(FigureType.King, Team.White)),
                [new Cell(4, 1)] = new Tower(new DefaultFigure(FigureType.Castle, Team.White)),
                [new Cell(4, 7)] = new Tower(new DefaultFigure(FigureType.Castle, Team.Black)),
                [new Cell(0, 7)] = new Tower(new DefaultFigure(FigureType.King, Team.Black)),
            };
            var board = new Board(towers);
            var generator = new MoveGenerator(board, new History());
            IFigure castle = TopAt(board, 4, 1);

            var results = generator.Generate(castle);

            // A move that leaves the king open is still reported, as an error, rather than left
            // out.
            Assert.Contains(results, r => r.IsError && r.Match(a => a.Cell, u => u.Cell).Equals(new Cell(0, 1)));
            // Range(2, 6) gives y = 2 to 7, so e3 to e8, including taking the black castle.
            Assert.Equal(Enumerable.Range(2, 6).Select(y => new Cell(4, y)), Available(results).OrderBy(c => c.Y));
            Assert.Same(castle, TopAt(board, 4, 1));
            // Checking a move must put the board back. The castle stays on e2 and the king's tower
            // still holds one figure.
            Assert.Equal(1, board.FindTower(new Cell(4, 0)).Size);
        }

        [Fact]
        public void FlippedEnemyPawn_AttacksAsItsType_KingCannotStepOntoItsLine()
        {
            // The flipped black pawn on a2 attacks as a queen, covering rank 2 and the a2
            // diagonals.
            var towers = new Dictionary<Cell, Tower>
            {
                [new Cell(4, 0)] = new Tower(new DefaultFigure(FigureType.King, Team.White)),
                [new Cell(0, 1)] = new Tower(new PawnFigure(FigureType.Queen, Team.Black, isFlipped: true)),
                [new Cell(7, 7)] = new Tower(new DefaultFigure(FigureType.King, Team.Black)),
            };
            var board = new Board(towers);
            var generator = new MoveGenerator(board, new History());

            var results = generator.Generate(TopAt(board, 4, 0));

            // D2, e2 and f2 are on the queen's rank, so only d1 and f1 are left.
            Assert.Equal(new[] { new Cell(3, 0), new Cell(5, 0) }, Available(results).OrderBy(c => c.X));
        }
    }
}
