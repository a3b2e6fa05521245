/*
 * Reads scan-board parameters from the card dump named by the first argument and prints the chip
 * code, scan count, point count and send-XML flag. On a successful read it writes the generated
 * bin bytes to the second argument's path. It returns 2 for too few arguments, 1 for a failed read
 * and 0 after writing.
 */
using System;
using System.IO;
using LCT.Utils.Models;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.Message.Client;
using ScanBoardFormatPainter;
using ScanBoardFormatPainter.Mode;

namespace Example
{
    /// <summary>
    /// 示例：从接收卡转储读取参数并生成Bin
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- CARD_DUMP OUT_BIN [--tbs]");
                return 2;
            }
            var server = LCTServerStandIn.Load(args[0]);
            // The flag passed here is true only when a third argument equals "--tbs" exactly.
            var reader = new ScannerReaderOperate(server, new ScanBoardPositionNew(), args.Length > 2 && args[2] == "--tbs");
            reader.ReadScanBorad(out ScanBoardProperty scanProp, out ReadResult res);
            Console.WriteLine($"result: {res}");
            // Properties are printed only when non-null, independently of whether the read result
            // is success.
            if (scanProp != null)
            {
                Console.WriteLine($"chip code: {scanProp.StandardLedModuleProp.DriverChipType?.ChipCode}");
                Console.WriteLine($"scan count: {(int)scanProp.StandardLedModuleProp.ScanType}");
                Console.WriteLine($"point count: {scanProp.StandardLedModuleProp.TotalPointInTable}");
            }
            Console.WriteLine($"send xml: {reader.GetIsSendXML()}");
            // Returning here means no bin file is written, even when properties were printed
            // above.
            if (res != ReadResult.Success)
            {
                return 1;
            }
            reader.SetBinData(scanProp, out var binData);
            // Any existing file at the output path is overwritten.
            File.WriteAllBytes(args[1], binData);
            Console.WriteLine($"bin: {binData.Length} bytes written to {args[1]}");
            return 0;
        }
    }
}
