/*
 * Formats a byte array as its length followed by each byte in two-digit uppercase hex, for use in
 * Packer's warning logs. For example, {0x0A, 0xFF} becomes "Bytes count = 2 [ 0x0A, 0xFF ]", and
 * an empty array becomes "Bytes count = 0 [ ]".
 */
using System;
using System.Text;

namespace Shared {
    /// <summary>
    /// Класс-контейнер для обобщенных утиллитных классов - содержит классы очень широкого профиля
    /// </summary>
    public class Utils {

        public static class ByteArrayPrinter {

            public static string PrintRaw(byte[] data) {
                StringBuilder sb = new StringBuilder();

                sb.Append(String.Format("Bytes count = {0} ", data.Length));
                sb.Append("[ ");
                // An empty array must return early, because the final append below reads
                // data[data.Length - 1].
                if (data.Length == 0) {
                    sb.Append("]");
                    return sb.ToString();
                }
                // Every byte except the last is followed by ", ", so the list has no trailing
                // comma.
                for (int i = 0; i < data.Length - 1; i++) {
                    sb.Append(String.Format("0x{0:X2}, ", data[i]));
                }
                sb.Append(String.Format("0x{0:X2} ]", data[data.Length - 1]));
                return sb.ToString();
            }
        }
    }
}
