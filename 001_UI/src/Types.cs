/*
 * Groups the game's shared types: enums for figures, teams, moves and axes, the Cell board
 * coordinate, and structs that turn a MoveInfo into a compact string and back. A move goes out
 * through PackedMoveInfoStruct.Pack then Serialize, and comes in through TryDeserialize then
 * TryUnpack, which resolves every figure by id on a destination Board. TryUnpack returns false
 * without partial output when any field is bad. Cell converts between 1-based coordinates, one
 * packed byte and world positions; the world-position side uses the shared static PackCore, which
 * must be assigned before any position or board-point method runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Abstract with a protected constructor, so it acts only as an enclosing scope and cannot be
/// created directly.
/// </summary>
public abstract class Types
{
    #region Packing

    /// <summary>
    /// Cell reads Board and Figures from this on every geometry call.
    /// </summary>
    public static Packs.ModelsPack.PackCore PackCore { get; set; }

    /// <summary>
    /// Wire form of a MoveInfo: flags, rule type and cells as single bytes, and every figure as a
    /// two-character PacketFigureStruct string.
    /// </summary>
    public struct PackedMoveInfoStruct
    {
        /// <summary>
        /// Bit 0 holds IsActive and bit 1 holds IsEnemyKingUnderCheck.
        /// </summary>
        private byte boolVars;
        /// <summary>
        /// The upper nibble is RuleMoveType and the lower nibble is RuleMovingFlipTargets; both
        /// enums fit in four bits.
        /// </summary>
        private byte ruleMoveTypeAndFlipTargets;
        private byte startCell;
        private byte endCell;
        private string endFigure;
        private string[] movingTowerFigures;
        private string paramFigure;
        /// <summary>
        /// Filled only for Castling, and stays 0 for other move types.
        /// </summary>
        private byte paramCell;

        /// <summary>
        /// MoveType, StartCell and EndCell must be set, because their nullable values are unwrapped
        /// here and a null one throws. EndFigure may be null and is packed as the null marker.
        /// </summary>
        public static PackedMoveInfoStruct Pack(Classes.MoveInfo moveInfo)
        {
            byte boolVars = (byte)(Convert.ToByte(moveInfo.IsActive) |
                Convert.ToByte(moveInfo.IsEnemyKingUnderCheck) << 1);
            // For example, Castling (1) with FlipTargets Active | Target (5) packs to 1 << 4 | 5 =
            // 0x15.
            byte ruleMoveTypeAndFlipTargets = (byte)
                ((byte)moveInfo.MoveType << 4 | (byte)moveInfo.FlipTargets);
            PackedMoveInfoStruct struc = new()
            {
                boolVars = boolVars,
                ruleMoveTypeAndFlipTargets = ruleMoveTypeAndFlipTargets,
                startCell = moveInfo.StartCell.Value.ToByte(),
                endCell = moveInfo.EndCell.Value.ToByte(),
                endFigure = PacketFigureStruct.Pack(moveInfo.EndFigure).Serialize()
            };
            string[] movingTowerFigures = new string[moveInfo.MovingTowerFigures.Count];
            for (int i = 0; i < movingTowerFigures.Length; i++)
            {
                // Tower order is kept, so index i after unpacking is the same figure as index i
                // here.
                movingTowerFigures[i] = PacketFigureStruct.Pack(moveInfo.MovingTowerFigures[i]).Serialize();
            }
            struc.movingTowerFigures = movingTowerFigures;
            // Castling expects MoveTypeParams to hold a Figure then a Cell, and CaptureEnPassant a
            // Figure. Any other type stores the null figure marker, so paramFigure is always two
            // characters long.
            switch (moveInfo.MoveType)
            {
                case RuleMoveType.Castling:
                    {
                        struc.paramFigure = PacketFigureStruct.Pack(moveInfo.MoveTypeParams[0] as Figure)
                            .Serialize();
                        // The cast to Cell? followed by .Value throws if the second parameter is
                        // missing or is not a Cell.
                        struc.paramCell = (moveInfo.MoveTypeParams[1] as Cell?).Value.ToByte();
                    }
                    break;
                case RuleMoveType.CaptureEnPassant:
                    {
                        struc.paramFigure = PacketFigureStruct.Pack(moveInfo.MoveTypeParams[0] as Figure)
                            .Serialize();
                    }
                    break;
                default:
                    {
                        struc.paramFigure = PacketFigureStruct.Pack(null).Serialize();
                    }
                    break;
            }
            return struc;
        }

        /// <summary>
        /// Rebuilds a MoveInfo from the packed fields, looking up every figure by id on destBoard.
        /// Any invalid cell or unknown figure returns false and leaves moveInfo null, so callers
        /// never receive a half-filled move.
        /// </summary>
        public static bool TryUnpack(PackedMoveInfoStruct packetMoveInfo, Board destBoard,
            out Classes.MoveInfo moveInfo)
        {
            moveInfo = null;
            Classes.MoveInfo info = new Classes.MoveInfo();
            info.IsActive = Convert.ToBoolean(packetMoveInfo.boolVars & 0b1);
            info.IsEnemyKingUnderCheck = Convert.ToBoolean(packetMoveInfo.boolVars >> 1 & 0b1);
            if (!Cell.TryFromByte(packetMoveInfo.startCell, out var startCell))
            {
                return false;
            }
            info.StartCell = startCell;
            if (!Cell.TryFromByte(packetMoveInfo.endCell, out var endCell))
            {
                return false;
            }
            info.EndCell = endCell;
            // The upper four bits become the move type and the lower four the flip targets, which
            // reverses Pack.
            info.MoveType = (RuleMoveType)(packetMoveInfo.ruleMoveTypeAndFlipTargets >> 4);
            info.FlipTargets = (RuleMovingFlipTargets)(packetMoveInfo.ruleMoveTypeAndFlipTargets & 0b1111);
            if (!PacketFigureStruct.TryDeserialize(packetMoveInfo.endFigure, out var packedFigure))
            {
                return false;
            }
            if (!PacketFigureStruct.TryUnpack(packedFigure, destBoard, out var endFigure))
            {
                return false;
            }
            info.EndFigure = endFigure;
            List<Figure> movingTowerFigures = new();
            for (int i = 0; i < packetMoveInfo.movingTowerFigures.Length; i++)
            {
                if (!PacketFigureStruct.TryDeserialize(packetMoveInfo.movingTowerFigures[i], out packedFigure))
                {
                    return false;
                }
                if (!PacketFigureStruct.TryUnpack(packedFigure, destBoard, out var figure))
                {
                    return false;
                }
                movingTowerFigures.Add(figure);
            }
            info.MovingTowerFigures = movingTowerFigures;
            // Only Castling and CaptureEnPassant rebuild MoveTypeParams, matching what Pack
            // stores; for Moving it stays null, as the parameterless constructor left it.
            switch (info.MoveType)
            {
                case RuleMoveType.Castling:
                    {
                        if (!PacketFigureStruct.TryDeserialize(packetMoveInfo.paramFigure, out packedFigure))
                        {
                            return false;
                        }
                        if (!PacketFigureStruct.TryUnpack(packedFigure, destBoard, out var paramFigure))
                        {
                            return false;
                        }
                        if (!Cell.TryFromByte(packetMoveInfo.paramCell, out var paramCell))
                        {
                            return false;
                        }
                        info.MoveTypeParams = new object[]
                        {
                            paramFigure,
                            paramCell
                        };
                    }
                    break;
                case RuleMoveType.CaptureEnPassant:
                    {
                        if (!PacketFigureStruct.TryDeserialize(packetMoveInfo.paramFigure, out packedFigure))
                        {
                            return false;
                        }
                        if (!PacketFigureStruct.TryUnpack(packedFigure, destBoard, out var paramFigure))
                        {
                            return false;
                        }
                        info.MoveTypeParams = new object[]
                        {
                            paramFigure
                        };
                    }
                    break;
            }
            moveInfo = info;
            return true;
        }

        /// <summary>
        /// Writes five one-character bytes (flags, rule, start cell, end cell, param cell), then
        /// the two-character end and param figures, then two characters per tower figure, giving a
        /// length of 9 + 2n before escaping.
        /// </summary>
        public string Serialize()
        {
            StringBuilder stringBuilder = new();
            stringBuilder.Append((char)boolVars);
            stringBuilder.Append((char)ruleMoveTypeAndFlipTargets);
            stringBuilder.Append((char)startCell);
            stringBuilder.Append((char)endCell);
            stringBuilder.Append((char)paramCell);
            stringBuilder.Append(endFigure);
            stringBuilder.Append(paramFigure);
            foreach (string movingTowerFigure in movingTowerFigures)
            {
                stringBuilder.Append(movingTowerFigure);
            }
            // Each NUL character, for example from cell A1, which packs to 0, becomes the three
            // letters nul; TryDeserialize turns them back before checking the length.
            stringBuilder.Replace("\0", "nul");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Parses only the layout; cell and figure validity are checked later by TryUnpack.
        /// </summary>
        public static bool TryDeserialize(string data, out PackedMoveInfoStruct packetMoveInfo)
        {
            packetMoveInfo = new();
            data = data.Replace("nul", "\0");
            // The string needs 9 + 2n characters with at least one tower figure; for example, 13
            // characters give the end figure at 5, the param figure at 7 and two tower figures
            // from 9.
            if (data.Length < 11)
            {
                return false;
            }
            // An odd remainder would cut the last tower figure in half.
            if ((data.Length - 11) % 2 != 0)
            {
                return false;
            }
            PackedMoveInfoStruct struc = new()
            {
                boolVars = (byte)data[0],
                ruleMoveTypeAndFlipTargets = (byte)data[1],
                startCell = (byte)data[2],
                endCell = (byte)data[3],
                paramCell = (byte)data[4]
            };
            // The figure fields are fixed two-character slices, matching
            // PacketFigureStruct.Serialize.
            string endFigure = data.Substring(5, 2);
            string paramFigure = data.Substring(7, 2);
            string movingTowerFiguresDataString = data.Substring(9, data.Length - 9);
            string[] figuresDatastrings = new string[movingTowerFiguresDataString.Length / 2];
            for (int i = 0; i < figuresDatastrings.Length; i++)
            {
                figuresDatastrings[i] = movingTowerFiguresDataString.Substring(2 * i, 2);
            }
            struc.movingTowerFigures = figuresDatastrings;
            struc.paramFigure = paramFigure;
            struc.endFigure = endFigure;
            packetMoveInfo = struc;
            return true;
        }
    }

    /// <summary>
    /// Two-byte figure reference holding a null flag and the figure's Id as a byte, turned back
    /// into a Figure only through a Board.
    /// </summary>
    public struct PacketFigureStruct
    {
        private byte isNull;
        private byte figureId;

        public static PacketFigureStruct Pack(Figure figure)
        {
            PacketFigureStruct struc;
            if (figure == null)
            {
                struc.isNull = 1;
                struc.figureId = 0;
            }
            else
            {
                struc.isNull = 0;
                // The cast keeps only the low eight bits of Id, so ids are expected to lie in 0 to
                // 255.
                struc.figureId = (byte)figure.Id;
            }
            return struc;
        }

        /// <summary>
        /// A null marker succeeds with figure set to null; otherwise the id must be found on
        /// destBoard, or the call fails.
        /// </summary>
        public static bool TryUnpack(PacketFigureStruct packedData, Board destBoard, out Figure figure)
        {
            figure = null;
            if (packedData.isNull == 1)
            {
                return true;
            }
            Figure fig = destBoard.FindFigure(packedData.figureId);
            if (fig == null)
            {
                return false;
            }
            figure = fig;
            return true;
        }

        public string Serialize()
        {
            StringBuilder stringBuilder = new();
            stringBuilder.Append((char)isNull);
            stringBuilder.Append((char)figureId);
            return stringBuilder.ToString();
        }

        public static bool TryDeserialize(string data, out PacketFigureStruct packetFigure)
        {
            packetFigure = new();
            if (data.Length != 2)
            {
                return false;
            }
            // Any nonzero first character counts as the null marker, not just 1, and the second
            // character is then ignored.
            if (Convert.ToBoolean((byte)data[0]))
            {
                packetFigure = new()
                {
                    isNull = 1,
                    figureId = 0
                };
                return true; ;
            }
            // isNull keeps its default of 0, so TryUnpack will look this id up.
            byte figureId = (byte)data[1];
            packetFigure = new()
            {
                figureId = figureId
            };
            return true;
        }
    }

    /// <summary>
    /// Board square with 1-based X and Y from 1 to 8. The constructor throws outside that range,
    /// while default(Cell) and new Cell() hold (0, 0).
    /// </summary>
    public struct Cell
    {
        public int X => _x;
        public int Y => _y;

        public Cell(int x, int y)
        {
            if (x < 1 || x > 8 || y < 1 || y > 8)
            {
                throw new Exception("Попытка задать координату ячейки вне диапазона!");
            }
            _x = x;
            _y = y;
        }

        /// <summary>
        /// X and Y map to world x and y, stepping from the first cell's pivot by the diagonal
        /// increment, and z rises by HeightByIndexIncrement per stacked index; for example, X = 3
        /// gives x = first.x + 2 * step.x.
        /// </summary>
        public Vector3 ToPosition(int index = 0)
        {
            // Reports when index is negative, and the position is still computed.
            Classes.AssertsManager.AssertByCond(index < 0, "index был вне диапазона");
            Packs.ModelsPack.Board boardPk = PackCore.Board;
            return new()
            {
                x = boardPk.FirstCellPivotPosition.x + boardPk.DiagonalBetweenCellPivotIncrement.x * (X - 1),
                y = boardPk.FirstCellPivotPosition.y + boardPk.DiagonalBetweenCellPivotIncrement.y * (Y - 1),
                z = boardPk.FirstCellPivotPosition.z + PackCore.Figures.PivotHeightCorrector + PackCore.Figures.HeightByIndexIncrement * index
            };
        }

        /// <summary>
        /// The board area runs from half a step before the first pivot to 7.5 steps after it,
        /// covering eight cells centred on their pivots.
        /// </summary>
        public static bool IsOnBoardPoint(Vector2? point)
        {
            Classes.AssertsManager.AssertByNull(point);
            Vector2 p = point.Value;
            Vector3 firstPivotPos = PackCore.Board.FirstCellPivotPosition;
            Vector2 diag = PackCore.Board.DiagonalBetweenCellPivotIncrement;
            Vector2 startPoint = new()
            {
                x = firstPivotPos.x - diag.x / 2,
                y = firstPivotPos.y - diag.y / 2
            };
            Vector2 endPoint = new()
            {
                x = firstPivotPos.x + 7.5f * diag.x,
                y = firstPivotPos.y + 7.5f * diag.y
            };
            // The comparisons are strict, so points exactly on an edge count as on the board.
            if (p.x < startPoint.x || p.x > endPoint.x || p.y < startPoint.y || p.y > endPoint.y)
            {
                return false;
            }
            return true;
        }

        public static bool IsOnBoardCell(int x, int y)
        {
            if (x < 1 || x > 8 || y < 1 || y > 8)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Throws for points off the board. Inside it, the offset from the lower corner divided by
        /// the cell step goes through Utils.Converter.FloatToIntTruncated, and 1 is added to give
        /// the column or row.
        /// </summary>
        public static Cell FromBoardPoint(Vector2? point)
        {
            Classes.AssertsManager.AssertByNull(point);
            Vector2 p = point.Value;
            if (!IsOnBoardPoint(point))
            {
                throw new Exception("Попытка получить ячейку вне доски!");
            }
            Vector3 firstPivotPos = PackCore.Board.FirstCellPivotPosition;
            Vector2 diag = PackCore.Board.DiagonalBetweenCellPivotIncrement;
            Vector2 startPoint = new()
            {
                x = firstPivotPos.x - diag.x / 2,
                y = firstPivotPos.y - diag.y / 2
            };
            return new(Utils.Converter.FloatToIntTruncated((p.x - startPoint.x) / diag.x) + 1,
                Utils.Converter.FloatToIntTruncated((p.y - startPoint.y) / diag.y) + 1);
        }

        public Cell Clone()
        {
            return new(_x, _y);
        }

        /// <summary>
        /// A null other makes both lifted == comparisons false.
        /// </summary>
        public bool Equals(Cell? other)
        {
            return _x == other?._x && _y == other?._y;
        }

        /// <summary>
        /// Index 0 is a placeholder so that columns 1 to 8 map to A to H; for example, (5, 2) gives
        /// E2.
        /// </summary>
        public string ToString()
        {
            string[] xNameIndexes = { " ", "A", "B", "C", "D", "E", "F", "G", "H" };
            return xNameIndexes[_x] + _y.ToString();
        }

        /// <summary>
        /// Row goes in the upper nibble and column in the lower, both zero-based: E2 (5, 2) packs
        /// to 1 &lt;&lt; 4 | 4 = 0x14, and A1 packs to 0.
        /// </summary>
        public byte ToByte()
        {
            return (byte)((Y - 1) << 4 | (X - 1));
        }

        /// <summary>
        /// Reverses ToByte, where each nibble can reach 16 after adding 1. For example, 0x08 gives
        /// x = 9, so the method returns false and leaves cell at (0, 0).
        /// </summary>
        public static bool TryFromByte(byte data, out Cell cell)
        {
            cell = new();
            byte x = (byte)((data & 0b1111) + 1);
            byte y = (byte)(((data >> 4) & 0b1111) + 1);
            if (!IsOnBoardCell(x, y))
            {
                return false;
            }
            cell = new(x, y);
            return true;
        }

        private int _x, _y;
    }

    #endregion

    #region Primary types

    public enum ActivityType
    {
        Delay,
        DoThing,
        Flip,
        Follow,
        MoveTo,
        Relocate,
        ToggleActive
    }

    public enum FigureMoveState
    {
        Idle,
        Moving,
        Landing,
        Following
    }

    public enum FigureTypes
    {
        PawnHelga,
        PawnQueen,
        PawnCastle,
        PawnBishop,
        PawnKnight,
        King,
        Queen,
        Castle,
        Bishop,
        Knight
    }

    public enum GameTeam
    {
        White,
        Black,
        None
    }

    public enum AuthorContextType
    {
        Server,
        Client
    }

    public enum FigureOnBoardSide
    {
        None,
        Left,
        Right
    }

    public enum MouseButtons
    {
        Left,
        Right,
        Middle
    }

    /// <summary>
    /// Stored in the upper nibble of a packed move, so it must stay under 16 values.
    /// </summary>
    public enum RuleMoveType : byte
    {
        Moving,
        Castling,
        CaptureEnPassant
    }

    /// <summary>
    /// Each direction has its own bit; ToVector3 handles only single values, while Rotator reads
    /// only the X, Y and Z bits.
    /// </summary>
    [Flags]
    public enum Axes
    {
        X = 1 << 0,
        NegX = 1 << 1,
        Y = 1 << 2,
        NegY = 1 << 3,
        Z = 1 << 4,
        NegZ = 1 << 5
    }

    /// <summary>
    /// Packed into the lower nibble of a move, so only four bits are available.
    /// </summary>
    [Flags]
    public enum RuleMovingFlipTargets : byte
    {
        Active = 1 << 0,
        UnderActive = 1 << 1,
        Target = 1 << 2
    }

    #endregion

    protected Types() { }
}
