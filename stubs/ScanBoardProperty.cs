// Stand-in for the LED control software's receiving card property and the types it holds.
// It decodes what ScanBoardFormatPainter reads of the 0x02000000 block (see README).
using System;
using System.Linq;
using LCT.DataManager.TGDataManager;

namespace Nova.LCT.GigabitSystem.Common
{
    /// <summary>Stand-in: a receiving card's parameters.</summary>
    public class ScanBoardProperty
    {
        public byte GammaValue { get; set; }
        public LedModuleProperty StandardLedModuleProp { get; set; } = new LedModuleProperty();
        public int ICNumber { get; set; }
        public bool IsSupportIC => Array.IndexOf(ChipType.Known, StandardLedModuleProp.DriverChipType) >= 0;
        public ChipBaseExtendProperty ChipPropey { get; set; }
        public DecodeChipParamExtendProperty DecodeChipParamExtendProp { get; set; }
        public ChipAutoAdjustRefreshRateParam ChipAutoAdjustRefreshRateParam { get; set; }
        public bool IsIrRegular { get; set; }
        public CommonIrCabinetType CommonIrCabinetMode { get; set; }
        public IrRegularCabinetProperty IrCabinetProp { get; set; }
        public bool ScanSequenceAdjustEn { get; set; }
        public bool Is64DataGroup { get; set; }
        public byte[] GroupSwapInfo { get; set; } = new byte[64];
        public byte[] PointTableData { get; set; }
        public bool IsDExtendMode { get; set; }
        public bool IsSymmetricalOutputMode { get; set; }
        public bool TwentyDataGroupEnable { get; set; }
        public bool IsOpen5958Exchange { get; set; }
        public bool IsSupportLowLatencyPointTable { get; set; }
        public bool IsSupportHighLoad { get; set; }
        public byte LowGrayXbitClose { get; set; }
        public byte LowGrayXbitOpen { get; set; }
        public byte LowPayXbitClose { get; set; }
        public byte LowPayXbitOpen { get; set; }
        public FlashTopology FlashPTopology { get; set; } = new FlashTopology();
        public byte BlankOptimizationLevel { get; set; }
        public byte[] RedGammaTable { get; set; } = new byte[0x200];
        public byte[] GreenGammaTable { get; set; } = new byte[0x200];
        public byte[] BlueGammaTable { get; set; } = new byte[0x200];
        public byte[] NewGammaTable { get; set; }
        public byte[] OEData { get; set; }
        public byte WhiteBright { get; set; }
        public int WhiteBrightEx { get; set; }
        public ScanCorrectParams ScanCorrectParams { get; set; } = new ScanCorrectParams();
        public bool IsStartDoubleLock { get; set; }
        public int CurrentPosition { get; set; }
        public int CurrentPhase { get; set; }
        public byte[] MonitorGroupSwapInfo { get; set; }
        public bool MonitorGroupSwapEnable { get; set; }
        public CabinetInfomation CabinetInfo { get; set; }
        public LS9918Data LS9918Data { get; set; } = new LS9918Data();
        public LS9960Data LS9960Data { get; set; } = new LS9960Data();
        public byte[] AutobyteFrequency21 { get; set; }
        public byte[] Frequency21Param { get; set; }

        /// <summary>Decodes the 512-byte block at 0x02000000; false when its scan count is 0 or over 128.</summary>
        public bool FromArray(byte[] data)
        {
            int scan = data[13];
            if (scan == 0 || scan > MaxValue.MAX_SCAN_NEW)
            {
                return false;
            }
            var module = StandardLedModuleProp;
            GammaValue = data[0];
            module.ScanType = (ScanType)scan;
            module.ScanABCDCode = Enumerable.Range(0, scan).Select(i => (byte)i).ToArray();
            module.DriverChipType = ChipTypeHelper.Parse((data[0x10] | data[0x11] << 8).ToString());
            ICNumber = data[0x12];
            module.DecType = data[0x14];
            DecodeChipParamExtendProp = data[0x14] != 0 ? new DecodeChipParamExtendProperty() : null;
            ChipAutoAdjustRefreshRateParam = data[0x15] != 0 ? new ChipAutoAdjustRefreshRateParam() : null;
            module.TotalPointInTable = data[29] | data[30] << 8;
            IsIrRegular = (data[0x21] & 0x01) == 0x01;
            CommonIrCabinetMode = (CommonIrCabinetType)((data[0x21] >> 1) & 0x03);
            Is64DataGroup = data[34] == 64;
            module.ChannelEnableData = new[] { data[0x40], data[0x41] };
            ChipPropey = ChipBaseExtendProperty.Create(module.DriverChipType);
            return true;
        }

        /// <summary>Copies every public settable property (shallow).</summary>
        public void CopyTo(ScanBoardProperty target)
        {
            foreach (var property in typeof(ScanBoardProperty).GetProperties())
            {
                if (property.GetSetMethod() != null)
                {
                    property.SetValue(target, property.GetValue(this));
                }
            }
        }
    }

    /// <summary>Stand-in: a module's parameters.</summary>
    public class LedModuleProperty
    {
        public byte[] PointTableData;
        public ChipType DriverChipType { get; set; }
        public byte DecType { get; set; }
        public int TotalPointInTable { get; set; }
        public ScanType ScanType { get; set; }
        public byte[] ScanABCDCode { get; set; }
        public byte[] NewScanABCDCode { get; set; }
        public byte[] ChannelEnableData { get; set; }
        public byte[] ChannelData { get; set; }
        public int ScreenDriveType { get; set; }
        public byte MainVersion { get; set; }
        public byte BVersion { get; set; }
        public byte CVersion { get; set; }
    }

