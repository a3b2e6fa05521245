// Stand-ins for the LED control software's irregular cabinet types: the cabinet's modules and the point
// tables built from them. The real point table calculation is not rebuilt: the modules' tables are joined.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Nova.LCT.GigabitSystem.Common
{
    /// <summary>Stand-in: an irregular cabinet made of modules.</summary>
    public class IrRegularCabinetProperty
    {
        public List<IrRegularCabinetModuleItem> ModuleListInCabinet { get; set; } = new List<IrRegularCabinetModuleItem>();
        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>The modules' point tables one after another, each cut or zero-padded to the module point count.</summary>
        public byte[] GetPointTable(IrRegularCabinetPointTableProperty pointProperty, bool isSupportLowLatency)
        {
            var moduleLength = pointProperty.ModulePointCount * 2;
            var result = new byte[ModuleListInCabinet.Count * moduleLength];
            for (var i = 0; i < ModuleListInCabinet.Count; i++)
            {
                var table = ModuleListInCabinet[i].ModuleProperty.PointTableData;
                Array.Copy(table, 0, result, i * moduleLength, Math.Min(table.Length, moduleLength));
            }
            return result;
        }

        /// <summary>The LS9960 point table: the modules' point tables one after another.</summary>
        public byte[] GetPointTable(bool isDExtendMode, bool is64DataGroup, bool isSymmetricalOutputMode, bool twentyDataGroupEnable,
            int screenDriveType, bool isOpen5958Exchange, bool isLS9960, byte[] scanLineArray)
        {
            return ModuleListInCabinet.SelectMany(m => m.ModuleProperty.PointTableData).ToArray();
        }
    }

    /// <summary>Stand-in: one module of an irregular cabinet.</summary>
    public class IrRegularCabinetModuleItem
    {
        public LedModuleProperty ModuleProperty { get; set; }
    }

    /// <summary>Stand-in: what the point table of an irregular cabinet is built for.</summary>
    public class IrRegularCabinetPointTableProperty
    {
        public int ModulePointCount { get; set; }
    }

    public class IrRegularCabinetPointTableCaluculotr
    {
        public IrRegularCabinetPointTableProperty GetIrRegularCabinetPumpProperty(ScanBoardProperty scanBdProperty)
        {
            return new IrRegularCabinetPointTableProperty { ModulePointCount = scanBdProperty.StandardLedModuleProp.TotalPointInTable };
        }
    }

    /// <summary>Stand-in: the run line of a right-angle or cut cabinet.</summary>
    public class CommonCabinetRunLineInfo
    {
        public byte[] PointTableData { get; set; }
    }

    /// <summary>Stand-in: builds the run line of a right-angle or cut cabinet; its point table is the card's own.</summary>
    public class CommonCabinetBuilder
    {
        private readonly ScanBoardProperty _scanBdProperty;

        public CommonCabinetBuilder(ScanBoardProperty scanBdProperty)
        {
            _scanBdProperty = scanBdProperty;
        }

        public CommonCabinetRunLineInfo GetRunLine(bool isSupportHighLoad, bool isPreview)
        {
            return new CommonCabinetRunLineInfo { PointTableData = (byte[])_scanBdProperty.StandardLedModuleProp.PointTableData.Clone() };
        }
    }
}
