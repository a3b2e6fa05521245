// Stand-ins for the LED control software's driver chip properties, their register interfaces and helpers.
// Each keeps the bytes it is handed; the chip-specific decoding of the real software is not rebuilt.
using System.Collections.Generic;
using System.Linq;
using Nova.LCT.GigabitSystem.ChipDataClass.ChipInterface;
using Nova.LCT.GigabitSystem.Common;

namespace Nova.LCT.GigabitSystem.ChipDataClass.ChipInterface
{
    /// <summary>Stand-in: a chip with a special register group (MBI5850).</summary>
    public interface ISpecialGroupRegistor
    {
        uint SpecialRegisterAddr { get; }
        int SpecialDataLen { get; }
        void FromSpecialGroupBytes(byte[] data);
    }

    /// <summary>Stand-in: an LS chip (LS9918, LS9960) with PM data.</summary>
    public interface ILSChipParamRegistor
    {
        uint ReadPMDataRegisterAddr { get; }
        int ReadPMDataLen { get; }
        void FromLSChipPMDataBytes(byte[] data, byte decType);
        void RefreshScanBoardProperty(ref ScanBoardProperty scanBdProperty);
    }

    /// <summary>Stand-in: a decode chip with a special register group.</summary>
    public interface IDecodeChipSpecialRegistor
    {
        uint SpecialRegisterAddr { get; }
        int SpecialDataLen { get; }
        void FromDecodeChipSpecialGroupBytes(byte[] data);
    }

    /// <summary>Stand-in: the parameters of the automatic refresh rate adjustment.</summary>
    public interface IChipAutoAdjustRefreshRateConfig
    {
        uint AutoAdjustParamAddress { get; }
        int AutoAdjustParamDataLen { get; }
        void FromAutoAdjustParamBytes(byte[] data);
    }
}

namespace Nova.LCT.GigabitSystem.Common
{
    /// <summary>Stand-in: the plain chip property.</summary>
    public class ChipBaseExtendProperty
    {
        public byte[] RegGoups { get; set; }
        public bool IsUseNewModule => false;

        internal static ChipBaseExtendProperty Create(ChipType chip)
        {
            if (chip == ChipType.Chip_ICND2200) return new Chip2200ExtendProperty();
            if (chip == ChipType.Chip_MBI5359) return new Chip5359RGBExtendProperty();
            if (chip == ChipType.Chip_GW6808) return new ChipGW6808ExtendProperty();
            if (chip == ChipType.Chip_ICN2038S) return new ChipICN2038SExtendProperty();
            if (chip == ChipType.Chip_MBI5850) return new ChipMBI5850ExtendProperty();
            if (chip == ChipType.Chip_LS9918 || chip == ChipType.Chip_LS9960) return new ChipLSExtendProperty(chip == ChipType.Chip_LS9960);
            return new ChipBaseExtendProperty();
        }

        public virtual void FromArray(byte[] data, ref ScanBoardProperty scanBdProperty)
        {
        }

        /// <summary>Copies every public settable property that the target has too (shallow).</summary>
        public void CopyTo(ChipBaseExtendProperty target)
        {
            foreach (var property in GetType().GetProperties())
            {
                if (property.GetSetMethod() != null && property.DeclaringType.IsInstanceOfType(target))
                {
                    property.SetValue(target, property.GetValue(this));
                }
            }
        }
    }

    public class Chip2200ExtendProperty : ChipBaseExtendProperty
    {
        public byte[] RegisterList { get; set; } = new byte[130];
    }

    public class Chip5359RGBExtendProperty : ChipBaseExtendProperty
    {
    }

    public class ChipICN2038SExtendProperty : ChipBaseExtendProperty
    {
        public byte RDelayTime { get; set; }
    }

