/*
 * Covers irregular cabinets. IrregularCard writes a cabinet description holding three module point
 * tables. The tests check that the read builds modules from it, and that SetBinData and the Update
 * methods put a rebuilt point table at 0x04000000 and the group output at 0x28000000. Other
 * irregular modes, and a cabinet that can't be used, fall back to copying the card's own blocks.
 */
using System.Collections.Generic;
using System.Linq;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.Message.Client;
using ScanBoardFormatPainter.Mode;
using Xunit;

namespace ScanBoardFormatPainter.Tests
{
    public class IrregularCabinetTests
    {
        private static readonly byte[] FirstTable = Card.Pattern(0x40, 32);
        /// <summary>
        /// ShortTable is only 8 bytes, so the third module's table is shorter than the other two.
        /// </summary>
        private static readonly byte[] ShortTable = { 1, 0, 2, 0, 3, 0, 4, 0 };

        /// <summary>An irregular card of the given mode and chip whose cabinet has three modules, the second all zero.</summary>
        private static LCTServerStandIn IrregularCard(int mode, int chipCode = 2)
        {
            var block = Card.Block0000();
            block[0x10] = (byte)chipCode;
            // Byte 0x21 holds the mode from bit 1 up, with bit 0 set. Mode 0 gives 1, the same
            // value FallsBackToThePointTableBlockWithoutAValidCabinet writes directly at
            // 0x02000021.
            block[0x21] = (byte)(mode << 1 | 1);
            block[34] = 64;
            var server = Card.Server(block);
            // The cabinet starts with 3, 0, 64, 0, 32, 0; from it the read reports three modules
            // and a Width of 64.
            var cabinet = new List<byte> { 3, 0, 64, 0, 32, 0 };
            foreach (var table in new[] { FirstTable, new byte[32], ShortTable })
            {
                // Each module is half its table length as two bytes, then the table: 16, 0 and 32
                // bytes; 16, 0 and 32 zeros; then 4, 0 and ShortTable. That makes 84 bytes with
                // the header.
                cabinet.AddRange(new[] { (byte)(table.Length / 2), (byte)0 }.Concat(table));
            }
            server.WriteScannerData(null, 0x03004000, cabinet.ToArray());
            // Count-prefixed scan lines, used when the card is built with chip code 13.
            server.WriteScannerData(null, 0x0E000000, new byte[] { 2, 5, 6 });
            return server;
        }

        /// <summary>
        /// Last picks the final record when an address appears more than once in the bin.
        /// </summary>
        private static byte[] Record(byte[] bin, uint addr) => Card.Records(bin).Last(r => r.Addr == addr).Data;

        [Fact]
        public void LoadsTheCabinetOnRead()
        {
            Card.Read(IrregularCard(0), out var scanProp, out var res);

            Assert.Equal(ReadResult.Success, res);
            Assert.True(scanProp.ScanSequenceAdjustEn);
            Assert.Equal(64, scanProp.IrCabinetProp.Width);
            var modules = scanProp.IrCabinetProp.ModuleListInCabinet.Select(m => m.ModuleProperty).ToList();
            Assert.All(modules, m => Assert.Same(ChipType.Chip_SM16237, m.DriverChipType));
            // The all-zero second table comes back as FirstTable.
            Assert.Equal(new[] { FirstTable, FirstTable, ShortTable }, modules.Select(m => m.PointTableData));
        }

        [Fact]
        public void RebuildsThePointTableInTheBin()
        {
            var server = IrregularCard(0);
            var reader = Card.Read(server, out var scanProp, out _);
            reader.SetBinData(scanProp, out var bin);
            // The rebuilt table is the three module tables end to end, 72 bytes, followed by 24
            // zero bytes for 96 in all. PointTableData and the 0x04000000 record both hold it.
            var table = FirstTable.Concat(FirstTable).Concat(ShortTable).Concat(new byte[24]).ToArray();
            Assert.Equal(table, scanProp.PointTableData);
            Assert.Equal(table, Record(bin, 0x04000000));
            var groupData = Record(bin, 0x28000000);
            // The group output starts 0, 1, 2, 0, while bytes 0x80 to 0x9F keep the card's own
            // data.
            Assert.Equal(new byte[] { 0, 1, 2, 0 }, groupData.Take(4));
            Assert.Equal(Card.Read(server, 0x28000080, 32), groupData.Skip(0x80).Take(32));

            reader = Card.Read(IrregularCard(0, chipCode: 13), out scanProp, out _);
            reader.SetBinData(scanProp, out bin);
            // With chip code 13 the same tables go out with no zero padding, 72 bytes.
            Assert.Equal(FirstTable.Concat(FirstTable).Concat(ShortTable), Record(bin, 0x04000000));

            foreach (var mode in new[] { CommonIrCabinetType.RightAngle, CommonIrCabinetType.TransversalAndLongitudinal })
            {
                server = IrregularCard((int)mode);
                reader = Card.Read(server, out scanProp, out _);
                // In RightAngle and TransversalAndLongitudinal modes no cabinet is built. The bin
                // then carries the card's 32 bytes from 0x03000000 and 256 bytes from 0x28000000
                // unchanged.
                Assert.Null(scanProp.IrCabinetProp);
                reader.SetBinData(scanProp, out bin);
                Assert.Equal(Card.Read(server, 0x03000000, 32), Record(bin, 0x04000000));
                Assert.Equal(Card.Read(server, 0x28000000, 256), Record(bin, 0x28000000));
            }
        }

        [Fact]
        public void UpdatesThePointTableAndGroupOutputOfTheNextBin()
        {
            var reader = Card.Read(IrregularCard(0), out var scanProp, out _);
            reader.SetBinData(scanProp, out _);

            // These updates follow a SetBinData call and show up in the next GetBin: the point
            // table exactly as given, and the group output zero-filled to 256 bytes.
            reader.UpdatePointTable(new byte[] { 1, 2, 3 });
            reader.UpdateIrRegularDataGroupOutputInfo(new byte[] { 5 }, null);
            var bin = reader.GetBin();

            Assert.Equal(new byte[] { 1, 2, 3 }, Record(bin, 0x04000000));
            Assert.Equal(new byte[] { 5 }.Concat(new byte[255]), Record(bin, 0x28000000));
        }

        [Fact]
        public void FallsBackToThePointTableBlockWithoutAValidCabinet()
        {
            var server = IrregularCard(0);
            // Overwriting the start of the cabinet with 0xFF, 0xFF leaves no cabinet. The point
            // table record is then the first 64*4*8*2 = 4096 bytes of region 0x04.
            server.WriteScannerData(null, 0x03004000, new byte[] { 0xFF, 0xFF });
            server.WriteScannerData(null, 0x04000000, Card.Pattern(0x04, 0x8000));
            var reader = Card.Read(server, out var scanProp, out var res);
            Assert.Equal(ReadResult.Success, res);
            Assert.Null(scanProp.IrCabinetProp);
            Assert.Equal(Card.Pattern(0x04, 64 * 4 * 8 * 2), Record(reader.GetBin(), 0x04000000));

            // With region 0x04 missing and the irregular bit set at 0x02000021, the read fails
            // with ParmError.
            server = Card.Server(Card.Block0000(), 0x04);
            server.WriteScannerData(null, 0x02000021, new byte[] { 1 });
            Card.Read(server, out _, out res);
            Assert.Equal(ReadResult.ParmError, res);
        }
    }
}
