/*
 * Checks that reading a card set to each chip code fills that chip's extended properties from the
 * matching card regions, and that LS chips and cabinet-tool chips take their extra paths. ChipCard
 * patches the chip code into the default block and builds the server. Each test then writes the
 * chip-specific bytes and reads through Card.Read. Expected values are mostly read back from the
 * same server, so they follow Card.Pattern rather than fixed numbers.
 */
using System.Linq;
using Nova.LCT.GigabitSystem.ChipMaker;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.Message.Client;
using ScanBoardFormatPainter.Mode;
using Xunit;

namespace ScanBoardFormatPainter.Tests
{
    public class ChipTests
    {
        /// <summary>
        /// Writes the 16-bit chip code low byte first into block bytes 0x10 and 0x11, so any code
        /// up to 0xFFFF fits.
        /// </summary>
        private static LCTServerStandIn ChipCard(int chipCode, params uint[] lackingRegions)
        {
            var block = Card.Block0000();
            block[0x10] = (byte)chipCode;
            block[0x11] = (byte)(chipCode >> 8);
            return Card.Server(block, lackingRegions);
        }

        /// <summary>
        /// Fails the test unless the read succeeds, so later asserts always see a filled
        /// ScanBoardProperty.
        /// </summary>
        private static ScanBoardProperty Read(LCTServerStandIn server)
        {
            Card.Read(server, out var scanProp, out var res);
            Assert.Equal(ReadResult.Success, res);
            return scanProp;
        }

        [Fact]
        public void ReadsTheRegistersOfEachChipFamily()
        {
            var server = ChipCard(8);
            // For code 8, RegisterList is the first 130 bytes of region 0x1B; for code 9, RegGoups
            // is the first 0x36 bytes of that region.
            Assert.Equal(Card.Read(server, 0x1B000000, 130), ((Chip2200ExtendProperty)Read(server).ChipPropey).RegisterList);

            server = ChipCard(9);
            Assert.Equal(Card.Read(server, 0x1B000000, 0x36), Read(server).ChipPropey.RegGoups);

            server = ChipCard(10);
            var gw6808 = (ChipGW6808ExtendProperty)Read(server).ChipPropey;
            var config = Card.Read(server, 0x0F000000, 256);
            // For code 10, the three config values are bytes 0, 1 and 31 of the 256-byte block at
            // 0x0F000000, and ConfigArray is the whole block.
            Assert.Equal(new[] { config[0], config[1], config[31] }, new[] { gw6808.ConfigValue1, gw6808.ConfigValue2, gw6808.ConfigValue32 });
            Assert.Equal(config, gw6808.ConfigArray);

            server = ChipCard(11);
            // With 4 at 0x02000012, code 11 expects RegGoups to be the first 48 + 4*4 + 4 = 68
            // bytes of region 0x1D, and SpecialGroupData to hold the same bytes.
            server.WriteScannerData(null, 0x02000012, new byte[] { 4 });
            server.WriteScannerData(null, 0x1D000000, Card.Pattern(0x1D, 256));
            var mbi5850 = Read(server);
            Assert.Equal(Card.Pattern(0x1D, 48 + 4 * 4 + 4), mbi5850.ChipPropey.RegGoups);
            Assert.Equal(mbi5850.ChipPropey.RegGoups, ((ChipMBI5850ExtendProperty)mbi5850.ChipPropey).SpecialGroupData);

            server = ChipCard(12);
            // The first byte, 3, counts the scan lines that follow, so ScanLineArray is 9, 8, 7.
            // PmData is the whole first 1024 bytes, count included.
            server.WriteScannerData(null, 0x10000000, new byte[] { 3, 9, 8, 7 });
            var reader = Card.Read(server, out var ls9918, out var res);
            Assert.Equal(ReadResult.Success, res);
            Assert.Equal(Card.Read(server, 0x10000000, 1024), ls9918.LS9918Data.PmData);
            Assert.Equal(new byte[] { 9, 8, 7 }, ls9918.LS9918Data.ScanLineArray);
            // In the bin, region 0x0F goes out as one 4096-byte record at its base, with no
            // separate records at the 0x100 steps after it.
            var records = Card.Records(reader.GetBin());
            Assert.Equal(4096, records.Single(r => r.Addr == 0x0F000000).Data.Length);
            Assert.DoesNotContain(records, r => r.Addr == 0x0F000100 || r.Addr == 0x0F000200 || r.Addr == 0x0F000300);

            server = ChipCard(13);
            server.WriteScannerData(null, 0x0E000000, new byte[] { 2, 5, 6 });
            var ls9960 = Read(server);
            Assert.Equal(Card.Read(server, 0x0E000000, 0x800), ls9960.LS9960Data.PmData);
            Assert.Equal(new byte[] { 5, 6 }, ls9960.LS9960Data.ScanLineArray);

            server = ChipCard(2);
            // DecodeParams is eight bytes read from 0x02000014. Only three are written here, and
            // the other five come from Block0000, which is zero there, hence the trailing zeros.
            server.WriteScannerData(null, 0x02000014, new byte[] { 3, 1, 0x77 });
            // Regions 0x1E and 0x1F get different seeds, so swapping the special group data and
            // the auto-adjust params would fail the asserts.
            server.WriteScannerData(null, 0x1E000000, Card.Pattern(0x1E, 256));
            server.WriteScannerData(null, 0x1F000000, Card.Pattern(0x1F, 256));
            var decode = Read(server);
            Assert.Equal(new byte[] { 3, 1, 0x77, 0, 0, 0, 0, 0 }, decode.DecodeChipParamExtendProp.DecodeParams);
            Assert.Equal(Card.Pattern(0x1E, 256), decode.DecodeChipParamExtendProp.SpecialGroupData);
            Assert.Equal(Card.Pattern(0x1F, 256), decode.ChipAutoAdjustRefreshRateParam.AutoAdjustParams);

            server = ChipCard(1);
            // For code 1, RDelayTime is the single byte at 0x0200016A.
            server.WriteScannerData(null, 0x0200016A, new byte[] { 0x42 });
            var icn2038S = Read(server);
            Assert.Equal(0x42, ((ChipICN2038SExtendProperty)icn2038S.ChipPropey).RDelayTime);
            // BlankOptimizationLevel is a card byte divided by 4: the byte at 0x0E00001C for code
            // 1 and the one at 0x0E000014 for code 3.
            Assert.Equal(Card.Read(server, 0x0E00001C, 1)[0] / 4, icn2038S.BlankOptimizationLevel);

            server = ChipCard(3);
            Assert.Equal(Card.Read(server, 0x0E000014, 1)[0] / 4, Read(server).BlankOptimizationLevel);
        }

