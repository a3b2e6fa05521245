/*
 * Runs the reader over a regular card and checks the parameters it fills, the RCCB bin that
 * SetBinData writes, the TBS custom gamma path, and the ReadResult codes for bad cards. Most
 * expected values are read back from the server or from the patched Block0000, so each assert ties
 * a property to one card address and length.
 */
using System;
using System.Linq;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.Message.Client;
using ScanBoardFormatPainter.Mode;
using Xunit;

namespace ScanBoardFormatPainter.Tests
{
    public class ReadTests
    {
        [Fact]
        public void ReadsEveryParameterOfARegularCard()
        {
            var block = Card.Block0000();
            // The three patched bytes feed GammaInfo at 0x9D, CommCoefInfo at 0xA5, and the lock,
            // position and phase values at 0x16B.
            block[0x9D] = 0x11;
            block[0xA5] = 0x22;
            block[0x16B] = 0x5B;
            var server = Card.Server(block);
            server.WriteScannerData(null, 0x03000780, new byte[] { 0x05 });
            // These 16 bytes at 0x16000000 are the source the test expects CabinetInfo to come
            // from: weight 12.5, power 200, height 0.5, 128 by 256 pixels.
            server.WriteScannerData(null, 0x16000000, new byte[] { 0x0C, 0x32, 0xC8, 0, 5, 0, 0, 0x32, 0, 0x32, 0, 0x80, 0x01, 0x00, 0, 0 });

            var reader = Card.Read(server, out var scanProp, out var res);

            Assert.Equal(ReadResult.Success, res);
            Assert.False(reader.GetIsSendXML());
            var module = scanProp.StandardLedModuleProp;
            Assert.Same(ChipType.Chip_SM16237, module.DriverChipType);
            Assert.Equal(Card.Read(server, 0x03000000, 32), module.PointTableData);
            Assert.Equal(new byte[] { 7, 6, 5, 4, 3, 2, 1, 0 }, module.NewScanABCDCode.Take(8));
            // The 0x600 gamma bytes split into three 0x200 tables: red, green, then blue.
            var gamma = Card.Read(server, 0x05000000, 0x600);
            Assert.Equal(gamma.Take(0x200), scanProp.RedGammaTable);
            Assert.Equal(gamma.Skip(0x200).Take(0x200), scanProp.GreenGammaTable);
            Assert.Equal(gamma.Skip(0x400), scanProp.BlueGammaTable);
            Assert.Equal(Card.Read(server, 0x06000000, 512), scanProp.OEData);
            Assert.Equal((byte)(Card.Read(server, 0x0E00001C, 1)[0] / 4), scanProp.BlankOptimizationLevel);

            var block0400 = Card.Read(server, 0x02000400, 512);
            Assert.Equal(block0400[0xFD], scanProp.WhiteBright);
            // WhiteBright is byte 0xFD of the 0x02000400 block, and WhiteBrightEx is only the high
            // nibble of byte 0xFC.
            Assert.Equal(block0400[0xFC] & 0xF0, scanProp.WhiteBrightEx);
            // GammaInfo and CommCoefInfo are the adjacent 8-byte runs from 0x9D and 0xA5 of
            // Block0000, while MulitCoefInfo comes from 0x101 of the 0x02000400 block.
            Assert.Equal(block.Skip(0x9D).Take(8), scanProp.ScanCorrectParams.GammaInfo);
            Assert.Equal(block.Skip(0xA5).Take(8), scanProp.ScanCorrectParams.CommCoefInfo);
            Assert.Equal(block0400.Skip(0x101).Take(8), scanProp.ScanCorrectParams.MulitCoefInfo);
            // DynamicCorrectionGray is the little-endian 16-bit value at bytes 0x4D and 0x4E.
            Assert.Equal(block0400[0x4D] | block0400[0x4E] << 8, scanProp.ScanCorrectParams.DynamicCorrectionGray);

            // These values are expected from 0x5B at block byte 0x16B and from 5 at 0x03000780.
            Assert.True(scanProp.IsStartDoubleLock);
            Assert.Equal(2, scanProp.CurrentPosition);
            Assert.Equal(3, scanProp.CurrentPhase);
            Assert.True(scanProp.MonitorGroupSwapEnable);
            Assert.Equal(Card.Read(server, 0x03000784, 64), scanProp.MonitorGroupSwapInfo);

            // No server write touches region 0x01, so 0xA5 at 0x0100009D shows the read itself
            // wrote it.
            Assert.Equal(0xA5, Card.Read(server, 0x0100009D, 1)[0]);
            Assert.Equal(12.5f, scanProp.CabinetInfo.Weight);
            Assert.Equal(200f, scanProp.CabinetInfo.Power);
            Assert.Equal(0.5f, scanProp.CabinetInfo.Height);
            Assert.Equal(128, scanProp.CabinetInfo.PixelWidth);
            Assert.Equal(256, scanProp.CabinetInfo.PixelHeight);

            // ChannelData is 2 bytes of region 0x26. The two topology tables are 4096 bytes at
            // 0x03002000 and 2048 bytes at 0x03005000.
            Assert.Equal(Card.Read(server, 0x26000000, 2), module.ChannelData);
            Assert.Equal(Card.Read(server, 0x03002000, 4096), scanProp.FlashPTopology.TopologyData);
            Assert.Equal(Card.Read(server, 0x03005000, 2048), scanProp.FlashPTopology.TopologyData1);
        }

