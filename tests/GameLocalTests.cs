using System.Collections.Generic;
using Handlers;
using UnityEngine;
using Xunit;
using static Tests.GameSceneDriver;

namespace Tests
{
    /// <summary>
    /// The local (hot-seat) game from the scene's start: two players at one mouse.
    /// </summary>
    public class GameLocalTests
    {
        [Fact]
        public void ALegalMoveByMouseMovesTheFigureAndFillsTheHistory()
        {
            StartLocal(300, 5);
            GameObject pawn = TopFigure("e2");

            Drag("e2", "e4");

            Assert.True(IsOn(pawn, "e4"));
            Assert.Null(TopFigure("e2"));
            Assert.Equal(new List<string> { "E2-E4|" }, History());

            // Black is to move now: a white figure does not move.
            GameObject knight = TopFigure("g1");
            Drag("g1", "f3");
            Assert.True(IsOn(knight, "g1"));
            Drag("e7", "e5");
            Assert.Equal(new List<string> { "E2-E4|E7-E5" }, History());
        }

        [Fact]
        public void AnIllegalDropReturnsTheFigure()
        {
            StartLocal(300, 5);
            GameObject pawn = TopFigure("e2");

            Drag("e2", "e5");

            Assert.True(IsOn(pawn, "e2"));
            Assert.Empty(History());
        }

        // White's king walks onto its own figures into the corner; Black's queen takes h2 with the
        // knight behind it.
        [Fact]
        public void AShortGameToMateShowsTheEndScreenWithTheWinner()
        {
            StartLocal(300, 5);
            string[] moves = { "e1-f1", "e7-e5", "f1-g1", "g8-f6", "g1-h1", "f6-g4", "a2-a3", "d8-h4", "a3-a4", "h4-h2" };
            foreach (string move in moves)
            {
                Assert.Null(EndTitle());
                Drag(move.Substring(0, 2), move.Substring(3, 2));
            }

            Assert.Equal(5, History().Count);
            // The end screen speaks for the first player (White, "Игрок 1").
            Assert.Equal("ПОРАЖЕНИЕ", EndTitle());
            Assert.Equal("Соперник поставил мат", EndReason());
        }

        [Fact]
        public void AFlagFallEndsTheGame()
        {
            StartLocal(2, 0);
            // The clocks start with the first move: Black's runs out.
            Drag("e2", "e4");
            Assert.Null(EndTitle());
            Host.RunFrames(120);

            Assert.Equal("ПОБЕДА", EndTitle());
            Assert.Equal("У соперника закончилось время", EndReason());
        }
    }
}