    public class ChipGW6808ExtendProperty : ChipBaseExtendProperty
    {
        public byte ConfigValue1 { get; set; }
        public byte ConfigValue2 { get; set; }
        public byte ConfigValue3 { get; set; }
        public byte ConfigValue4 { get; set; }
        public byte ConfigValue5 { get; set; }
        public byte ConfigValue6 { get; set; }
        public byte ConfigValue7 { get; set; }
        public byte ConfigValue8 { get; set; }
        public byte ConfigValue9 { get; set; }
        public byte ConfigValue10 { get; set; }
        public byte ConfigValue11 { get; set; }
        public byte ConfigValue12 { get; set; }
        public byte ConfigValue13 { get; set; }
        public byte ConfigValue14 { get; set; }
        public byte ConfigValue15 { get; set; }
        public byte ConfigValue16 { get; set; }
        public byte ConfigValue17 { get; set; }
        public byte ConfigValue18 { get; set; }
        public byte ConfigValue19 { get; set; }
        public byte ConfigValue20 { get; set; }
        public byte ConfigValue21 { get; set; }
        public byte ConfigValue22 { get; set; }
        public byte ConfigValue23 { get; set; }
        public byte ConfigValue24 { get; set; }
        public byte ConfigValue25 { get; set; }
        public byte ConfigValue26 { get; set; }
        public byte ConfigValue27 { get; set; }
        public byte ConfigValue28 { get; set; }
        public byte ConfigValue29 { get; set; }
        public byte ConfigValue30 { get; set; }
        public byte ConfigValue31 { get; set; }
        public byte ConfigValue32 { get; set; }
        public byte[] ConfigArray { get; set; }
    }

    public class ChipMBI5850ExtendProperty : ChipBaseExtendProperty, ISpecialGroupRegistor
    {
        public byte[] SpecialGroupData { get; private set; }
        public uint SpecialRegisterAddr => 0x1D000000;
        public int SpecialDataLen => 256;
        public void FromSpecialGroupBytes(byte[] data) => SpecialGroupData = data;
    }

    /// <summary>Stand-in: the LS9918 and LS9960 chip property.</summary>
    public class ChipLSExtendProperty : ChipBaseExtendProperty, ILSChipParamRegistor
    {
        private readonly bool _isLS9960;

        public ChipLSExtendProperty(bool isLS9960)
        {
            _isLS9960 = isLS9960;
        }

        public byte[] PMData { get; private set; }
        public uint ReadPMDataRegisterAddr => _isLS9960 ? 0x0E000000u : 0x10000000u;
        public int ReadPMDataLen => _isLS9960 ? 0x800 : 1024;
        public void FromLSChipPMDataBytes(byte[] data, byte decType) => PMData = data;

        public void RefreshScanBoardProperty(ref ScanBoardProperty scanBdProperty)
        {
            if (_isLS9960)
            {
                scanBdProperty.LS9960Data.PmData = PMData;
            }
            else
            {
                scanBdProperty.LS9918Data.PmData = PMData;
            }
        }
    }

    /// <summary>Stand-in: the decode chip's parameters.</summary>
    public class DecodeChipParamExtendProperty : IDecodeChipSpecialRegistor
    {
        public bool IsNewDecodeType => true;
        public byte[] DecodeParams { get; private set; }
        public byte[] SpecialGroupData { get; private set; }
        public uint SpecialRegisterAddr => 0x1E000000;
        public int SpecialDataLen => 256;
        public void FromArray(byte[] data, ref ScanBoardProperty scanBdProperty) => DecodeParams = data.Skip(0x14).Take(8).ToArray();
        public void FromDecodeChipSpecialGroupBytes(byte[] data) => SpecialGroupData = data;
    }

    /// <summary>Stand-in: the automatic refresh rate parameters.</summary>
    public class ChipAutoAdjustRefreshRateParam : IChipAutoAdjustRefreshRateConfig
    {
        public byte[] AutoAdjustParams { get; private set; }
        public uint AutoAdjustParamAddress => 0x1F000000;
        public int AutoAdjustParamDataLen => 256;
        public void FromAutoAdjustParamBytes(byte[] data) => AutoAdjustParams = data;
    }

    /// <summary>Stand-in: an LS chip's PM data and the scan lines read out of it.</summary>
    public class LS99XXData
    {
        public byte[] PmData { get; set; }
        public byte[] ScanLineArray { get; set; }

        public object Clone() => MemberwiseClone();

        public void CopyTo(LS99XXData other)
        {
            other.PmData = PmData;
            other.ScanLineArray = ScanLineArray;
        }
    }

    public class LS9918Data : LS99XXData
    {
    }

    public class LS9960Data : LS99XXData
    {
    }
}