        [Fact]
        public void SendsXMLWhenAnLSChipCardLacksABlock()
        {
            var server = ChipCard(13);
            // Region 0x11 is outside Card.Server's list. Giving the code 13 card a byte there,
            // while 0x13 is still missing, makes the reader ask for XML.
            server.WriteScannerData(null, 0x11000000, new byte[1]);
            var reader = Card.Read(server, out _, out var res);
            Assert.Equal(ReadResult.Success, res);
            Assert.True(reader.GetIsSendXML());

            // Once 0x13 answers too, a new read on the same server no longer sends XML.
            server.WriteScannerData(null, 0x13000000, new byte[1]);
            Assert.False(Card.Read(server, out _, out _).GetIsSendXML());
        }

        [Fact]
        public void ReadsTheMCFSDataOfACabinetToolChipButMBS7264()
        {
            foreach (var chip in new[] { ChipType.Chip_ICN2065, ChipType.Chip_MBS7264 })
            {
                var server = ChipCard(chip.ChipCode);
                // Both chips get the same card bytes. The two 0x37 areas use seeds 0x37 and 0x38,
                // so their data can be told apart.
                server.WriteScannerData(null, 0x02000082, new byte[] { 1 });
                server.WriteScannerData(null, 0x02000231, new byte[] { 0x10 });
                server.WriteScannerData(null, 0x37000000, Card.Pattern(0x37, 0x8000));
                server.WriteScannerData(null, 0x37200000, Card.Pattern(0x38, 0x8000));
                var scanProp = Read(server);
                // GetChipSpecialICDataBase is called after the card read, so these asserts check
                // what that read stored for the chip type.
                var special = ChipDataMaker.GetChipSpecialICDataBase(chip);
                if (chip == ChipType.Chip_MBS7264)
                {
                    // For MBS7264 nothing is filled even though the card holds the same data, and
                    // continue skips the ICN2065 checks.
                    Assert.Null(scanProp.AutobyteFrequency21);
                    Assert.Null(scanProp.Frequency21Param);
                    Assert.Null(special.RamHeader);
                    continue;
                }
                Assert.Equal(Card.Read(server, 0x02000800, 1024), scanProp.AutobyteFrequency21);
                // Frequency21Param is the first 8192 bytes written at 0x37000000.
                Assert.Equal(Card.Pattern(0x37, 8192), scanProp.Frequency21Param);
                // The special IC data comes from offsets in the 0x37200000 area: 32 bytes at its
                // start, 256 at 0x280, 1024 at 0x2300 and 1024 at 0x5000.
                Assert.Equal(Card.Read(server, 0x37200000, 32), special.RamHeader);
                Assert.Equal(Card.Read(server, 0x37200280, 256), special.NormalDecodeRAM);
                Assert.Equal(Card.Read(server, 0x37202300, 1024), special.PowerOnICReg);
                Assert.Equal(Card.Read(server, 0x37205000, 1024), special.RBPointParamReg);
            }
        }
    }
}
