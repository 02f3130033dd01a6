using System.Linq;
using Classes;
using Xunit;
using static Tests.ChessBoard;
using static Types;

namespace Tests
{
    public class MoveFormatTests
    {
        public MoveFormatTests()
        {
            // xUnit makes a new instance for every test, so each test runs after its own Splash
            // call.
            ClientStart.Splash();
        }

        // What GameClient sends and the other client rebuilds against its own board.
        private static MoveInfo RoundTrip(MoveInfo move, Board otherBoard)
        {
            string data = PackedMoveInfoStruct.Pack(move).Serialize();
            // Nul characters are escaped as "nul", so the sent string never holds one.
            Assert.DoesNotContain('\0', data);
            Assert.True(PackedMoveInfoStruct.TryDeserialize(data, out PackedMoveInfoStruct packed));
            Assert.True(PackedMoveInfoStruct.TryUnpack(packed, otherBoard, out MoveInfo unpacked));
            return unpacked;
        }

        private static string Name(MoveInfo m) => m.EndCell.Value.ToString().ToLowerInvariant();

        private static void AssertSameMove(MoveInfo sent, MoveInfo received)
        {
            Assert.Equal((sent.IsActive, sent.IsEnemyKingUnderCheck, sent.MoveType, sent.FlipTargets),
                (received.IsActive, received.IsEnemyKingUnderCheck, received.MoveType, received.FlipTargets));
            Assert.True(sent.StartCell.Value.Equals(received.StartCell));
            Assert.True(sent.EndCell.Value.Equals(received.EndCell));
            // Figures are compared by id because the two boards hold different instances;
            // EndFigure is null when no figure stands on the end cell.
            Assert.Equal(sent.EndFigure?.Id, received.EndFigure?.Id);
            Assert.Equal(sent.MovingTowerFigures.Select(f => f.Id), received.MovingTowerFigures.Select(f => f.Id));
        }

        [Fact]
        public void MovesSurviveTheRoundTripIncludingCastlingAndEnPassant()
        {
            Board board = Create();
            Board other = Create();
            var rules = new RulesController(board);
            // The same moves on both boards give the receiver the sender's position, which
            // TryUnpack resolves ids against.
            foreach (Board b in new[] { board, other })
            {
                b.Move("b1", "d2");
                b.Move("f1", "f4");
                b.Move("g1", "h3");
                b.Move("e2", "e5");
                b.Move("h7", "f3");
                b.Move("d7", "d5");
            }

            // A tower of two (knight on pawn) moving onto an enemy pawn.
            MoveInfo stack = rules.ComputeAvailableMoves(board.FindFigure(1)).Single(m => Name(m) == "f3");
            Assert.Equal(2, stack.MovingTowerFigures.Count);
            AssertSameMove(stack, RoundTrip(stack, other));

            MoveInfo castling = rules.ComputeAvailableMoves(board.Top("e1")).Single(m => m.MoveType == RuleMoveType.Castling);
            MoveInfo castlingBack = RoundTrip(castling, other);
            AssertSameMove(castling, castlingBack);
            // The rook is resolved to the receiver's own figure, with f1 as its target.
            Assert.Same(other.Top("h1"), castlingBack.MoveTypeParams[0]);
            Assert.True(C("f1").Equals((Cell)castlingBack.MoveTypeParams[1]));

            MoveInfo enPassant = rules.ComputeAvailableMoves(board.Top("e5")).Single(m => m.MoveType == RuleMoveType.CaptureEnPassant);
            MoveInfo enPassantBack = RoundTrip(enPassant, other);
            AssertSameMove(enPassant, enPassantBack);
            // The captured pawn stands on d5, not on the end cell, so it travels as a parameter.
            Assert.Same(other.Top("d5"), enPassantBack.MoveTypeParams[0]);
        }

        [Fact]
        public void BadStringsAndUnknownFiguresFail()
        {
            Board board = Create();
            MoveInfo move = new RulesController(board).ComputeAvailableMoves(board.Top("e2")).First();
            string data = PackedMoveInfoStruct.Pack(move).Serialize();

            // The receiver undoes the "nul" escaping first; the checks below work on the plain form.
            string plain = data.Replace("nul", "\0");
            string Escaped(string s) => s.Replace("\0", "nul");

            // Ten plain characters are too short and one extra is too long.
            Assert.False(PackedMoveInfoStruct.TryDeserialize(Escaped(plain.Substring(0, 10)), out _));
            Assert.False(PackedMoveInfoStruct.TryDeserialize(Escaped(plain + "x"), out _));

            // A start cell byte past H8, and a figure id no board has.
            Assert.True(PackedMoveInfoStruct.TryDeserialize(Escaped(plain.Substring(0, 2) + (char)0x78 + plain.Substring(3)),
                out PackedMoveInfoStruct badCell));
            Assert.False(PackedMoveInfoStruct.TryUnpack(badCell, board, out MoveInfo none));
            Assert.Null(none);
            // Only the last character is swapped, so deserializing still succeeds and the failure
            // comes from TryUnpack.
            Assert.True(PackedMoveInfoStruct.TryDeserialize(Escaped(plain.Substring(0, 10) + (char)40), out PackedMoveInfoStruct badFigure));
            Assert.False(PackedMoveInfoStruct.TryUnpack(badFigure, board, out none));
            Assert.Null(none);
        }
    }
}
