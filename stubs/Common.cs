// Stand-ins for the LED control software's helpers that ScanBoardFormatPainter calls: sending commands to a
// receiving card, CRC, scan calculations, constants, enums and the log.
using System;
using System.Linq;
using LCT.Utils.Models;
using Nova.LCT.Message.Client;

namespace Nova.LCT.GigabitSystem.Common
{
    /// <summary>Stand-in: reads and writes a receiving card's memory through the server.</summary>
    public static class MarsDataSend
    {
        public static byte[] ReceiveCommandByScanner(ILCTServerBaseProxy proxy, ScanBoardPositionNew scanPos, uint addr, string name, int length, int timeout, int timeoutMultiple)
            => proxy.ReadScannerData(scanPos, addr, length, timeout * timeoutMultiple);

        public static bool SendCommandByScanner(ILCTServerBaseProxy proxy, ScanBoardPositionNew scanPos, uint addr, string name, byte[] data)
            => proxy.WriteScannerData(scanPos, addr, data);
    }

    /// <summary>Stand-in: byte conversions.</summary>
    public static class CustomTransform
    {
        /// <summary>CRC-16, polynomial 0x1021, most significant bit first, from <paramref name="seed"/>.</summary>
        public static ushort CaculateCRC(byte[] data, int offset, int length, ushort seed)
        {
            var crc = seed;
            for (var i = offset; i < offset + length; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (var bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }

        /// <summary>
        /// Reads the irregular cabinet block: module count, width, height, then each module's point count and
        /// point table, every 2-byte field little-endian. False, with a null cabinet, when it holds none or runs past its end.
        /// </summary>
        public static bool LoadIrCabinetPropFromData(byte[] data, out IrRegularCabinetProperty irCabinetProp)
        {
            irCabinetProp = null;
            if (data == null || data.Length < 6)
            {
                return false;
            }
            var count = data[0] | data[1] << 8;
            if (count == 0 || count == 0xFFFF)
            {
                return false;
            }
            var cabinet = new IrRegularCabinetProperty { Width = data[2] | data[3] << 8, Height = data[4] | data[5] << 8 };
            var pos = 6;
            for (var i = 0; i < count; i++)
            {
                if (pos + 2 > data.Length)
                {
                    return false;
                }
                var table = new byte[(data[pos] | data[pos + 1] << 8) * 2];
                pos += 2;
                if (pos + table.Length > data.Length)
                {
                    return false;
                }
                Array.Copy(data, pos, table, 0, table.Length);
                pos += table.Length;
                cabinet.ModuleListInCabinet.Add(new IrRegularCabinetModuleItem { ModuleProperty = new LedModuleProperty { PointTableData = table } });
            }
            irCabinetProp = cabinet;
            return true;
        }
    }

    /// <summary>Stand-in: scan calculations.</summary>
    public static class CommonCaculator
    {
        /// <summary>Whether the first <paramref name="scan"/> bytes are each of 0 .. scan-1 once.</summary>
        public static bool FirstPointPosInScanIsValid(byte[] pointTable, ScanType scan)
        {
            var first = pointTable.Take((int)scan).ToArray();
            return first.Distinct().Count() == (int)scan && first.All(b => b < (int)scan);
        }

        public static byte[] GetNewScanABCDCodeFromPointList(LedModuleProperty module, byte[] pointTable)
        {
            var codes = new byte[MaxValue.MAX_SCAN_NEW];
            for (var i = 0; i < (int)module.ScanType; i++)
            {
                codes[i] = module.ScanABCDCode[pointTable[i]];
            }
            return codes;
        }

        /// <summary>The group data output info of an irregular cabinet: each module's index; null without a cabinet.</summary>
        public static byte[] GetIrCabinetGroupDataOutputOnfo(ScanBoardProperty scanBdProperty)
        {
            if (scanBdProperty.IrCabinetProp == null)
            {
                return null;
            }
            return Enumerable.Range(0, scanBdProperty.IrCabinetProp.ModuleListInCabinet.Count).Select(i => (byte)i).ToArray();
        }
    }

    public static class MaxValue
    {
        public const int MAX_SCAN_NEW = 128;
    }

    public static class AddressMappingScanner
    {
        public const int Scanner_CorrectionTranRangeAddr_length = 2;
        public const int Scanner_CorrectionWhiteThresholdValueAddr_length = 2;
    }

    public enum VideoSourceMode
    {
        VideoSrcSetByScreen = 1,
        VideoSrcSetByData = 2,
    }

    public enum GammaState
    {
        Reject = 1,
    }

    public enum CommonIrCabinetType
    {
        OriginalCabinet = 0,
        RightAngle = 1,
        TransversalAndLongitudinal = 2,
    }
}

namespace Nova.LCT.GigabitSystem.Log
{
    /// <summary>Stand-in: the software's log; writes to standard error.</summary>
    public static class SystemLogCtrl
    {
        public static void Error(string message) => Console.Error.WriteLine(message);
    }
}
