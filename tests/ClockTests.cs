using System.Collections.Generic;
using Misc;
using UnityEngine;
using Xunit;
using static Types;

namespace Tests
{
    public class ClockTests
    {
        [Fact]
        public void TheSideToMoveCountsDownGetsTheIncrementAndRunsOutOfTime()
        {
            ClientStart.Splash();
            var clock = new GameClock(new UnityTimeProvider());
            var ticks = new List<(GameTeam team, float time)>();
            var ranOut = new List<GameTeam>();
            clock.Ticked += (_, team, time) => ticks.Add((team, time));
            clock.RanOutOfTime += (_, team) => ranOut.Add(team);

            void RunSeconds(float seconds)
            {
                // The frame count is the seconds divided by the frame step and rounded, so a run
                // always lasts whole frames.
                for (int i = 0; i < Mathf.RoundToInt(seconds / Host.FrameStep); i++)
                {
                    Host.RunFrame();
                    clock.Tick();
                }
            }

            // White's second leaves 2 of its 3, the handover adds 2 to make 4, and Black's 3.5
            // seconds pass its 3, so only Black runs out.
            clock.SetSettings(3f, 2f);
            RunSeconds(1f); // not started: nothing counts
            Assert.Equal(3f, clock.GetTeamTime(GameTeam.White));
            clock.Start();
            RunSeconds(1f);
            Assert.Equal(2f, clock.GetTeamTime(GameTeam.White), 3);
            Assert.Equal(3f, clock.GetTeamTime(GameTeam.Black));
            Assert.Equal((GameTeam.White, clock.GetTeamTime(GameTeam.White)), ticks[^1]);

            clock.ChangeTeam(GameTeam.Black);
            Assert.Equal(4f, clock.GetTeamTime(GameTeam.White), 3);
            RunSeconds(3.5f);
            Assert.Equal(new[] { GameTeam.Black }, ranOut);
            Assert.Equal(0f, clock.GetTeamTime(GameTeam.Black));
            Assert.False(clock.IsStarted);
            Assert.Equal(4f, clock.GetTeamTime(GameTeam.White), 3);
        }
    }
}