namespace Nova.LCT.GigabitSystem.LS9918Caculater
{
    /// <summary>Stand-in: reads the LS9918 parameters out of its PM data.</summary>
    public class LS9918SpecialParamterCaculate
    {
        public LS9918Data ls9918Data { get; set; }

        public void ReadParamaters(bool fromFile) => ls9918Data.ScanLineArray = ls9918Data.PmData.Skip(1).Take(ls9918Data.PmData[0]).ToArray();
    }
}

namespace Nova.LCT.GigabitSystem.LS9960Caculater
{
    /// <summary>Stand-in: reads the LS9960 parameters out of its PM data.</summary>
    public class LS9960SpecialParamterCaculate
    {
        public LS9960Data LS9960Data { get; set; }

        public void ReadParamaters(bool fromFile) => LS9960Data.ScanLineArray = LS9960Data.PmData.Skip(1).Take(LS9960Data.PmData[0]).ToArray();
    }
}

namespace Nova.LCT.GigabitSystem.HardwareCaculator
{
    /// <summary>Stand-in: the MBI5359 register decoder; works on copies of the properties it is given.</summary>
    public class ChipMBI5359RegistorConfig
    {
        public ChipMBI5359RegistorConfig(Chip5359RGBExtendProperty extendProperty, ScanBoardProperty scanBdProperty)
        {
            extendProperty.CopyTo(ExtendProperty);
            scanBdProperty.CopyTo(ScanBdPrpperty);
        }

        public Chip5359RGBExtendProperty ExtendProperty { get; } = new Chip5359RGBExtendProperty();
        public ScanBoardProperty ScanBdPrpperty { get; } = new ScanBoardProperty();

        public void FromBytes(byte[] regs) => ExtendProperty.RegGoups = regs;
    }
}

namespace Nova.LCT.GigabitSystem.ChipMaker
{
    /// <summary>Stand-in: the chip database; it knows only which chips are cabinet-tool chips.</summary>
    public static class ChipDataMaker
    {
        private static readonly Dictionary<int, ChipSpecialICDataBase> SpecialICData = new Dictionary<int, ChipSpecialICDataBase>();

        /// <summary>The chip itself for a cabinet-tool chip (the stand-in holds no further chip info); else null.</summary>
        public static ChipType GetChipInfo(ChipType chip) => chip.IsCabinetToolChip ? chip : null;

        /// <summary>The one special-IC data object kept for a cabinet-tool chip; else null.</summary>
        public static ChipSpecialICDataBase GetChipSpecialICDataBase(ChipType chip)
        {
            if (!chip.IsCabinetToolChip)
            {
                return null;
            }
            if (!SpecialICData.TryGetValue(chip.ChipCode, out var data))
            {
                SpecialICData[chip.ChipCode] = data = new ChipSpecialICDataBase();
            }
            return data;
        }
    }

    /// <summary>Stand-in: a cabinet-tool chip's MCFS RAM and register data.</summary>
    public class ChipSpecialICDataBase
    {
        public byte[] RamHeader { get; set; }
        public byte[] NormalLatRam { get; set; }
        public byte[] NormalDecodeRAM { get; set; }
        public byte[] NormalRAMA { get; set; }
        public byte[] NormalRAMB { get; set; }
        public byte[] NormalICReg { get; set; }
        public byte[] NormalParamReg { get; set; }
        public byte[] PowerOnLatRam { get; set; }
        public byte[] PowerOnDecodeRAM { get; set; }
        public byte[] PowerOnRAMA { get; set; }
        public byte[] PowerOnRAMB { get; set; }
        public byte[] PowerOnICReg { get; set; }
        public byte[] PowerOnParamReg { get; set; }
        public byte[] SpotCheckLatRam { get; set; }
        public byte[] SpotCheckDecodeRAM { get; set; }
        public byte[] SpotCheckRAMA { get; set; }
        public byte[] SpotCheckRAMB { get; set; }
        public byte[] SpotCheckICReg { get; set; }
        public byte[] SpotCheckParamReg { get; set; }
        public byte[] RBPointLatRam { get; set; }
        public byte[] RBPointDecodeRAM { get; set; }
        public byte[] RBPointRAMA { get; set; }
        public byte[] RBPointRAMB { get; set; }
        public byte[] RBPointICReg { get; set; }
        public byte[] RBPointParamReg { get; set; }
    }
}