    /// <summary>Stand-in: the scan count, as an enum.</summary>
    public enum ScanType
    {
    }

    /// <summary>Stand-in: a driver chip, one static instance per known chip code.</summary>
    public class ChipType
    {
        public static readonly ChipType Chip_ICN2038S = new ChipType(1);
        public static readonly ChipType Chip_SM16237 = new ChipType(2);
        public static readonly ChipType Chip_MY9862A = new ChipType(3);
        public static readonly ChipType Chip_MY9868A = new ChipType(4);
        public static readonly ChipType Chip_SM16207S = new ChipType(5);
        public static readonly ChipType Chip_SM16227 = new ChipType(6);
        public static readonly ChipType Chip_ICN2038A = new ChipType(7);
        public static readonly ChipType Chip_ICND2200 = new ChipType(8);
        public static readonly ChipType Chip_MBI5359 = new ChipType(9);
        public static readonly ChipType Chip_GW6808 = new ChipType(10);
        public static readonly ChipType Chip_MBI5850 = new ChipType(11);
        public static readonly ChipType Chip_LS9918 = new ChipType(12);
        public static readonly ChipType Chip_LS9960 = new ChipType(13);
        public static readonly ChipType Chip_ICN2065 = new ChipType(14, true);
        public static readonly ChipType Chip_MBS7264 = new ChipType(0x17E, true);

        internal static readonly ChipType[] Known =
        {
            Chip_ICN2038S, Chip_SM16237, Chip_MY9862A, Chip_MY9868A, Chip_SM16207S, Chip_SM16227, Chip_ICN2038A,
            Chip_ICND2200, Chip_MBI5359, Chip_GW6808, Chip_MBI5850, Chip_LS9918, Chip_LS9960, Chip_ICN2065, Chip_MBS7264,
        };

        public ChipType(int chipCode, bool isCabinetToolChip = false)
        {
            ChipCode = chipCode;
            IsCabinetToolChip = isCabinetToolChip;
        }

        public int ChipCode { get; }
        public bool IsCabinetToolChip { get; }
    }

    /// <summary>Stand-in: finds the chip of a decimal chip code.</summary>
    public static class ChipTypeHelper
    {
        public static ChipType Parse(string code)
        {
            var chipCode = int.Parse(code);
            return Array.Find(ChipType.Known, c => c.ChipCode == chipCode) ?? new ChipType(chipCode);
        }
    }

    /// <summary>Stand-in: the correction parameters; keeps what each Set call gives it.</summary>
    public class ScanCorrectParams
    {
        public byte CorrectionThresholdState { get; set; }
        public byte DynamicTranRangeValue { get; set; }
        public byte[] GammaInfo { get; private set; }
        public byte[] CommCoefInfo { get; private set; }
        public byte[] MulitCoefInfo { get; private set; }
        public byte[] TranRangeInfo { get; private set; }
        public byte[] DynamicRangeValue { get; private set; }
        public int DynamicCorrectionGray { get; private set; }

        public void SetGammaInfo(byte[] data) => GammaInfo = (byte[])data.Clone();
        public void SetCommCoefInfo(byte[] data) => CommCoefInfo = (byte[])data.Clone();
        public void SetMulitCoefInfo(byte[] data) => MulitCoefInfo = (byte[])data.Clone();
        public void SetTranRangeInfo(byte[] data) => TranRangeInfo = (byte[])data.Clone();
        public void SetDynamicRangeValue(byte[] data) => DynamicRangeValue = (byte[])data.Clone();
        public void SetDynamicCrrectionGray(byte[] block) => DynamicCorrectionGray = block[0x4D] | block[0x4E] << 8;
    }

    /// <summary>Stand-in: the flash topology; keeps the two blocks it is given.</summary>
    public class FlashTopology
    {
        public int FlashWriteSpeed { get; set; }
        public byte[] TopologyData { get; private set; }
        public byte[] TopologyData1 { get; private set; }

        public static FlashTopology LightPlankFlashTopologyByteChangeValue(byte[] data) => new FlashTopology { TopologyData = data };

        public static void FlashTopologyValuePrase1(byte[] data, FlashTopology topology) => topology.TopologyData1 = data;
    }
}

namespace LCT.DataManager.TGDataManager
{
    /// <summary>Stand-in: the physical cabinet's data.</summary>
    public class CabinetInfomation
    {
        public float Weight { get; set; }
        public float Power { get; set; }
        public float Voltage { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public int PixelWidth { get; set; }
        public int PixelHeight { get; set; }
    }
}

namespace LCT.Global
{
    /// <summary>Stand-in: the software's global settings, as far as the low-gray gamma parameters.</summary>
    public class Global
    {
        public class GammaLowParams
        {
            public byte LowGrayXbitClose { get; set; }
            public byte LowGrayXbitOpen { get; set; }
            public byte LowPayXbitClose { get; set; }
            public byte LowPayXbitOpen { get; set; }

            public void ToArray(byte[] data)
            {
                LowGrayXbitClose = data[0];
                LowGrayXbitOpen = data[1];
                LowPayXbitClose = data[2];
                LowPayXbitOpen = data[3];
            }
        }
    }
}
