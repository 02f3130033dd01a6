/*
 * Serializable record of one move in the game history: the from and to cells, a count, the team,
 * and flags for check, mate, short and long castling, draw, and full-tower moves.
 */
using System;
using UnityEngine;

namespace UI.Data
{
    [Serializable]
    public class HistoryMoveInfo
    {
        public string FromCell;
        public int FromCount;
        public string ToCell;
        public OwnerTeam Team;
        public bool IsCheck;
        public bool IsMate;
        public bool IsShortCastling;
        public bool IsLongCastling;
        public bool IsDraw;
        public bool IsFullTowerMoving;
    }
}
