/*
 * Reads the format data of one scan board at a given position through the server proxy into a
 * FormatPainter and converts it into a ScanBoardProperty. It also serializes the painter's
 * register records into a bin image. The FormatPainter is created once in the constructor and
 * shared by every method, so updates applied to it carry into later GetBin calls. In SetBinData,
 * the irregular cabinet point table and data group info are pushed into the painter before GetBin
 * runs, so the image includes them.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using LCT.Utils.Models;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.Message.Client;

namespace ScanBoardFormatPainter
{
    public class ScannerReaderOperate
    {
        private readonly FormatPainter _formatPainter;

        private readonly ILCTServerBaseProxy _serverProxy;
        private readonly ScanBoardPositionNew _scanPos;

        public ScannerReaderOperate(ILCTServerBaseProxy serverProxy, ScanBoardPositionNew scanPos, bool isSupportTBS)
        {
            _serverProxy = serverProxy;
            _scanPos = scanPos;
            _formatPainter = new FormatPainter(isSupportTBS);
        }

        /// <summary>
        /// If reading the format data fails, scanProp stays null and res stays ReadFailed.
        /// Otherwise GetScanBoardPropertyByData sets both outputs.
        /// </summary>
        public void ReadScanBorad(out ScanBoardProperty scanProp, out Mode.ReadResult res)
        {
            scanProp = null;
            res = Mode.ReadResult.ReadFailed;
            if (_formatPainter.ReadFormatPainterData(_serverProxy, _scanPos))
            {
                _formatPainter.GetScanBoardPropertyByData(_serverProxy, _scanPos, out scanProp, out res);
            }
        }

        /// <summary>
        /// True only when an irregular cabinet exists and holds at least one module.
        /// </summary>
        private bool DetectIrregularIsValid(ScanBoardProperty scanProp)
        {
            return scanProp.IrCabinetProp != null && scanProp.IrCabinetProp.ModuleListInCabinet != null &&
                   scanProp.IrCabinetProp.ModuleListInCabinet.Count > 0;
        }

        /// <summary>
        /// Regular boards go straight to GetBin. For irregular boards, the point table is rebuilt
        /// in one of two cases. The first is a valid cabinet with mode 0 and non-negative size. The
        /// second is right-angle or transversal-and-longitudinal mode. In both cases, a non-null
        /// data group output is also applied.
        /// </summary>
        public void SetBinData(ScanBoardProperty scanProp, out byte[] binData)
        {
            if (scanProp.IsIrRegular) //异形屏点表与汇总信息生成
            {
                if (DetectIrregularIsValid(scanProp) && scanProp.CommonIrCabinetMode == 0
                    && scanProp.IrCabinetProp.Width >= 0
                    && scanProp.IrCabinetProp.Height >= 0)
                {
                    byte[] tempIrPointTableData;
                    // The LS9960 chip path passes the chip's scan line array. Other chips get
                    // their point table parameters from the calculator.
                    if (scanProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_LS9960)
                    {
                        tempIrPointTableData = scanProp.IrCabinetProp.GetPointTable(scanProp.IsDExtendMode,
                            scanProp.Is64DataGroup
                            , scanProp.IsSymmetricalOutputMode,
                            scanProp.TwentyDataGroupEnable,
                            scanProp.StandardLedModuleProp.ScreenDriveType,
                            scanProp.IsOpen5958Exchange
                            , true, scanProp.LS9960Data.ScanLineArray
                            );

                    }
                    else
                    {
                        IrRegularCabinetPointTableProperty pointProperty =
                            new IrRegularCabinetPointTableCaluculotr().GetIrRegularCabinetPumpProperty(scanProp);

                        tempIrPointTableData =
                            scanProp.IrCabinetProp.GetPointTable(pointProperty, scanProp.IsSupportLowLatencyPointTable
                            );
                    }
                    // The table is stored on the property and in the painter, so both hold the
                    // same data.
                    scanProp.PointTableData = tempIrPointTableData;
                    UpdatePointTable(tempIrPointTableData); //不规则通用异形的点表
                }
                else if (scanProp.CommonIrCabinetMode == CommonIrCabinetType.RightAngle
                         || scanProp.CommonIrCabinetMode == CommonIrCabinetType.TransversalAndLongitudinal)
                {
                    CommonCabinetRunLineInfo sysAndDataInfo =
                        new CommonCabinetBuilder(scanProp).GetRunLine(scanProp.IsSupportHighLoad, false);
                    scanProp.PointTableData = sysAndDataInfo.PointTableData;
                    UpdatePointTable(sysAndDataInfo.PointTableData); //异形切割的点表
                }

                #region 更新异形数据组数
                byte[] irRegularDataGroupOutputInfo =
                    CommonCaculator.GetIrCabinetGroupDataOutputOnfo(scanProp);
                // A null result leaves the painter's data group info unchanged.
                if (irRegularDataGroupOutputInfo != null)
                {
                    UpdateIrRegularDataGroupOutputInfo(irRegularDataGroupOutputInfo, scanProp.GroupSwapInfo);
                }
                #endregion
            }
            binData = GetBin();
        }

        public void UpdatePointTable(byte[] pointTable)
        {
            _formatPainter.UpdatePointTable(pointTable);
        }

        public void UpdateIrRegularDataGroupOutputInfo(byte[] dataGroupOutputInfo, byte[] groupSwapInfo)
        {
            _formatPainter.UpdateIrRegularDataGroupOutputInfo(dataGroupOutputInfo, groupSwapInfo);
        }

        public byte[] GetBin()
        {
            return GetScannerBinData(_formatPainter.GetBinListData());
        }

        /// <summary>
        /// Builds a 64-byte header followed by one block per record. The header holds "RCCB" at
        /// 0–3, the total length little-endian at 4–7, a 16-bit CRC of the body at 8–9 and core ID
        /// 0x3E9 at 10–11. For example, bodies of 48 and 40 bytes give 64+88=152, so bin[4]=0x98
        /// and bin[5..7]=0.
        /// </summary>
        private byte[] GetScannerBinData(List<Mode.RegisterFormatInfo> items)
        {
            const int headLen = 64;
            const int coreID = 0x3E9;

            var reg = new MemoryStream();
            var head = Encoding.ASCII.GetBytes("RCCB");
            reg.Write(head, 0, head.Length);
            // Extending the stream zero-fills the unused header bytes before seeking past them.
            reg.SetLength(headLen);
            reg.Seek(headLen, SeekOrigin.Begin);

            for (int i = 0; i < items.Count; i++)
            {
                var data = GetOneRecordData(items[i]);
                if (data != null)
                {
                    reg.Write(data, 0, data.Length);
                }
            }

            var bin = reg.ToArray();
            var len = bin.Length;
            bin[4] = (byte)(len);
            bin[5] = (byte)(len >> 8);
            bin[6] = (byte)(len >> 16);
            bin[7] = (byte)(len >> 24);

            // The CRC covers only bytes after the header, so writing the length first does not
            // affect it.
            var crc = CustomTransform.CaculateCRC(bin, headLen, (len - headLen), 0x5555);
            bin[8] = (byte)(crc);
            bin[9] = (byte)(crc >> 8);
            // 0x3E9 is stored as 0xE9, then 0x03.
            bin[10] = unchecked((byte)(coreID));
            bin[11] = (byte)(coreID >> 8);

            return bin;
        }

        /// <summary>
        /// A record is a 32-byte header followed by Data. For 100 data bytes, len=132 (0x84), the
        /// block count is 1, the block length is 100 and bytes 16–31 remain zero.
        /// </summary>
        private byte[] GetOneRecordData(Mode.RegisterFormatInfo record)
        {
            if (record.Data == null)
            {
                return null;
            }

            int len = record.Data.Length + 32;
            int blockCount = 1;
            int blockLen = record.Data.Length;
            int sleepTime = record.SleepTime;

            byte[] ret = new byte[len];

            ret[0] = (byte)(len);
            ret[1] = (byte)(len >> 8);
            ret[2] = (byte)(len >> 16);
            ret[3] = (byte)(len >> 24);

            // 块数
            ret[4] = (byte)(blockCount);
            ret[5] = (byte)(blockCount >> 8);

            //addr
            ret[6] = (byte)(record.ScanboardAddr);
            ret[7] = (byte)(record.ScanboardAddr >> 8);
            ret[8] = (byte)(record.ScanboardAddr >> 16);
            ret[9] = (byte)(record.ScanboardAddr >> 24);

            // 以下是第一个块
            ret[10] = (byte)(blockLen);
            ret[11] = (byte)(blockLen >> 8);
            ret[12] = (byte)(blockLen >> 16);
            ret[13] = (byte)(blockLen >> 24);

            ret[14] = (byte)(sleepTime); //延时
            ret[15] = (byte)(sleepTime >> 8);

            // copy数据
            System.Array.Copy(record.Data, 0, ret, 32, blockLen);

            return ret;
        }

        /// <summary>
        /// The answer comes from the FormatPainter state loaded by ReadScanBorad.
        /// </summary>
        public bool GetIsSendXML()
        {
            return _formatPainter.GetIsSendXML();
        }
    }
}
