/*
 * Keeps one countdown per team, Black and White, and while started drains only the current team's
 * countdown on each Tick. Each inner Clock subtracts the time provider's DeltaTime and clamps at
 * zero. It reports every change through a callback, which the outer class turns into the Ticked
 * event tagged with the team captured when that clock was built. When a countdown reaches zero,
 * the outer class stops itself and raises RanOutOfTime. Expected use is SetSettings, then Start,
 * then repeated Tick calls, with ChangeTeam at each turn change adding the increment to the team
 * that just moved.
 */
using System.Collections.Generic;
using System;
using Interfaces;
using static Types;

namespace Misc
{
    /// <summary>
    /// Реализует расчет, подсчет, обновление и проверку игровых часов для каждой из команд.
    /// 
    /// Является централизованным местом управления часами игрового процесса для всех команд.
    /// </summary> 
    public class GameClock : IGameClock
    {
        /// <summary>
        /// Holds only the Black and White clocks; any other GameTeam passed to ChangeTeam,
        /// SyncTeamTime or the getters throws KeyNotFoundException from the indexer.
        /// </summary>
        private readonly Dictionary<GameTeam, Clock> _teamClocks;
        private Clock _currentClock;
        private GameTeam _currentTeam;
        /// <summary>
        /// Increment added at each ChangeTeam; it stays 0 until SetSettings sets it.
        /// </summary>
        private float _additionalTime;

        public event IGameClock.OnTick Ticked;
        public event IGameClock.OnRanOutOfTime RanOutOfTime;
        public bool IsStarted { get; private set; }

        public GameClock(ITimeProvider timeProvider)
        {
            Classes.AssertsManager.AssertByNull(timeProvider);

            _teamClocks = new Dictionary<GameTeam, Clock>
            {
                { GameTeam.Black, new Clock(timeProvider, (clock, time) => OnClockTick(clock, time, GameTeam.Black)) },
                { GameTeam.White, new Clock(timeProvider, (clock, time) => OnClockTick(clock, time, GameTeam.White)) }
            };

            // White's clock is the one Tick drains until the first ChangeTeam.
            _currentClock = _teamClocks[GameTeam.White];
            _currentTeam = GameTeam.White;
        }

        /// <summary>
        /// Метод срабатывает тогда, когда одна из команд переходит к следующему ходу.
        /// </summary>
        /// <param name="team">Команда, очерёдность хода которой пришла.</param>
        public void ChangeTeam(GameTeam team)
        {
            // Прибавляется только к только что походившей команде. 
            _currentClock.AddTime(_additionalTime);
            
            // The switch comes after AddTime, so the increment lands on the outgoing clock.
            // Example: with increment 5 and White at 30, ChangeTeam(Black) leaves White at 35 and
            // makes Black's clock the one Tick drains.
            _currentTeam = team;
            _currentClock = _teamClocks[team];
        }

        public void SetSettings(float time, float additionalTime)
        {
            // The conditions passed are the invalid cases, as the messages state: a time of zero
            // or less, and a negative increment.
            Classes.AssertsManager.AssertByCond(time <= 0, "Время на игру должно быть положительным!");
            Classes.AssertsManager.AssertByCond(additionalTime < 0, "Добавочное время должно быть неотрицательным!");

            _additionalTime = additionalTime;

            // Resetting each clock also clears its Terminated flag and raises Ticked for that
            // team, even while the game clock is not started.
            foreach (Clock clock in _teamClocks.Values)
            {
                clock.SetMaxTime(time);
            }
        }
        
        public void Start()
        {
            IsStarted = true;
        }

        public void Stop()
        {
            IsStarted = false;
        }
        
        public void Tick()
        {
            // Nothing is deducted while stopped, and that includes after a clock has run out.
            if (IsStarted == false)
            {
                return;
            }

            _currentClock.Tick();
        }

        public void SyncTeamTime(GameTeam team, float time)
        {
            // Overwrites only the remaining time, not MaxTime; it clears Terminated and raises
            // Ticked but leaves IsStarted as it was.
            _teamClocks[team].SetTime(time);
        }

        public float GetTeamTime(GameTeam team)
        {
            return _teamClocks[team].Time;
        }

        public float GetTeamMaxTime(GameTeam team)
        {
            return _teamClocks[team].MaxTime;
        }
        
        private void OnClockTick(Clock clock, float time, GameTeam team)
        {
            Ticked?.Invoke(this, team, time);
            // IsStarted is cleared before RanOutOfTime fires, so later Tick calls no longer reach
            // the terminated Clock, whose Tick would throw. Calling Start while the current clock
            // is still at zero makes the next Tick throw.
            if (clock.Terminated)
            {
                IsStarted = false;
                RanOutOfTime?.Invoke(this, team);
            }
        }

        /// <summary>
        /// Является типом для одной отдельной команды.
        /// </summary>
        private class Clock
        {
            private readonly ITimeProvider _timeProvider;
            private readonly Action<Clock, float> _tickCallback;

            /// <summary>
            /// Holds the value given to SetMaxTime; SyncTeamTime and AddTime change only Time,
            /// which can end up above it.
            /// </summary>
            public float MaxTime { get; private set; }
            public float Time { get; private set; }
            public bool Terminated { get; private set; }

            public Clock(
                ITimeProvider timeProvider, 
                Action<Clock, float> tickCallback = null)
            {
                _timeProvider = timeProvider;
                _tickCallback = tickCallback;
            }

            /// <summary>
            /// Метод, позволяющий установить время на игровые часы.
            /// </summary>
            public void SetMaxTime(float time)
            {
                MaxTime = time;
                SetTime(time);
            }
            
            public void SetTime(float time)
            {
                Time = time;
                Terminated = false;
                _tickCallback?.Invoke(this, Time);
            }

            public void AddTime(float value)
            {
                Classes.AssertsManager.AssertByCond(value < 0, "Добавочное время должно быть неотрицательным!");
                // There is no cap at MaxTime, and clearing Terminated lets a clock that hit zero
                // run again.
                Time += value;
                Terminated = false;
                _tickCallback?.Invoke(this, Time);
            }

            public void Tick()
            {
                // Ticking a clock that already hit zero throws; GameClock avoids this by clearing
                // IsStarted when the clock terminates.
                if(Terminated)
                {
                    throw new InvalidOperationException("Попытка обновления таймера, время которого уже вышло!");
                }

                // Example: Time 0.5 and DeltaTime 0.6 give -0.1, which is clamped to 0 with
                // Terminated set. The callback then reports 0, and GameClock raises Ticked and
                // then RanOutOfTime.
                Time -= _timeProvider.DeltaTime;

                // Возможное округление до 0.
                if (Time <= 0f)
                {
                    Time = 0f;
                    Terminated = true;
                }

                _tickCallback?.Invoke(this, Time);
            }
        }
    }
}
