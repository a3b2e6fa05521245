/*
 * Reads a scan board's stored configuration as a list of address and length blocks, then turns
 * those blocks into a ScanBoardProperty. ReadFormatPainterData walks the shared _registerAddrs
 * list in order. It sizes variable blocks from the two header blocks read first, and it skips
 * blocks whose enable bits are clear. GetScanBoardPropertyByData then parses the Data stored on
 * each entry, fetches some blocks straight from the card and writes several of them back into the
 * same list. GetBinListData adds extra write entries and returns that list. So the calls must run
 * in this order: construct, read, parse, then take the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LCT.DataManager.TGDataManager;
using LCT.Utils.Models;
using Nova.LCT.GigabitSystem.ChipDataClass.ChipInterface;
using Nova.LCT.GigabitSystem.ChipMaker;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.HardwareCaculator;
using Nova.LCT.GigabitSystem.Log;
using Nova.LCT.GigabitSystem.LS9918Caculater;
using Nova.LCT.GigabitSystem.LS9960Caculater;
using Nova.LCT.Message.Client;
using ScanBoardFormatPainter.Mode;

namespace ScanBoardFormatPainter
{
    /// <summary>
    /// 制版图上传接收卡地址数据的方式
    /// </summary>
    public class FormatPainter
    {
        /// <summary>
        /// 解析addr0-addr3的帧数据 MBS7264使用新版上传地址
        /// </summary>
        private const int CHIPID_MBS7264 = 0x17E;
        /// <summary>
        /// TBS蓝灯整箱伽马调整是否打开
        /// </summary>
        private readonly bool _isSupportTBSGamma;
        /// <summary>
        /// Ordered table of card addresses. Each entry has a read length and, once
        /// ReadFormatPainterData has run, the bytes read from that address. List order is read
        /// order. The 0x02000200 and 0x02000000 entries sit near the top because later entries are
        /// skipped or sized from their bytes. GetScanBoardPropertyByData looks entries up by
        /// address. UpdateData, UpdatePointTable, UpdateIrRegularDataGroupOutputInfo and
        /// AdditionalRegisterAddr all change this one list in place.
        /// </summary>
        private List<RegisterFormatInfo> _registerAddrs = new List<RegisterFormatInfo>();
        /// <summary>
        /// Set to true when one of the optional reads of 0x11000000, 0x13000000 or 0x0F000000 in
        /// the LS-chip branch of GetScanBoardPropertyByData returns null. It is cleared at the
        /// start of each ReadFormatPainterData call and exposed through GetIsSendXML.
        /// </summary>
        private bool _isSendXML;
        /// <summary>
        /// The flag only gates the TBS custom gamma copy near the end of
        /// GetScanBoardPropertyByData. The table is built here, so every new instance starts from
        /// the default address list.
        /// </summary>
        public FormatPainter(bool isSupportTBS)
        {
            _isSupportTBSGamma = isSupportTBS;

            InitRegisterAddr();
        }

        /// <summary>
        /// 初始化配置地址
        /// </summary>
        private void InitRegisterAddr()
        {
            // Clearing first makes this a rebuild of the table, so it does not append a second
            // copy of every entry.
            _registerAddrs.Clear();
            // Fixed entries are read with exactly the Length shown. Entries marked VariableLength
            // start at 0 (the TBS one at 12 KB). ReadFormatPainterData gives them their real
            // length from bytes of the 0x02000000 and 0x02000200 entries, which is why those two
            // come before any variable entry.
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x02000200, Length = 512 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x02000800, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x02000400, Length = 512 });

            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x02000000, Length = 512 });

            // Point Table
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x03000000, Length = 0, VariableLength = true });

            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x03000780, Length = 68 });

            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x03000800, Length = 6144 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x03002000, Length = 4096 });

            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x03004000, Length = 0, VariableLength = true });

            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x03005000, Length = 2048 });

            // TimeoutMultiple 90 gives this entry a longer receive wait than most.
            // ReadFormatPainterData only sizes this entry and never reads it. The fallback read in
            // GetScanBoardPropertyByData reuses this length, timeout and multiple.
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x04000000, Length = 0, VariableLength = true, TimeoutMultiple = 90 });

            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x05000000, Length = 2048 });

            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x06000200, Length = 512 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x06000000, Length = 512 });

            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x0E000300, Length = 256 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x0E000200, Length = 256 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x0E000100, Length = 256 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x0E000000, Length = 256 });

            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x0F000300, Length = 256 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x0F000200, Length = 256 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x0F000100, Length = 256 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x0F000000, Length = 256 });

            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x10000800, Length = 1024 });
            // Sized in the read loop to 0x80 or 0x100 bytes by bit 4 of byte 49 of the 0x02000200
            // block. GetScanBoardPropertyByData copies 1024 bytes from it for LS9918 boards.
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x10000000, Length = 0, VariableLength = true });

            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x13000000, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x11000000, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x1A000000, Length = 256 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x1B000400, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x1B000000, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x1C000000, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x28000000, Length = 256 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x26000000, Length = 256 });

            //TBS CustomGamma 
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x33000000, Length = 12 * 1024, VariableLength = true, VariableTypeInfo = VariableType.TBSCustomGamma });
            // 2048 × 4 = 8192 bytes, matching the 8192-byte Frequency21Param copy in the MCFS
            // branch of GetScanBoardPropertyByData. TimeoutMultiple 30 lengthens the wait for this
            // large block.
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37000000, Length = 2048 * 4, TimeoutMultiple = 30 });

            // The 32-byte RAM header is taken from 0x37200000. The entries after it form four
            // groups of five: a latch-plus-decode entry, then RAMA, RAMB, IC register and
            // parameter register entries. These are the Normal, PowerOn, SpotCheck and RBPoint
            // areas that GetScanBoardPropertyByData copies when MCFS is on.
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37200000, Length = 512 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37200200, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37200680, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37200A80, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37200E80, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37201280, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37201680, Length = 512 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37201B00, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37201F00, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37202300, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37202700, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37202B00, Length = 512 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37202F80, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37203380, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37203780, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37203B80, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37203F80, Length = 512 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37204400, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37204800, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37204C00, Length = 1024 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x37205000, Length = 1024 });
        }

        /// <summary>
        /// 为兼容处理一直保存的底图，添加漏掉的地址
        /// </summary>
        private void AdditionalRegisterAddr()
        {
            // The 0x02000200 entry is dropped from the list handed out by GetBinListData. The
            // removal happens before the index lookup below, so that index comes from the
            // shortened list.
            _registerAddrs.Remove(_registerAddrs.Find(a => a.ScanboardAddr == 0x02000200));

            // Inserting at the index of 0x37000000 minus one puts the one-byte 0x010000C1 entry
            // holding 3 ahead of the entry just before 0x37000000. Example: with no other removals
            // the default table has 0x37000000 at index 32 after the removal. The new entry goes
            // to index 31, just ahead of the TBS custom gamma entry.
            var item = _registerAddrs.FindIndex(p => p.ScanboardAddr == 0x37000000);
            _registerAddrs.Insert(item - 1, new RegisterFormatInfo { ScanboardAddr = 0x010000C1, Length = 1, Data = new byte[] { 3 } });

            // Two one-byte entries holding zero, 0x010000C1 and 0x01000012, are appended after
            // every other entry, with SleepTime 3000 and 2000. GetBinListData runs this method on
            // every call, so each call edits the list again.
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x010000C1, Length = 1, Data = new byte[1], SleepTime = 3000 });
            _registerAddrs.Add(new RegisterFormatInfo { ScanboardAddr = 0x01000012, Length = 1, Data = new byte[1], SleepTime = 2000 });
        }

        /// <summary>
        /// 计算帧数据长度
        /// </summary>
        /// <param name="data"></param>
        /// <param name="data0202"></param>
        /// <param name="addr"></param>
        /// <returns></returns>
        private int CalculateLength(byte[] data, byte[] data0202, UInt32 addr)
        {
            // Returns 4096 when data is null or addr has no case below. ReadFormatPainterData
            // calls this for every VariableLength entry, so the TBS entry at 0x33000000 first gets
            // 4096 here. TBSGammaCalculateLength may then replace that length.
            var length = 4 * 1024; //default is 4KB
            if (data == null)
            {
                return length;
            }
            switch (addr)
            {
                // Bytes 29 and 30 form a little-endian point count, with two bytes per point.
                // Example: data[29] = 0x10 and data[30] = 0x01 give 0x0110 = 272 points and a
                // length of 544. Shift binds tighter than |, so the expression needs no extra
                // parentheses.
                case 0x03000000:
                    length = (data[29] | data[30] << 8) * 2; // PointTabletotal
                    break;
                case 0x03004000:
                    length = 4 * 1024;
                    break;
                case 0x04000000:
                    // The length is byte 34, times the little-endian count in bytes 31–32, times
                    // byte 13, times two. It is doubled again when bit 0x10 of byte 251 is set.
                    // Example: 2 × 64 × 4 × 2 = 1024 bytes, or 2048 with that bit set. A zero in
                    // any factor gives 0.
                    if ((data[251] & 0x10) == 0x10)
                        length = data[34] * (data[31] | data[32] << 8) * (data[13]) * 2 * 2;
                    else
                        length = data[34] * (data[31] | data[32] << 8) * (data[13]) * 2;
                    break;
                case 0x10000000:
                    // This case reads data0202, not data. Bit 4 of byte 49 selects 0x80 bytes;
                    // otherwise the length is 0x200 / 2 = 0x100. The same bit decides whether
                    // 0x02000800 and 0x10000800 are read. GetScanBoardPropertyByData reads it
                    // again as isMCFS (0x31 = 49).
                    if (((data0202[49] >> 4) & 1) == 1)
                    {
                        length = 0x80;
                    }
                    else
                    {
                        length = 0x200 / 2;
                    }
                    break;
            }
            return length;
        }

        /// <summary>
        /// TBS伽马计算大小
        /// </summary>
        /// <param name="data"></param>
        /// <param name="item"></param>
        private void TBSGammaCalculateLength(byte[] data, RegisterFormatInfo item)
        {
            // Changes item in place instead of returning a length. It may move the entry to
            // another address and set its Length and TimeoutMultiple. That is why
            // GetScanBoardPropertyByData later finds the entry by VariableTypeInfo instead of by
            // address. If data is null or the source mode matches neither case below, the entry
            // keeps what it had.
            if (data == null)
            {
                return;
            }
            // Byte 263 packs two fields: the low nibble is the source mode and the high nibble is
            // the gamma state. Example: 0x21 gives mode 1 and state 2.
            var srcType = (VideoSourceMode)(data[263] & 0x0F);//光源模式
            var state = (GammaState)(data[263] >> 4);//Gamma调整模式
            bool isUpper = false; //是否超范围
            // isUpper needs two things in byte 412: a non-zero value in bits 4–6, and exactly 5 in
            // the low nibble. Example: 0x15 gives true. 0x05 gives false because bits 4–6 are
            // zero, and 0x14 gives false because the low nibble is 4.
            if (((data[412] & 0x70) >> 4) != 0)
            {
                isUpper = (data[412] & 0x0F) == 0x05;
            }
            // Screen-controlled mode reads 3072 bytes, from 0x33500000 when isUpper is true and
            // from 0x33000000 otherwise. It leaves TimeoutMultiple unchanged.
            if (srcType == VideoSourceMode.VideoSrcSetByScreen)//屏幕控制 
            {
                if (isUpper)
                {
                    item.ScanboardAddr = 0x33500000;
                    item.Length = 3072;
                    return;
                }
                item.ScanboardAddr = 0x33000000;
                item.Length = 3072;
                return;
            }
            // Data-controlled mode always reads 12 KB with TimeoutMultiple 30. Only the Reject
            // state looks at isUpper, choosing 0x33600000 or 0x33100000. Every other state uses
            // 0x33200000.
            if (srcType == VideoSourceMode.VideoSrcSetByData)//数据控制
            {
                if (state == GammaState.Reject)
                {
                    if (isUpper)
                    {
                        item.ScanboardAddr = 0x33600000;
                        item.Length = 12 * 1024;
                        item.TimeoutMultiple = 30;
                        return;
                    }
                    item.ScanboardAddr = 0x33100000;
                    item.Length = 12 * 1024;
                    item.TimeoutMultiple = 30;
                }
                else
                {
                    item.ScanboardAddr = 0x33200000;
                    item.Length = 12 * 1024;
                    item.TimeoutMultiple = 30;
                }
            }
        }

        /// <summary>
        /// 将arrayOne转化，只把全数据为0的情况转化为arrayOne
        /// </summary>
        /// <param name="arrayOne"></param>
        /// <param name="array"></param>
        private void AllZero(byte[] arrayOne, ref byte[] array)
        {
            // Array.TrueForAll returns true for an empty array, so an empty array is replaced too.
            // Example: array = {0,0,0} and arrayOne = {5,6} leave array as a new two-byte copy
            // {5,6}, while array = {0,1,0} stays as it is. A copy is stored, so arrayOne and the
            // result are separate arrays.
            if (Array.TrueForAll(array, x => x == 0))
            {
                array = new byte[arrayOne.Length];
                Array.Copy(arrayOne, array, arrayOne.Length);
            }
        }
        /// <summary>
        /// 获取物理箱体属性
        /// </summary>
        /// <param name="databyte"></param>
        /// <returns></returns>
        private CabinetInfomation GetCabinetInfo(byte[] databyte)
        {
            var cabinet = new CabinetInfomation();
            // Any length other than exactly 16 returns a CabinetInfomation with default values.
            // GetScanBoardPropertyByData also stores a default one when the read returns null.
            if (databyte != null && databyte.Length == 16)
            {
                // Offsets 0–9 hold five two-byte values, which RestoreByteArray decodes as a whole
                // part plus hundredths. Bytes 10–13 are two big-endian pixel sizes, so 0x01, 0x40
                // gives 320. Bytes 14 and 15 are not read.
                cabinet.Weight = this.RestoreByteArray(databyte, 0);
                cabinet.Power = this.RestoreByteArray(databyte, 2);
                cabinet.Voltage = this.RestoreByteArray(databyte, 4);
                cabinet.Width = this.RestoreByteArray(databyte, 6);
                cabinet.Height = this.RestoreByteArray(databyte, 8);
                cabinet.PixelWidth = (databyte[10] << 8) + databyte[11];
                cabinet.PixelHeight = (databyte[12] << 8) + databyte[13];
            }

            return cabinet;
        }

        /// <summary>
        /// 保存LS99xx芯片参数文件
        /// </summary>
        /// <param name="scanBd"></param>
        private void SaveLS99XXChipConfig(ScanBoardProperty scanBd)
        {
            if (scanBd == null)
            {
                return;
            }
            // The chip parameters are recomputed on a clone and copied back with CopyTo only after
            // ReadParamaters returns. An exception from ReadParamaters therefore leaves the
            // board's own data object untouched. The exception is logged and swallowed, so
            // GetScanBoardPropertyByData carries on.
            try
            {
                if (scanBd.StandardLedModuleProp.DriverChipType == ChipType.Chip_LS9918)
                {
                    var ls9918Special = new LS9918SpecialParamterCaculate
                    {
                        ls9918Data = (LS9918Data)scanBd.LS9918Data.Clone()
                    };
                    ls9918Special.ReadParamaters(false);
                    ls9918Special.ls9918Data.CopyTo(scanBd.LS9918Data);
                }
                else if (scanBd.StandardLedModuleProp.DriverChipType == ChipType.Chip_LS9960)
                {
                    var ls9960Cal = new LS9960SpecialParamterCaculate
                    {
                        LS9960Data = (LS9960Data)scanBd.LS9960Data.Clone()
                    };
                    ls9960Cal.ReadParamaters(false);
                    ls9960Cal.LS9960Data.CopyTo(scanBd.LS9960Data);
                }
            }
            catch
            {
                SystemLogCtrl.Error("SaveLS99XXChipConfig出现异常");
            }
        }
        /// <summary>
        /// 设置特殊芯片的特殊参数
        /// </summary>
        /// <param name="scanProp"></param>
        /// <param name="data"></param>
        private void SetSpecialRegistor(ScanBoardProperty scanProp, byte[] data)
        {
            // Chips that implement ISpecialGroupRegistor also parse the bytes into their own
            // fields. Every chip property keeps the raw bytes in RegGoups, whatever the cast
            // result.
            var spChip = scanProp.ChipPropey as ISpecialGroupRegistor;
            if (spChip != null)
            {
                spChip.FromSpecialGroupBytes(data);
            }
            scanProp.ChipPropey.RegGoups = data;
        }

        /// <summary>
        /// 设置异形卡参数
        /// </summary>
        /// <param name="scanProp"></param>
        /// <param name="registerItem"></param>
        /// <param name="res"></param>
        /// <returns></returns>
        private ReadResult SetIrCabinet(
            ScanBoardProperty scanProp,
            RegisterFormatInfo registerItem,
            ReadResult res)
        {
            // Returns Success only when the cabinet bytes load into a property that has a module
            // list. On Success the caller skips its fallback read of 0x04000000. A failed load is
            // ParmError straight away only for irregular boards in OriginalCabinet mode. Other
            // boards fall through to the null and module-list check.
            var readRes = ReadResult.Success;
            IrRegularCabinetProperty irCabinetProp;
            if (!CustomTransform.LoadIrCabinetPropFromData(registerItem.Data, out irCabinetProp) &&
                scanProp.IsIrRegular && scanProp.CommonIrCabinetMode == CommonIrCabinetType.OriginalCabinet)
            {
                readRes = res = ReadResult.ParmError;
            }
            else if (irCabinetProp == null || irCabinetProp.ModuleListInCabinet == null)
            {
                readRes = res = ReadResult.ParmError;
            }
            else
            {
                LoadIrCabinet(scanProp, irCabinetProp);
            }
            // The parsed property is stored even on error, so the scan-sequence step below can use
            // its first module. It is cleared at the end unless the board is irregular and in
            // OriginalCabinet mode. The ScanSequenceAdjustEn and NewScanABCDCode values taken from
            // it stay either way.
            scanProp.IrCabinetProp = irCabinetProp;
            scanProp.ScanSequenceAdjustEn = false;
            if (scanProp.IrCabinetProp != null &&
                scanProp.IrCabinetProp.ModuleListInCabinet != null &&
                scanProp.IrCabinetProp.ModuleListInCabinet.Count > 0 &&
                scanProp.IrCabinetProp.ModuleListInCabinet[0].ModuleProperty != null)
            {
                scanProp.ScanSequenceAdjustEn = true;
                scanProp.StandardLedModuleProp.NewScanABCDCode = scanProp.IrCabinetProp.ModuleListInCabinet[0].ModuleProperty.NewScanABCDCode;
                // When the board's standard module uses ICN2065 but the cabinet's first module
                // does not, every module in the cabinet is switched to ICN2065.
                if (scanProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_ICN2065 &&
                    scanProp.IrCabinetProp.ModuleListInCabinet[0].ModuleProperty.DriverChipType != ChipType.Chip_ICN2065)
                {
                    for (int n = 0; n < scanProp.IrCabinetProp.ModuleListInCabinet.Count; n++)
                    {
                        scanProp.IrCabinetProp.ModuleListInCabinet[n].ModuleProperty.DriverChipType = ChipType.Chip_ICN2065;
                    }
                }
            }
            if (!scanProp.IsIrRegular ||
                scanProp.CommonIrCabinetMode != CommonIrCabinetType.OriginalCabinet)
            {
                scanProp.IrCabinetProp = null;
            }
            return readRes;
        }

        /// <summary>
        /// 载入自定义异形屏组合
        /// </summary>
        /// <param name="scanProp">接收卡属性</param>
        /// <param name="irCabinet">自定义异形屏组合配置</param>
        private void LoadIrCabinet(ScanBoardProperty scanProp, IrRegularCabinetProperty irCabinet)
        {
            // Every module's driver chip type is reset by parsing the standard module's chip code
            // string. A module whose point table differs from the first module's gets a copy of
            // the first module's table, but only when its own table is all zeros (see AllZero).
            // The first module always equals itself, so it is never replaced.
            foreach (var item in irCabinet.ModuleListInCabinet)
            {
                item.ModuleProperty.DriverChipType = ChipTypeHelper.Parse(scanProp.StandardLedModuleProp.DriverChipType.ChipCode.ToString());
                if (!item.ModuleProperty.PointTableData.SequenceEqual(irCabinet.ModuleListInCabinet[0].ModuleProperty.PointTableData))
                {
                    // PointTableData is passed by ref, so AllZero can put the new array straight
                    // onto the module property.
                    AllZero(irCabinet.ModuleListInCabinet[0].ModuleProperty.PointTableData, ref item.ModuleProperty.PointTableData);
                }
            }
        }

        #region ByteProcessingData
        /// <summary>
        /// Reads two bytes at offset: the first is the whole part and the second gives hundredths
        /// through its first two decimal digits. Example: 12 and 5 give "05", so 12.05. 12 and 50
        /// give 12.50. 12 and 123 keep only "12", giving 12.12. offset + 1 must lie inside the
        /// array.
        /// </summary>
        private float RestoreByteArray(byte[] array, int offset)
        {
            float data = array[offset];
            int data2 = array[offset + 1];
            return data + Convert.ToSingle(data2.ToString().PadLeft(2, '0').Substring(0, 2)) / 100;
        }

        /// <summary>
        /// The two bytes are read with BitConverter in the platform's byte order. A quotient of
        /// exactly 1 when divided by 0x5000 means enabled, and the remainder is the channel count.
        /// Example: 0x5010 gives enabled with 16 channels. 0x0010 gives 16 but disabled, and 0xA000
        /// gives quotient 2, so disabled.
        /// </summary>
        private bool GetChannelEnable(byte[] ChannelEnableData, out int ChannelNumber)
        {
            ushort value = BitConverter.ToUInt16(ChannelEnableData, 0);
            ChannelNumber = value % 0x5000;
            return value / 0x5000 == 1;
        }

        #endregion

        /// <summary>
        /// Only an address already in the list is updated; any other address is ignored. Length is
        /// set to the new array's length, so the list returned by GetBinListData describes the
        /// bytes actually received.
        /// </summary>
        private void UpdateData(UInt32 address, byte[] data)
        {
            var info = _registerAddrs.Find(p => p.ScanboardAddr == address);
            if (info != null)
            {
                info.Data = data;
                info.Length = data.Length;
            }
        }

        /// <summary>
        /// 从软屏读取底图数据
        /// </summary>
        /// <param name="serverProxy"></param>
        /// <param name="scanPos"></param>
        /// <returns></returns>
        public bool ReadFormatPainterData(ILCTServerBaseProxy serverProxy, ScanBoardPositionNew scanPos)
        {
            // Resetting here means _isSendXML only reflects failures since the latest read
            // started.
            _isSendXML = false;
            var isTotalSuccess = true;
            // data0000 and data0202 hold the 0x02000000 and 0x02000200 blocks once they are read.
            // The loop relies on list order, so both are set before any entry that indexes into
            // them.
            byte[] data0000 = null;
            byte[] data0202 = null;
            // On each pass the entry is either skipped or read: Length bytes from its address go
            // into Data. A null result stops the loop and returns false for any address except
            // 0x11000000 and 0x13000000. Entries after the stop keep whatever Data they had.
            for (var itemNum = 0; (_registerAddrs != null) && (itemNum < _registerAddrs.Count); itemNum++)
            {
                if (_registerAddrs[itemNum].VariableLength)
                {
                    // The 0x04000000 entry is never read in this loop. When bit 0 of byte 0x21 in
                    // the 0x02000000 block is clear, the entry is skipped. When the bit is set,
                    // only its Length is computed before moving on, and the fallback read in
                    // GetScanBoardPropertyByData uses that length.
                    if (_registerAddrs[itemNum].ScanboardAddr == 0x04000000 && ((data0000[0x21] & 0x01) == 0x00))
                    {
                        continue;
                    }
                    if (_registerAddrs[itemNum].ScanboardAddr == 0x04000000 && ((data0000[0x21] & 0x01) == 0x01))
                    {
                        _registerAddrs[itemNum].Length = CalculateLength(data0000, data0202, _registerAddrs[itemNum].ScanboardAddr);
                        continue;
                    }
                    // Other VariableLength entries are sized here from blocks already read, then
                    // go through the skip checks and the read below.
                    _registerAddrs[itemNum].Length = CalculateLength(data0000, data0202, _registerAddrs[itemNum].ScanboardAddr);
                }
                // 0x02000800 and 0x10000800 are read only when bit 4 of byte 49 of the 0x02000200
                // block is set.
                if ((_registerAddrs[itemNum].ScanboardAddr == 0x02000800 || _registerAddrs[itemNum].ScanboardAddr == 0x10000800) && (((data0202[49] >> 4) & 1) != 1))
                {
                    continue;
                }
                else if (_registerAddrs[itemNum].ScanboardAddr == 0x03000800 && data0000[130] != 0 && data0000[130] != 2)
                {
                    continue;
                }
                else if (_registerAddrs[itemNum].ScanboardAddr.ToString("X").StartsWith("37") && (data0000[130] == 0 || data0000[130] == 2 || data0000[130] == 0xFF))
                {
                    continue;
                }
                else if (_registerAddrs[itemNum].VariableTypeInfo == VariableType.TBSCustomGamma)
                {
                    //判断是否支持TBS芯片
                    if (((data0202[40] >> 4) & 1) != 1)
                        continue;
                    //判断模式是否是自定义Gamma模式
                    if ((data0000[0] != 0xFF) && (data0000[0] != 0xFE))
                    {
                        continue;
                    }
                    // The TBS entry is read only when two tests pass: bit 4 of byte 40 of the
                    // 0x02000200 block is set, and byte 0 of the 0x02000000 block is 0xFF or 0xFE.
                    // TBSGammaCalculateLength then picks its address and length just before the
                    // read.
                    TBSGammaCalculateLength(data0000, _registerAddrs[itemNum]);
                }
                else if (_registerAddrs[itemNum].ScanboardAddr == 0x02800000 && (((data0202[43] >> 5) & 1) != 1))
                {
                    continue;
                }
                // The read uses the entry's current address, Length, Timeout and TimeoutMultiple,
                // and its result replaces Data even when null.
                _registerAddrs[itemNum].Data = MarsDataSend.ReceiveCommandByScanner(serverProxy, scanPos, _registerAddrs[itemNum].ScanboardAddr, string.Empty, _registerAddrs[itemNum].Length, _registerAddrs[itemNum].Timeout, _registerAddrs[itemNum].TimeoutMultiple);
                // A null result from 0x11000000 or 0x13000000 lets the loop go on. A null from any
                // other address ends the read with false.
                if (_registerAddrs[itemNum].Data == null && _registerAddrs[itemNum].ScanboardAddr != 0x11000000 && _registerAddrs[itemNum].ScanboardAddr != 0x13000000)
                {
                    if (_registerAddrs[itemNum].ScanboardAddr == 0x11000000 || _registerAddrs[itemNum].ScanboardAddr == 0x13000000)
                    {
                        _isSendXML = true;
                    }
                    else
                    {
                        isTotalSuccess = false;
                        break;
                    }
                }
                // Both header blocks are captured right after their own reads, so every later pass
                // can test their bytes.
                if (_registerAddrs[itemNum].ScanboardAddr == 0x02000000)
                {
                    data0000 = _registerAddrs[itemNum].Data;
                }
                if (_registerAddrs[itemNum].ScanboardAddr == 0x02000200)
                {
                    data0202 = _registerAddrs[itemNum].Data;
                }
            }
            // True when every entry that was not skipped returned data, apart from 0x11000000 and
            // 0x13000000, which may return null.
            return isTotalSuccess;
        }
        /// <summary>
        /// 解析扫描板参数
        /// </summary>
        /// <param name="serverProxy"></param>
        /// <param name="scanPos"></param>
        /// <param name="scanProp"></param>
        /// <param name="res"></param>
        /// <returns></returns>
        public bool GetScanBoardPropertyByData(ILCTServerBaseProxy serverProxy, ScanBoardPositionNew scanPos, out ScanBoardProperty scanProp, out ReadResult res)
        {
            // Uses the Data that ReadFormatPainterData stored, plus some direct reads. It returns
            // false only in four cases: a missing or short 0x02000000 block, a failed FromArray,
            // an unsupported IC, or an exception. Any other problem sets res and parsing
            // continues, so res holds the last problem written while the method still returns
            // true.
            scanProp = new ScanBoardProperty();
            res = ReadResult.Success;
            try
            {
                var registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x02000000);
                // The 0x02000000 block must hold at least 0x200 bytes. It drives the base
                // property, and also the chip and decode-chip extensions, which parse the same
                // bytes again when their new-format flags are set.
                if (registerItem == null || registerItem.Data == null || registerItem.Data.Length < 0x200)
                {
                    res = ReadResult.ReadFailed;
                    return false;
                }
                if (!scanProp.FromArray(registerItem.Data))
                {
                    res = ReadResult.FromArrayWarning;
                    return false;
                }

                if (!scanProp.IsSupportIC)
                {
                    res = ReadResult.NotSupportIC;
                    return false;
                }
                if (scanProp.ChipPropey != null && scanProp.ChipPropey.IsUseNewModule)
                {
                    scanProp.ChipPropey.FromArray(registerItem.Data, ref scanProp);
                }
                //解析解码芯片特殊参数
                if (scanProp.DecodeChipParamExtendProp != null && scanProp.DecodeChipParamExtendProp.IsNewDecodeType)
                {
                    scanProp.DecodeChipParamExtendProp.FromArray(registerItem.Data, ref scanProp);
                }

                // A missing or short 0x06000200 block only gives a warning. Otherwise its low-gray
                // parameters are parsed and copied. When the high nibble of byte 0xBB is 5, its
                // low nibble and bytes 0xBC and 0xBD give the module version numbers. Example:
                // 0xBB = 0x53 gives MainVersion 3.
                registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x06000200);
                if (registerItem == null || registerItem.Data == null || registerItem.Data.Length < 0x200)
                {
                    res = ReadResult.SoftSpaceWarning;
                }
                else
                {
                    LCT.Global.Global.GammaLowParams globalGammaLowParams = new LCT.Global.Global.GammaLowParams();
                    globalGammaLowParams.ToArray(registerItem.Data);

                    scanProp.LowGrayXbitClose = globalGammaLowParams.LowGrayXbitClose;
                    scanProp.LowGrayXbitOpen = globalGammaLowParams.LowGrayXbitOpen;
                    scanProp.LowPayXbitClose = globalGammaLowParams.LowPayXbitClose;
                    scanProp.LowPayXbitOpen = globalGammaLowParams.LowPayXbitOpen;

                    if ((registerItem.Data[0xBB] >> 4) == 0x05)
                    {
                        scanProp.StandardLedModuleProp.MainVersion = (byte)(registerItem.Data[0xBB] & 0x0F);
                        scanProp.StandardLedModuleProp.BVersion = registerItem.Data[0xBC];
                        scanProp.StandardLedModuleProp.CVersion = registerItem.Data[0xBD];
                    }
                }

                // 0x1B000000 is handled by driver chip, and only one branch of this chain runs.
                // The GW6808 branch uses 0x0F000000 instead. The ISpecialGroupRegistor and
                // ILSChipParamRegistor branches read their bytes straight from the card.
                registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x1B000000);
                if (registerItem == null || registerItem.Data == null || registerItem.Data.Length < 0x400)
                {
                    res = ReadResult.ParmError;
                }
                else if (scanProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_ICND2200)
                {
                    // The first 130 bytes of the block become the ICND2200 register list.
                    Array.Copy(registerItem.Data, 0, ((Chip2200ExtendProperty)scanProp.ChipPropey).RegisterList, 0, 130);
                }
                else if (scanProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_MBI5359)
                {
                    // The first 0x36 bytes go through the MBI5359 register parser. Its board and
                    // extension properties are then copied onto scanProp and its chip property.
                    ChipMBI5359RegistorConfig reg = new ChipMBI5359RegistorConfig(scanProp.ChipPropey as Chip5359RGBExtendProperty, scanProp);
                    var temp = new byte[0x36];
                    Array.Copy(registerItem.Data, 0, temp, 0, 0x36);
                    reg.FromBytes(temp);

                    reg.ScanBdPrpperty.CopyTo(scanProp);
                    reg.ExtendProperty.CopyTo(scanProp.ChipPropey);
                }
                else if (scanProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_GW6808)
                {
                    // GW6808 takes the 0x0F000000 block. Its first 32 bytes fill ConfigValue1 to
                    // ConfigValue32 one to one, and the whole array is kept in ConfigArray. Fewer
                    // than 0x20 bytes gives ParmError.
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x0F000000);
                    if (registerItem == null || registerItem.Data.Length < 0x20)
                    {
                        res = ReadResult.ParmError;
                    }
                    else if (scanProp != null && scanProp.ChipPropey is ChipGW6808ExtendProperty gw6808)
                    {
                        gw6808.ConfigValue1 = registerItem.Data[0];
                        gw6808.ConfigValue2 = registerItem.Data[1];
                        gw6808.ConfigValue3 = registerItem.Data[2];
                        gw6808.ConfigValue4 = registerItem.Data[3];
                        gw6808.ConfigValue5 = registerItem.Data[4];
                        gw6808.ConfigValue6 = registerItem.Data[5];
                        gw6808.ConfigValue7 = registerItem.Data[6];
                        gw6808.ConfigValue8 = registerItem.Data[7];
                        gw6808.ConfigValue9 = registerItem.Data[8];
                        gw6808.ConfigValue10 = registerItem.Data[9];
                        gw6808.ConfigValue11 = registerItem.Data[10];
                        gw6808.ConfigValue12 = registerItem.Data[11];
                        gw6808.ConfigValue13 = registerItem.Data[12];
                        gw6808.ConfigValue14 = registerItem.Data[13];
                        gw6808.ConfigValue15 = registerItem.Data[14];
                        gw6808.ConfigValue16 = registerItem.Data[15];
                        gw6808.ConfigValue17 = registerItem.Data[16];
                        gw6808.ConfigValue18 = registerItem.Data[17];
                        gw6808.ConfigValue19 = registerItem.Data[18];
                        gw6808.ConfigValue20 = registerItem.Data[19];
                        gw6808.ConfigValue21 = registerItem.Data[20];
                        gw6808.ConfigValue22 = registerItem.Data[21];
                        gw6808.ConfigValue23 = registerItem.Data[22];
                        gw6808.ConfigValue24 = registerItem.Data[23];
                        gw6808.ConfigValue25 = registerItem.Data[24];
                        gw6808.ConfigValue26 = registerItem.Data[25];
                        gw6808.ConfigValue27 = registerItem.Data[26];
                        gw6808.ConfigValue28 = registerItem.Data[27];
                        gw6808.ConfigValue29 = registerItem.Data[28];
                        gw6808.ConfigValue30 = registerItem.Data[29];
                        gw6808.ConfigValue31 = registerItem.Data[30];
                        gw6808.ConfigValue32 = registerItem.Data[31];
                        gw6808.ConfigArray = registerItem.Data;
                    }
                }
                else if (scanProp.ChipPropey is ISpecialGroupRegistor specialGroupChip)
                {
                    // MBI5850 replaces the chip's own length with 48 + 4 per IC + 4. Example:
                    // ICNumber 16 gives 48 + 64 + 4 = 116 bytes.
                    var length = specialGroupChip.SpecialDataLen;
                    if (scanProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_MBI5850)
                    {
                        length = 48 + scanProp.ICNumber * 4 + 4;
                    }
                    var slaveAddr = specialGroupChip.SpecialRegisterAddr;
                    // Read straight from the card with timeout 1000 and multiple 5. The bytes go
                    // to the chip property only and are not stored in the list.
                    var dataByte = MarsDataSend.ReceiveCommandByScanner(serverProxy, scanPos, slaveAddr, string.Empty, length, 1000, 5);
                    if (dataByte == null)
                    {
                        res = ReadResult.ParmError;
                    }
                    else
                    {
                        SetSpecialRegistor(scanProp, dataByte);
                    }
                }
                else if (scanProp.ChipPropey is ILSChipParamRegistor lsChip)
                {
                    // LS-chip PM data is read straight from the card and written back into the
                    // list through UpdateData, if its address is there. A failure in this branch
                    // sets _isSendXML instead of res. The chip then refreshes scanProp from the
                    // parsed bytes.
                    var length = lsChip.ReadPMDataLen;
                    var addr = lsChip.ReadPMDataRegisterAddr;
                    var registerData = MarsDataSend.ReceiveCommandByScanner(serverProxy, scanPos, addr, string.Empty, length, 1000, 5);
                    if (registerData == null)
                    {
                        _isSendXML = true;
                    }
                    else
                    {
                        this.UpdateData(addr, registerData);
                        lsChip.FromLSChipPMDataBytes(registerData, scanProp.StandardLedModuleProp.DecType);
                        lsChip.RefreshScanBoardProperty(ref scanProp);
                    }

                    // 0x13000000 and 0x11000000 are read again at 2048 bytes. On success their
                    // Data and Length in the list are replaced.
                    registerData = MarsDataSend.ReceiveCommandByScanner(serverProxy, scanPos, 0x13000000, string.Empty, 2048, 1000, 5);
                    if (registerData == null)
                    {
                        _isSendXML = true;
                    }
                    else
                    {
                        UpdateData(0x13000000, registerData);
                    }

                    registerData = MarsDataSend.ReceiveCommandByScanner(serverProxy, scanPos, 0x11000000, string.Empty, 2048, 1000, 5);
                    if (registerData == null)
                    {
                        _isSendXML = true;
                    }
                    else
                    {
                        UpdateData(0x11000000, registerData);
                    }

                    // 0x0F000000 is read again as one 4096-byte block. On success the separate
                    // 0x0F000100, 0x0F000200 and 0x0F000300 entries are removed, because those
                    // addresses fall inside that span (0x0F000000 + 0x1000). Remove does nothing
                    // when Find returns null.
                    registerData = MarsDataSend.ReceiveCommandByScanner(serverProxy, scanPos, 0x0F000000, string.Empty, 4096, 1000, 5);
                    if (registerData == null)
                    {
                        _isSendXML = true;
                    }
                    else
                    {
                        UpdateData(0x0F000000, registerData);

                        _registerAddrs.Remove(_registerAddrs.Find(a => a.ScanboardAddr == 0x0F000200));
                        _registerAddrs.Remove(_registerAddrs.Find(a => a.ScanboardAddr == 0x0F000300));
                        _registerAddrs.Remove(_registerAddrs.Find(a => a.ScanboardAddr == 0x0F000100));
                    }
                }
                // 解析解码芯片特殊参数
                if (scanProp.DecodeChipParamExtendProp is IDecodeChipSpecialRegistor decodeChip)
                {
                    // Decode chips with special registers get their bytes straight from the card.
                    // A null read gives ParmError and leaves the chip's values as they were.
                    var length = decodeChip.SpecialDataLen;
                    var slaveAddr = decodeChip.SpecialRegisterAddr;
                    var tempData = MarsDataSend.ReceiveCommandByScanner(serverProxy, scanPos, slaveAddr, string.Empty, length, 1000, 5);
                    if (tempData == null)
                    {
                        res = ReadResult.ParmError;
                    }
                    else
                    {
                        decodeChip.FromDecodeChipSpecialGroupBytes(tempData);
                    }
                }

                // The point table needs TotalPointInTable × 2 bytes, and exactly that many are
                // copied; extra bytes are dropped. Example: 272 points need 544 bytes, so a
                // 500-byte block gives PointTableLenthError.
                registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x03000000);
                if (registerItem == null || registerItem.Data == null)
                {
                    res = ReadResult.ParmError;
                }
                else if (registerItem.Data.Length < scanProp.StandardLedModuleProp.TotalPointInTable * 2)
                {
                    res = ReadResult.PointTableLenthError;
                }
                else
                {
                    scanProp.StandardLedModuleProp.PointTableData = new byte[scanProp.StandardLedModuleProp.TotalPointInTable * 2];
                    Array.Copy(registerItem.Data, 0,
                        scanProp.StandardLedModuleProp.PointTableData, 0,
                        scanProp.StandardLedModuleProp.PointTableData.Length);
                }

                // resProp records whether the 0x03004000 cabinet bytes loaded. Any failure
                // triggers a direct read of 0x04000000 with the Length, Timeout and
                // TimeoutMultiple that the read loop left on that entry. If the entry is missing,
                // the values are 0, 1000 and 90. A Length still at 0 means the loop skipped the
                // entry.
                var resProp = ReadResult.Success;
                registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x03004000);
                if (registerItem == null || registerItem.Data == null)
                {
                    res = ReadResult.ParmError;
                    resProp = ReadResult.ParmError;
                }
                else
                {
                    resProp = SetIrCabinet(scanProp, registerItem, res);
                }
                if (resProp != ReadResult.Success)
                {
                    var cabinetInfo = _registerAddrs.Find(p => p.ScanboardAddr == 0x04000000);
                    var cabinetLength = 0;
                    var timeout = 1000;
                    var timeoutMultiple = 90;
                    if (cabinetInfo != null)
                    {
                        cabinetLength = cabinetInfo.Length;
                        timeout = cabinetInfo.Timeout;
                        timeoutMultiple = cabinetInfo.TimeoutMultiple;
                    }
                    // On success the received bytes replace the 0x04000000 entry's Data and Length
                    // through UpdateData. On failure res becomes ParmError.
                    var cabinetData = MarsDataSend.ReceiveCommandByScanner(serverProxy, scanPos, 0x04000000, string.Empty, cabinetLength, timeout, timeoutMultiple);
                    if (cabinetData != null)
                    {
                        this.UpdateData(0x04000000, cabinetData);
                    }
                    else
                    {
                        res = ReadResult.ParmError;
                    }
                }

                // Runs only when no cabinet module turned on ScanSequenceAdjustEn. ScanType, cast
                // to int, is the number of bytes copied from offset 256 into a 128-byte buffer, so
                // it must not exceed 128. An invalid first point falls back to ScanABCDCode copied
                // into a MAX_SCAN_NEW-sized array. A valid one derives NewScanABCDCode from the
                // point list.
                registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x1C000000);
                if (registerItem == null || registerItem.Data == null)
                {
                    res = ReadResult.ParmError;
                }
                else if (!scanProp.ScanSequenceAdjustEn)
                {
                    byte[] pointTable = new byte[128];
                    Array.Copy(registerItem.Data, 256, pointTable, 0, (int)scanProp.StandardLedModuleProp.ScanType);
                    if (!CommonCaculator.FirstPointPosInScanIsValid(pointTable, scanProp.StandardLedModuleProp.ScanType))
                    {
                        scanProp.ScanSequenceAdjustEn = false;
                        scanProp.StandardLedModuleProp.NewScanABCDCode = new byte[MaxValue.MAX_SCAN_NEW];
                        Array.Copy(scanProp.StandardLedModuleProp.ScanABCDCode, scanProp.StandardLedModuleProp.NewScanABCDCode, scanProp.StandardLedModuleProp.ScanABCDCode.Length);
                    }
                    else
                    {
                        scanProp.StandardLedModuleProp.NewScanABCDCode = CommonCaculator.GetNewScanABCDCodeFromPointList(scanProp.StandardLedModuleProp, pointTable);
                    }
                }
                // Parsing builds a new FlashTopology object, so FlashWriteSpeed is saved first and
                // put back afterwards.
                registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x03002000);
                if (registerItem == null || registerItem.Data == null)
                {
                    res = ReadResult.ParmError;
                }
                else
                {
                    var writeSpeed = scanProp.FlashPTopology.FlashWriteSpeed;
                    scanProp.FlashPTopology = FlashTopology.LightPlankFlashTopologyByteChangeValue(registerItem.Data);
                    scanProp.FlashPTopology.FlashWriteSpeed = writeSpeed;//保持速度值不改变
                }

                // 0x03005000 is parsed into the topology object built just above, so these two
                // blocks must keep this order.
                registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x03005000);
                if (registerItem == null || registerItem.Data == null)
                {
                    res = ReadResult.ParmError;
                }
                else
                {
                    FlashTopology.FlashTopologyValuePrase1(registerItem.Data, scanProp.FlashPTopology);
                }

                //IC数据组消隐优化
                byte blankOptimizationLevel = 0;
                // The level byte is at 0x1C for ICN2038S and SM16237 and at 0x14 for the five
                // chips listed below; any other chip stores 0. The stored level is the byte
                // divided by 4, so 0x0C gives 3 and 0x03 gives 0.
                registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x0E000000);
                if (registerItem == null || registerItem.Data == null)
                {
                    res = ReadResult.ParmError;
                }
                else
                {
                    if (scanProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_ICN2038S || scanProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_SM16237)
                    {
                        blankOptimizationLevel = registerItem.Data[0x1c];
                    }
                    else if (scanProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_MY9862A
                        || scanProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_MY9868A
                        || scanProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_SM16207S
                        || scanProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_SM16227
                        || scanProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_ICN2038A)
                    {
                        blankOptimizationLevel = registerItem.Data[0x14];
                    }
                    scanProp.BlankOptimizationLevel = (byte)(blankOptimizationLevel / 4);
                }

                // The block holds three 0x200-byte gamma tables back to back: red at 0, green at
                // 0x200 and blue at 0x400. The last 0x200 bytes of the 2048-byte read are not used
                // here. The three destination tables must already exist.
                registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x05000000);
                if (registerItem == null || registerItem.Data == null)
                {
                    res = ReadResult.ParmError;
                }
                else
                {
                    Array.Copy(registerItem.Data, 0, scanProp.RedGammaTable, 0, 0x200);
                    Array.Copy(registerItem.Data, 0x200, scanProp.GreenGammaTable, 0, 0x200);
                    Array.Copy(registerItem.Data, 0x400, scanProp.BlueGammaTable, 0, 0x200);
                }

                // OEData holds the same array object as the list entry, so a change made through
                // either one shows in the other.
                registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x06000000);
                if (registerItem == null || registerItem.Data == null)
                {
                    res = ReadResult.ParmError;
                }
                else
                {
                    scanProp.OEData = registerItem.Data;
                }

                // WhiteBright is byte 0xFD. WhiteBrightEx keeps only the high nibble of byte 0xFC,
                // so 0xA7 gives 0xA0.
                registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x02000400);
                if (registerItem == null || registerItem.Data == null)
                {
                    res = ReadResult.ParmError;
                }
                else
                {
                    scanProp.WhiteBright = registerItem.Data[0xFD];
                    scanProp.WhiteBrightEx = registerItem.Data[0xFC] & 0xF0;
                }

                // Two 8-byte slices of the 0x02000000 block, at 0x9D and 0xA5, feed the gamma and
                // common coefficient settings through one reused buffer.
                registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x02000000);
                if (registerItem == null || registerItem.Data == null)
                {
                    res = ReadResult.ParmError;
                }
                else
                {
                    var gammaData = new byte[8];
                    Array.Copy(registerItem.Data, 0x9D, gammaData, 0, gammaData.Length);
                    scanProp.ScanCorrectParams.SetGammaInfo(gammaData);

                    Array.Copy(registerItem.Data, 0xA5, gammaData, 0, gammaData.Length);
                    scanProp.ScanCorrectParams.SetCommCoefInfo(gammaData);
                }

                // Correction values come from fixed offsets of 0x02000400: threshold state at
                // 0xF4, multi-coefficient bytes at 0x101, transfer range at 0xFE, dynamic range
                // value at 0x4C and white threshold bytes at 0x38. Two of the lengths come from
                // AddressMappingScanner constants. The whole array goes in for the dynamic
                // correction gray.
                registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x02000400);
                if (registerItem == null || registerItem.Data == null)
                {
                    res = ReadResult.ParmError;
                }
                else
                {
                    var dynamicData = new byte[8];
                    scanProp.ScanCorrectParams.CorrectionThresholdState = registerItem.Data[0xF4];
                    Array.Copy(registerItem.Data, 0x101, dynamicData, 0, dynamicData.Length);
                    scanProp.ScanCorrectParams.SetMulitCoefInfo(dynamicData);

                    dynamicData = new byte[AddressMappingScanner.Scanner_CorrectionTranRangeAddr_length];
                    Array.Copy(registerItem.Data, 0xFE, dynamicData, 0, dynamicData.Length);
                    scanProp.ScanCorrectParams.SetTranRangeInfo(dynamicData);

                    scanProp.ScanCorrectParams.DynamicTranRangeValue = registerItem.Data[0x4C];

                    dynamicData = new byte[AddressMappingScanner.Scanner_CorrectionWhiteThresholdValueAddr_length];
                    Array.Copy(registerItem.Data, 0x38, dynamicData, 0, dynamicData.Length);
                    scanProp.ScanCorrectParams.SetDynamicRangeValue(dynamicData);

                    scanProp.ScanCorrectParams.SetDynamicCrrectionGray(registerItem.Data);
                }

                //解析LockInfo
                registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x02000000);
                if (registerItem == null || registerItem.Data == null)
                {
                    res = ReadResult.ParmError;
                }
                else
                {
                    // Byte 0x16B packs three fields: bits 4–6 (a value of 5 turns on double lock),
                    // bits 2–3 for position and bits 0–1 for phase. Example: 0x56 gives double
                    // lock on, position 1 and phase 2.
                    var x = registerItem.Data[0x16B];
                    var doubleLock = (x & 0x70) >> 4;
                    var position = (x & 0x0C) >> 2;
                    var phase = (x & 0x03);
                    scanProp.IsStartDoubleLock = doubleLock == 0x05;
                    scanProp.CurrentPosition = position;
                    scanProp.CurrentPhase = phase;

                    // Byte 0x16A is used only for ICN2038S, where it becomes RDelayTime.
                    x = registerItem.Data[0x16A];
                    if (scanProp.ChipPropey is ChipICN2038SExtendProperty icn2038sChip)
                    {
                        icn2038sChip.RDelayTime = x;
                    }
                }

                // Byte 0 equal to 5 enables monitor group swap, and every byte from index 4 on is
                // the swap info. The default 68-byte read gives 64 bytes of swap info.
                registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x03000780);
                if (registerItem == null || registerItem.Data == null)
                {
                    res = ReadResult.ParmError;
                }
                else
                {
                    scanProp.MonitorGroupSwapInfo = new byte[registerItem.Data.Length - 4];
                    scanProp.MonitorGroupSwapEnable = registerItem.Data[0] == 0x05;
                    Array.Copy(registerItem.Data, 4, scanProp.MonitorGroupSwapInfo, 0, scanProp.MonitorGroupSwapInfo.Length);
                }

                //物理箱体 解析Cabinet
                if (MarsDataSend.SendCommandByScanner(serverProxy, scanPos, 0x0100009D, string.Empty, new byte[] { 0xA5 }))
                {
                    // The 16-byte cabinet block is read only after the single byte 0xA5 is sent to
                    // 0x0100009D successfully. If that send fails, CabinetInfo is left as it was.
                    // A failed read stores a new default CabinetInfomation.
                    var cabinetConfigData = MarsDataSend.ReceiveCommandByScanner(serverProxy, scanPos, 0x16000000, string.Empty, 0x10, 1000, 5);
                    scanProp.CabinetInfo = cabinetConfigData != null ? this.GetCabinetInfo(cabinetConfigData) : new CabinetInfomation();
                }

                int chanNumber;
                // Channel data is copied only when the enable word decodes as enabled with a
                // non-zero count. ceil(count / 8) bytes come from 0x26000000, so 20 channels take
                // 3 bytes.
                if (this.GetChannelEnable(scanProp.StandardLedModuleProp.ChannelEnableData, out chanNumber) && chanNumber > 0)
                {
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x26000000);
                    if (registerItem == null || registerItem.Data == null)
                    {
                        res = ReadResult.ParmError;
                    }
                    else
                    {
                        scanProp.StandardLedModuleProp.ChannelData = new byte[(int)Math.Ceiling(chanNumber / 8.0)];
                        Array.Copy(registerItem.Data, 0, scanProp.StandardLedModuleProp.ChannelData, 0, scanProp.StandardLedModuleProp.ChannelData.Length);
                    }
                }

                // LS9960 takes 0x800 bytes from 0x0E000000 and LS9918 takes 1024 bytes from
                // 0x10000000 as PM data. SaveLS99XXChipConfig then recomputes the chip parameters.
                // Each block must be at least that long, or Array.Copy throws and the catch below
                // returns ReadFailed.
                if (scanProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_LS9960)
                {
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x0E000000);
                    if (registerItem == null || registerItem.Data == null)
                    {
                        res = ReadResult.ParmError;
                    }
                    else
                    {
                        scanProp.LS9960Data.PmData = new byte[0x800];
                        Array.Copy(registerItem.Data, 0x00, scanProp.LS9960Data.PmData, 0, scanProp.LS9960Data.PmData.Length);

                        SaveLS99XXChipConfig(scanProp);
                    }
                }
                else if (scanProp.StandardLedModuleProp.DriverChipType == ChipType.Chip_LS9918)
                {
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x10000000);
                    if (registerItem == null || registerItem.Data == null)
                    {
                        res = ReadResult.ParmError;
                    }
                    else
                    {
                        scanProp.LS9918Data.PmData = new byte[1024];
                        Array.Copy(registerItem.Data, 0x00, scanProp.LS9918Data.PmData, 0, scanProp.LS9918Data.PmData.Length);

                        SaveLS99XXChipConfig(scanProp);
                    }
                }

                // Refresh-rate parameters are read straight from the card when the chip supports
                // them. A null result leaves the config unchanged and does not touch res.
                if (scanProp.ChipAutoAdjustRefreshRateParam is IChipAutoAdjustRefreshRateConfig autoAdjustConfig)
                {
                    var tempData = MarsDataSend.ReceiveCommandByScanner(serverProxy,
                        scanPos, autoAdjustConfig.AutoAdjustParamAddress,
                        string.Empty,
                        autoAdjustConfig.AutoAdjustParamDataLen, 1000, 5);

                    if (tempData != null)
                    {
                        autoAdjustConfig.FromAutoAdjustParamBytes(tempData);
                    }
                }

                // isMCFS is the same bit 4 of byte 0x31 (49) that made ReadFormatPainterData read
                // 0x02000800 and 0x10000800.
                bool isMCFS = false;
                registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x02000200);
                if (registerItem != null && registerItem.Data != null)
                {
                    isMCFS = ((registerItem.Data[0x31] >> 4) & 1) == 1;
                }

                // The MCFS copies run only for cabinet-tool chips with isMCFS set and a chip code
                // other than CHIPID_MBS7264 (0x17E).
                if (scanProp.StandardLedModuleProp.DriverChipType.IsCabinetToolChip && isMCFS && scanProp.StandardLedModuleProp.DriverChipType.ChipCode != CHIPID_MBS7264)
                {
                    // With chip info available, 1024 bytes of 0x02000800 and 8192 bytes of
                    // 0x37000000 are copied. Each block must be at least that long.
                    var chipData = ChipDataMaker.GetChipInfo(scanProp.StandardLedModuleProp.DriverChipType);
                    if (chipData != null)
                    {
                        registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x02000800);
                        if (registerItem == null || registerItem.Data == null)
                        {
                            res = ReadResult.ParmError;
                        }
                        else
                        {
                            scanProp.AutobyteFrequency21 = new byte[1024];
                            Array.Copy(registerItem.Data, 0, scanProp.AutobyteFrequency21, 0, scanProp.AutobyteFrequency21.Length);
                        }

                        //MCFS红外Frequency21参数
                        registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37000000);
                        if (registerItem == null || registerItem.Data == null)
                        {
                            res = ReadResult.ParmError;
                        }
                        else
                        {
                            scanProp.Frequency21Param = new byte[8192];
                            Array.Copy(registerItem.Data, 0, scanProp.Frequency21Param, 0, scanProp.Frequency21Param.Length);
                        }
                    }

                    // specialChipData gets the 32-byte RAM header from 0x37200000, then the
                    // Normal, PowerOn, SpotCheck and RBPoint groups below.
                    var specialChipData = ChipDataMaker.GetChipSpecialICDataBase(scanProp.StandardLedModuleProp.DriverChipType);
                    if (specialChipData != null)
                    {
                        registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37200000);
                        if (registerItem == null || registerItem.Data == null)
                        {
                            res = ReadResult.ParmError;
                        }
                        else
                        {
                            specialChipData.RamHeader = new byte[32];
                            Array.Copy(registerItem.Data, 0, specialChipData.RamHeader, 0, specialChipData.RamHeader.Length);
                        }
                    }
                    //判断数据是否读取出来，如果长度不够的话，为了避免出现越界异常，就不复制
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37200200);
                    // The first entry of each group has a 128-byte latch RAM at offset 0 and a
                    // 256-byte decode RAM at offset 128, so 384 (128 × 3) bytes cover both. An
                    // entry that is missing or too short is skipped without setting res.
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 128 * 3)
                    {
                        specialChipData.NormalLatRam = new byte[128];
                        Array.Copy(registerItem.Data, 0, specialChipData.NormalLatRam, 0, specialChipData.NormalLatRam.Length);
                        specialChipData.NormalDecodeRAM = new byte[256];
                        Array.Copy(registerItem.Data, 128, specialChipData.NormalDecodeRAM, 0, specialChipData.NormalDecodeRAM.Length);
                    }

                    //MCFS默认区
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37200680);
                    // In each group, the four 1024-byte entries map in address order to the RAMA,
                    // RAMB, IC register and parameter register arrays.
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 1024)
                    {
                        specialChipData.NormalRAMA = new byte[1024];
                        Array.Copy(registerItem.Data, 0, specialChipData.NormalRAMA, 0, specialChipData.NormalRAMA.Length);
                    }
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37200A80);
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 1024)
                    {
                        specialChipData.NormalRAMB = new byte[1024];
                        Array.Copy(registerItem.Data, 0, specialChipData.NormalRAMB, 0, specialChipData.NormalRAMB.Length);
                    }
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37200E80);
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 1024)
                    {
                        specialChipData.NormalICReg= new byte[1024];
                        Array.Copy(registerItem.Data, 0, specialChipData.NormalICReg, 0, specialChipData.NormalICReg.Length);
                    }
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37201280);
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 1024)
                    {
                        specialChipData.NormalParamReg = new byte[1024];
                        Array.Copy(registerItem.Data, 0, specialChipData.NormalParamReg, 0, specialChipData.NormalParamReg.Length);
                    }
                    //MCFS开机1区
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37201680);
                    // For the PowerOn, SpotCheck and RBPoint groups, the latch copy needs only 128
                    // bytes. A block of 128 to 383 bytes fills the latch RAM but leaves the decode
                    // RAM unset.
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 128)
                    {
                        specialChipData.PowerOnLatRam = new byte[128];
                        Array.Copy(registerItem.Data, 0, specialChipData.PowerOnLatRam, 0, specialChipData.PowerOnLatRam.Length);
                    }
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 128 * 3)
                    {
                        specialChipData.PowerOnDecodeRAM = new byte[256];
                        Array.Copy(registerItem.Data, 128, specialChipData.PowerOnDecodeRAM, 0, specialChipData.PowerOnDecodeRAM.Length);
                    }
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37201B00);
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 1024)
                    {
                        specialChipData.PowerOnRAMA = new byte[1024];
                        Array.Copy(registerItem.Data, 0, specialChipData.PowerOnRAMA, 0, specialChipData.PowerOnRAMA.Length);
                    }
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37201F00);
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 1024)
                    {
                        specialChipData.PowerOnRAMB = new byte[1024];
                        Array.Copy(registerItem.Data, 0, specialChipData.PowerOnRAMB, 0, specialChipData.PowerOnRAMB.Length);
                    }
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37202300);
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 1024)
                    {
                        specialChipData.PowerOnICReg = new byte[1024];
                        Array.Copy(registerItem.Data, 0, specialChipData.PowerOnICReg, 0, specialChipData.PowerOnICReg.Length);
                    }
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37202700);
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 1024)
                    {
                        specialChipData.PowerOnParamReg = new byte[1024];
                        Array.Copy(registerItem.Data, 0, specialChipData.PowerOnParamReg, 0, specialChipData.PowerOnParamReg.Length);
                    }
                    //MCFS抽检区
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37202B00);
                    // SpotCheck group, same layout as PowerOn: latch and decode RAM from one
                    // entry, then four 1024-byte blocks.
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 128)
                    {
                        specialChipData.SpotCheckLatRam = new byte[128];
                        Array.Copy(registerItem.Data, 0, specialChipData.SpotCheckLatRam, 0, specialChipData.SpotCheckLatRam.Length);
                    }
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 128 * 3)
                    {
                        specialChipData.SpotCheckDecodeRAM = new byte[256];
                        Array.Copy(registerItem.Data, 128, specialChipData.SpotCheckDecodeRAM, 0, specialChipData.SpotCheckDecodeRAM.Length);
                    }
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37202F80);
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 1024)
                    {
                        specialChipData.SpotCheckRAMA = new byte[1024];
                        Array.Copy(registerItem.Data, 0, specialChipData.SpotCheckRAMA, 0, specialChipData.SpotCheckRAMA.Length);
                    }
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37203380);
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 1024)
                    {
                        specialChipData.SpotCheckRAMB = new byte[1024];
                        Array.Copy(registerItem.Data, 0, specialChipData.SpotCheckRAMB, 0, specialChipData.SpotCheckRAMB.Length);
                    }
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37203780);
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 1024)
                    {
                        specialChipData.SpotCheckICReg = new byte[1024];
                        Array.Copy(registerItem.Data, 0, specialChipData.SpotCheckICReg, 0, specialChipData.SpotCheckICReg.Length);
                    }
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37203B80);
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 1024)
                    {
                        specialChipData.SpotCheckParamReg = new byte[1024];
                        Array.Copy(registerItem.Data, 0, specialChipData.SpotCheckParamReg, 0, specialChipData.SpotCheckParamReg.Length);
                    }
                    //MCFS红外红点
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37203F80);
                    // RBPoint group, same layout again, ending at 0x37205000.
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 128)
                    {
                        specialChipData.RBPointLatRam = new byte[128];
                        Array.Copy(registerItem.Data, 0, specialChipData.RBPointLatRam, 0, specialChipData.RBPointLatRam.Length);
                    }
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 128 * 3)
                    {
                        specialChipData.RBPointDecodeRAM = new byte[256];
                        Array.Copy(registerItem.Data, 128, specialChipData.RBPointDecodeRAM, 0, specialChipData.RBPointDecodeRAM.Length);
                    }
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37204400);
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 1024)
                    {
                        specialChipData.RBPointRAMA = new byte[1024];
                        Array.Copy(registerItem.Data, 0, specialChipData.RBPointRAMA, 0, specialChipData.RBPointRAMA.Length);
                    }
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37204800);
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 1024)
                    {
                        specialChipData.RBPointRAMB = new byte[1024];
                        Array.Copy(registerItem.Data, 0, specialChipData.RBPointRAMB, 0, specialChipData.RBPointRAMB.Length);
                    }
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37204C00);
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 1024)
                    {
                        specialChipData.RBPointICReg = new byte[1024];
                        Array.Copy(registerItem.Data, 0, specialChipData.RBPointICReg, 0, specialChipData.RBPointICReg.Length);
                    }
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x37205000);
                    if (registerItem != null && registerItem.Data != null && registerItem.Data.Length >= 1024)
                    {
                        specialChipData.RBPointParamReg = new byte[1024];
                        Array.Copy(registerItem.Data, 0, specialChipData.RBPointParamReg, 0, specialChipData.RBPointParamReg.Length);
                    }
                }

                // For 64-data-group boards, 32 bytes from offset 128 of 0x28000000 overwrite
                // GroupSwapInfo from index 32. UpdateIrRegularDataGroupOutputInfo writes the same
                // bytes in the other direction.
                if (scanProp.Is64DataGroup)
                {
                    registerItem = _registerAddrs.Find(c => c.ScanboardAddr == 0x28000000);
                    if (registerItem == null || registerItem.Data == null)
                    {
                        res = ReadResult.ParmError;
                    }
                    else
                    {
                        Array.Copy(registerItem.Data, 64 * 2, scanProp.GroupSwapInfo, 16 * 2, 16 * 2);
                    }
                }
                //TBS
                if (_isSupportTBSGamma)
                {
                    // The table is copied only when the constructor flag is set and GammaValue is
                    // 0xFF or 0xFE, the same values the read loop tested. The entry is found by
                    // VariableTypeInfo because TBSGammaCalculateLength may have moved its address.
                    // The table takes the entry's current Length, for example 3072 in screen mode.
                    if (scanProp.GammaValue == 0xFF || scanProp.GammaValue == 0xFE)
                    {
                        registerItem = _registerAddrs.Find(c => c.VariableTypeInfo == VariableType.TBSCustomGamma);
                        if (registerItem == null || registerItem.Data == null)
                        {
                            res = ReadResult.ParmError;
                        }
                        else
                        {
                            scanProp.NewGammaTable = new byte[registerItem.Length];
                            Array.Copy(registerItem.Data, 0, scanProp.NewGammaTable, 0, scanProp.NewGammaTable.Length);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a copy from a block that is too short, is logged and
                // reported as ReadFailed with false. Earlier res values are lost, and scanProp
                // keeps whatever was filled in so far.
                SystemLogCtrl.Error($"解析接收卡数据异常，ex：{ex}");
                res = ReadResult.ReadFailed;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取新Bin List
        /// </summary>
        /// <returns></returns>
        public List<RegisterFormatInfo> GetBinListData()
        {
            // Each call runs AdditionalRegisterAddr on the shared list again. The same list object
            // is returned, so later Update calls and the caller see each other's changes.
            this.AdditionalRegisterAddr();
            return _registerAddrs;
        }

        /// <summary>
        /// 修改点表数据
        /// </summary>
        /// <param name="pointTable"></param>
        public void UpdatePointTable(byte[] pointTable)
        {
            // Replaces the 0x04000000 entry, not the 0x03000000 point table entry, and Length
            // follows the new array. Nothing happens when the entry is missing.
            var data = this._registerAddrs.Find(p => p.ScanboardAddr == 0x04000000);
            if (data != null)
            {
                data.Data = pointTable;
                data.Length = pointTable.Length;
            }
        }

        public bool GetIsSendXML()
        {
            // True after an optional LS-chip read of 0x11000000, 0x13000000 or 0x0F000000 returned
            // null since the last ReadFormatPainterData.
            return this._isSendXML;
        }

        public void UpdateIrRegularDataGroupOutputInfo(byte[] dataGroupOutputInfo, byte[] groupSwapInfo)
        {
            var data = this._registerAddrs.Find(p => p.ScanboardAddr == 0x28000000);
            if (data != null)
            {
                // Builds a new 256-byte block with dataGroupOutputInfo at the start. When
                // groupSwapInfo is longer than 32 bytes, its bytes from index 32 on go at 0x80.
                // Example: a 64-byte groupSwapInfo puts its last 32 bytes at 0x80–0x9F, which
                // GetScanBoardPropertyByData reads back. dataGroupOutputInfo may be at most 256
                // bytes and groupSwapInfo at most 160.
                var registerConfigData = new byte[0x100];
                Array.Copy(dataGroupOutputInfo, 0, registerConfigData, 0, dataGroupOutputInfo.Length);
                if (groupSwapInfo != null && groupSwapInfo.Length > 32)
                {
                    Array.Copy(groupSwapInfo, 32, registerConfigData, 0x80, groupSwapInfo.Length - 32);
                }
                data.Data = registerConfigData;
                data.Length = 0x100;
            }
        }
    }
}