        [Fact]
        public void ReadsTheTBSCustomGammaTheCardPicks()
        {
            var block = Card.Block0000();
            block[0] = 0xFF;
            block[263] = 0x12; // data control, gamma rejected
            block[412] = 0x15; // over the range
            var server = Card.Server(block);
            // With isSupportTBS and these block bytes, the reader takes its gamma from the 12 KB
            // at 0x33600000.
            server.WriteScannerData(null, 0x02000200 + 40, new byte[] { 0x10 });
            server.WriteScannerData(null, 0x33600000, Card.Pattern(0x33, 12 * 1024));

            Card.Read(server, out var scanProp, out var res, isSupportTBS: true);

            Assert.Equal(ReadResult.Success, res);
            Assert.Equal(Card.Pattern(0x33, 12 * 1024), scanProp.NewGammaTable);
        }

        [Fact]
        public void WritesTheRegularCardAsAnRCCBBin()
        {
            var block = Card.Block0000();
            var server = Card.Server(block);
            var reader = Card.Read(server, out var scanProp, out _);

            reader.SetBinData(scanProp, out var bin);

            // The header holds RCCB, then the total length at 4, then at 8 a CRC over everything
            // after the 64-byte header with seed 0x5555, then 0x3E9 at 10.
            Assert.Equal("RCCB", System.Text.Encoding.ASCII.GetString(bin, 0, 4));
            Assert.Equal(bin.Length, BitConverter.ToInt32(bin, 4));
            Assert.Equal(CustomTransform.CaculateCRC(bin, 64, bin.Length - 64, 0x5555), BitConverter.ToUInt16(bin, 8));
            Assert.Equal(0x3E9, BitConverter.ToUInt16(bin, 10));
            var records = Card.Records(bin);
            // The bin opens with 0x02000400, 0x02000000 and 0x03000000, and has no records for
            // 0x02000200, 0x13000000 or 0x37000000.
            Assert.Equal(new uint[] { 0x02000400, 0x02000000, 0x03000000 }, records.Take(3).Select(r => r.Addr));
            Assert.DoesNotContain(records, r => r.Addr == 0x02000200 || r.Addr == 0x13000000 || r.Addr == 0x37000000);
            Assert.Equal(block, records[1].Data);
            Assert.Equal(Card.Read(server, 0x0E000100, 256), records.Single(r => r.Addr == 0x0E000100).Data);
            // Region 0x01 records are one-byte commands: 3 at 0x010000C1 with no sleep, then 0 at
            // 0x010000C1 with 3000, then 0 at 0x01000012 with 2000.
            var commands = records.Where(r => r.Addr >> 24 == 0x01).ToList();
            Assert.Equal(new[] { (0x010000C1u, 0, 3), (0x010000C1u, 3000, 0), (0x01000012u, 2000, 0) },
                commands.Select(r => (r.Addr, r.Sleep, (int)r.Data.Single())));
            // The first command comes right after the 0x26000000 record, and the other two are the
            // bin's last records.
            Assert.Equal(0x26000000u, records[records.IndexOf(commands[0]) - 1].Addr);
            Assert.Equal(commands.Skip(1), records.Skip(records.Count - 2));
        }

        [Fact]
        public void ReportsTheReadErrorsTheCodeHas()
        {
            // A server with nothing written gives ReadFailed and a null property. Each later case
            // breaks one thing on an otherwise good card: an unknown chip code 0x99, a zero at
            // byte 13, or a missing region 0x04.
            Card.Read(new LCTServerStandIn(), out var scanProp, out var res);
            Assert.Equal(ReadResult.ReadFailed, res);
            Assert.Null(scanProp);

            var block = Card.Block0000();
            block[0x10] = 0x99;
            Card.Read(Card.Server(block), out _, out res);
            Assert.Equal(ReadResult.NotSupportIC, res);

            block = Card.Block0000();
            block[13] = 0;
            Card.Read(Card.Server(block), out _, out res);
            Assert.Equal(ReadResult.FromArrayWarning, res);

            Card.Read(Card.Server(Card.Block0000(), 0x04), out _, out res);
            Assert.Equal(ReadResult.ParmError, res);
        }
    }
}
