/*
 * Carries move text in a fixed 256-char Unicode field, keeping at most 255 characters when
 * marshalled, then an int move number: 512 + 4 = 516 bytes.
 */
using System.Runtime.InteropServices;

namespace Shared.Messaging.Messages {
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct MoveFigureMessage : IMessage {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string figuresMoveData;
        public int moveNumber;

        public MoveFigureMessage(string figuresMoveData, int moveNumber) {
            this.figuresMoveData = figuresMoveData;
            this.moveNumber = moveNumber;
        }
    }
}
