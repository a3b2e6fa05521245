/*
 * Builds the simulated receiving card that the test classes read. Block0000 gives a 512-byte
 * parameter block, and Server writes it, plus a pattern for each listed region, into an
 * LCTServerStandIn. The Read overloads either fetch raw bytes back or run ScannerReaderOperate
 * over that server. Records splits a bin the reader produced into its records, so tests can check
 * them by address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LCT.Utils.Models;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.Message.Client;
using ScanBoardFormatPainter;
using ScanBoardFormatPainter.Mode;

namespace ScanBoardFormatPainter.Tests
{
    /// <summary>A receiving card for the tests, and the records of a bin.</summary>
    internal static class Card
    {
        /// <summary>The 0x02000000 block of a regular card: chip SM16237, 8 scans, 16 points, 16 channels.</summary>
        public static byte[] Block0000()
        {
            // Bytes 0x10 and 0x11 hold the chip code, low byte first; the tests read code 2 back
            // as Chip_SM16237.
            var block = new byte[512];
            block[13] = 8;
            block[0x10] = 2;
            block[29] = 16;
            block[31] = 4;
            block[34] = 16;
            block[0x40] = 0x10;
            block[0x41] = 0x50;
            return block;
        }

        /// <summary>A card that answers every region the register list reads but the lacking ones, each filled with its own bytes.</summary>
        public static LCTServerStandIn Server(byte[] block0000, params uint[] lackingRegions)
        {
            var server = new LCTServerStandIn();
            // Region 0x04 gets an empty pattern and every other listed region gets 0x8000 bytes
            // starting at region << 24, for example 0x05 at 0x05000000. Passing a region in
            // lackingRegions builds a card with nothing at that region.
            foreach (uint region in new uint[] { 0x02, 0x03, 0x04, 0x05, 0x06, 0x0E, 0x0F, 0x10, 0x1A, 0x1B, 0x1C, 0x26, 0x28 }.Except(lackingRegions))
            {
                server.WriteScannerData(null, region << 24, Pattern(region, region == 0x04 ? 0 : 0x8000));
            }
            // These writes come after the patterns, so the zeros, the given block and the fixed
            // eight bytes sit over the pattern bytes at those addresses.
            server.WriteScannerData(null, 0x02000200, new byte[512]);
            server.WriteScannerData(null, 0x02000000, block0000);
            server.WriteScannerData(null, 0x03004000, new byte[4096]);
            server.WriteScannerData(null, 0x1C000100, new byte[] { 7, 6, 5, 4, 3, 2, 1, 0 });
            return server;
        }

        public static byte[] Pattern(uint seed, int length)
        {
            // Byte i is seed*31 + i*7 + i/256, cut to 8 bits. For seed 0x1D, i=0 gives 899 & 0xFF
            // = 131 and i=256 gives 132, so the i/256 term keeps each 256-byte page from repeating
            // the one before it.
            return Enumerable.Range(0, length).Select(i => (byte)(seed * 31 + i * 7 + i / 256)).ToArray();
        }

        public static byte[] Read(LCTServerStandIn server, uint addr, int length)
        {
            return server.ReadScannerData(null, addr, length, 1000);
        }

        /// <summary>
        /// Returns the reader as well, so a test can call GetBin or SetBinData on the state this
        /// read filled.
        /// </summary>
        public static ScannerReaderOperate Read(LCTServerStandIn server, out ScanBoardProperty scanProp, out ReadResult res, bool isSupportTBS = false)
        {
            var reader = new ScannerReaderOperate(server, new ScanBoardPositionNew(), isSupportTBS);
            reader.ReadScanBorad(out scanProp, out res);
            return reader;
        }

        /// <summary>The bin's records: address, sleep time and data.</summary>
        public static List<(uint Addr, int Sleep, byte[] Data)> Records(byte[] bin)
        {
            var records = new List<(uint, int, byte[])>();
            // Records start after a 64-byte header. The Int32 at each record's start is that
            // record's full size and moves pos to the next record, until pos reaches the end of
            // the bin.
            for (var pos = 64; pos < bin.Length; pos += BitConverter.ToInt32(bin, pos))
            {
                // Within a record, the data length is the Int32 at +10, the address is the UInt32
                // at +6, the sleep is the UInt16 at +14, and the data begins at +32.
                var data = new byte[BitConverter.ToInt32(bin, pos + 10)];
                Array.Copy(bin, pos + 32, data, 0, data.Length);
                records.Add((BitConverter.ToUInt32(bin, pos + 6), BitConverter.ToUInt16(bin, pos + 14), data));
            }
            return records;
        }
    }
}
