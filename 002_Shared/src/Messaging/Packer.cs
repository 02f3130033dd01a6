using System;
using System.Runtime.InteropServices;
// ReSharper disable UnusedMember.Global

namespace Shared.Messaging {
    /// <summary>
    /// Класс, определяющий методы сериализации и десериализации для сетевых данных
    /// </summary>
    internal static class Packer {
        /// <summary>
        /// Метод для упаковки структуры с данными для передачи по сети
        /// </summary>
        /// <param name="targetStruct">Входная структура с данными. Должна иметь StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode).</param>
        /// <param name="packedData">Входная структура в виде массива байт для передачи по сети</param>
        /// <param name="logger">Логгер для записи процесса работы метода</param>
        /// <returns>true, если упаковка входной структуры прошла успешно, иначе false</returns>
        public static bool TryPack(IMessage targetStruct, ILogger logger, out byte[] packedData) {
            packedData = Array.Empty<byte>();
            var structType = targetStruct.GetType();

            // Only Sequential or Explicit layouts with Pack = 1 and Unicode strings pass, so the
            // marshalled byte image has no padding and the same size on both peers.
            if ((structType.StructLayoutAttribute == null
                || structType.StructLayoutAttribute.Pack != 1
                || structType.StructLayoutAttribute.CharSet != CharSet.Unicode)
                || (structType.StructLayoutAttribute.Value != LayoutKind.Explicit
                && structType.StructLayoutAttribute.Value != LayoutKind.Sequential)) {
                // The fragments are joined with no separators, so the four fields come out run
                // together on one line.
                logger?.LogWarning(
                    "Packer: Входящая структура не соответствовала требованиям StructLayout. Данные StructLayout входящей структуры:\r\n"
                    + $"HasStructLayoutAttribute: {(structType.StructLayoutAttribute != null ? "yes" : "no")}"
                    + $"Pack: {structType.StructLayoutAttribute?.Pack.ToString() ?? "null"}"
                    + $"CharSet: {structType.StructLayoutAttribute?.CharSet.ToString() ?? "null"}"
                    + $"Value: {structType.StructLayoutAttribute?.Value.ToString() ?? "null"}"
                );
                return false;
            }

            // The type prefix is two bytes, matching the ushort message id, and TryUnpack must use
            // the same width.
            int typeIdByteSize = 2;
            if (!IdManager.TryGetIdByMessage(targetStruct, out var id)) {
                logger?.LogWarning(
                    $"Packer: Не удалось найти тип входной структуры в UIDManager. StructType = {targetStruct.GetType().FullName}"
                );
                return false;
            }

            try {
                // Marshal.SizeOf gives the unmanaged size, which is what the receiver checks
                // against; for a Pack = 1 struct of an int and a short that is 6, so the packet is
                // 8 bytes.
                int structSizeBytes = Marshal.SizeOf(structType);
                packedData = new byte[structSizeBytes + typeIdByteSize];

                // If StructureToPtr or Copy throws, the catch returns false without reaching
                // FreeHGlobal, so this block is skipped.
                IntPtr dst = Marshal.AllocHGlobal(structSizeBytes);
                Marshal.StructureToPtr(targetStruct, dst, false);
                Marshal.Copy(dst, packedData, typeIdByteSize, structSizeBytes);
                Marshal.FreeHGlobal(dst);

                // Little-endian prefix: id 0x0102 becomes bytes 0x02, 0x01, which TryUnpack
                // reassembles by the same shifts.
                for (int i = 0; i < typeIdByteSize; i++) {
                    packedData[i] = (byte)((ushort)id >> (8 * i) & 0xFF);
                }
            }
            catch (Exception e) {
                logger?.LogError(e, "Packer: Возникло необрабатываемое исключение в TryPack()!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Метод для распаковки входных байт с данным в структуру для обработки применения
        /// </summary>
        /// <param name="packedData">Входной массив байт с данными</param>
        /// <param name="unpackedData">Выходная объект интерфейса <see cref="IMessage"/> с корректными данными для дальнейшей обработки</param>
        /// <param name="logger">Логгер для записи процесса работы метода</param>
        /// <returns>
        /// true, если в входном массиве байт возможно определить тип структуры и выделить в память место для маршаллинга
        /// полученных данных из массива:
        /// <list type="bullet">
        /// <item><description>где первые 2 байта - тип входной структуры;</description></item>
        /// <item><description>все остальные - целевая структура упакованных данных (со смещойнием 2 байта для обработки первых 2х байт).</description></item>
        /// </list>
        /// </returns>
        public static bool TryUnpack(byte[] packedData, ILogger logger, out IMessage unpackedData) {
            unpackedData = default;
            int typeIdByteSize = 2;

            // Anything shorter than the prefix cannot name a type, including an empty array.
            if (packedData.Length < typeIdByteSize) {
                logger?.LogWarning(
                    $"Packer: Размер массива данных был меньше размера enum типа пакета! Данные:\r\n{Utils.ByteArrayPrinter.PrintRaw(packedData)}"
                );
                return false;
            }

            // Определение типа упакованной структуры - это первые 2 байта входного массива
            int typeId = 0;
            for (int i = 0; i < typeIdByteSize; i++) {
                typeId |= packedData[i] << (8 * i);
            }

            // Only ids known to IdManager map to a message; an unknown id fails below rather than
            // throwing.
            var enumId = (IdManager.MessageUID)(ushort)typeId;
            IMessage resultStructure;
            // The returned instance serves only to learn the concrete type for sizing and
            // PtrToStructure.
            if (!IdManager.TryGetMessageById(enumId, out resultStructure)) {
                logger?.LogWarning($"Packer: Не удалось определить тип сообщения во входных данных. TypeUID = {typeId}");
                return false;
            }

            try {
                // Далее берется размер и сразу выделяется память под "инкод" из массива байт в выходную структуру
                int structSizeBytes = Marshal.SizeOf(resultStructure.GetType());

                // The length must match exactly: a truncated packet or one with extra bytes is
                // rejected, so a payload whose size differs from the struct never reaches the
                // marshaller.
                if (packedData.Length != typeIdByteSize + structSizeBytes) {
                    logger?.LogWarning(
                        $"Packer: Размер входного массива данных не был равен сумме размеров TypeUID и закодированной в типе структуры! Данные:\r\n{Utils.ByteArrayPrinter.PrintRaw(packedData)}"
                    );
                    return false;
                }

                IntPtr ptr = Marshal.AllocHGlobal(structSizeBytes);
                Marshal.Copy(packedData, typeIdByteSize, ptr, structSizeBytes);

                // The result is a new boxed struct of the looked-up type, so it can be cast to
                // IMessage below.
                var result = Marshal.PtrToStructure(ptr, resultStructure.GetType());
                Marshal.FreeHGlobal(ptr);

                if (result == null) {
                    logger?.LogError("Packer: Результат маршалинга структуры был null!");
                    return false;
                }

                unpackedData = (IMessage)result;
                return true;
            }
            catch (Exception e) {
                logger?.LogError(e, "Packer: Возникло необрабатываемое исключение в TryUnpack()!");
                return false;
            }
        }
    }
}
