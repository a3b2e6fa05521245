// Stand-in for the LED control server's client proxy and one receiving card's memory behind it.
// The real server and card are hardware and vendor software; this keeps the card's regions in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LCT.Utils.Models;

namespace LCT.Utils.Models
{
    /// <summary>Stand-in: the position of a receiving card on the screen; nothing of it is read.</summary>
    public class ScanBoardPositionNew
    {
    }
}

namespace Nova.LCT.Message.Client
{
    /// <summary>Stand-in: the control server's proxy, as far as the library calls it.</summary>
    public interface ILCTServerBaseProxy
    {
        byte[] ReadScannerData(ScanBoardPositionNew pos, uint addr, int length, int timeout);

        bool WriteScannerData(ScanBoardPositionNew pos, uint addr, byte[] data);
    }

    /// <summary>
    /// Stand-in: one receiving card's memory. An address is region &lt;&lt; 24 | offset; a region the card
    /// does not have does not answer (null).
    /// </summary>
    public class LCTServerStandIn : ILCTServerBaseProxy
    {
        private readonly Dictionary<uint, byte[]> _regions = new Dictionary<uint, byte[]>();

        public byte[] ReadScannerData(ScanBoardPositionNew pos, uint addr, int length, int timeout)
        {
            if (!_regions.TryGetValue(addr >> 24, out var region))
            {
                return null;
            }
            var offset = (int)(addr & 0xFFFFFF);
            var data = new byte[length];
            if (offset < region.Length)
            {
                Array.Copy(region, offset, data, 0, Math.Min(length, region.Length - offset));
            }
            return data;
        }

        public bool WriteScannerData(ScanBoardPositionNew pos, uint addr, byte[] data)
        {
            _regions.TryGetValue(addr >> 24, out var region);
            region = region ?? new byte[0];
            var offset = (int)(addr & 0xFFFFFF);
            if (region.Length < offset + data.Length)
            {
                Array.Resize(ref region, offset + data.Length);
            }
            Array.Copy(data, 0, region, offset, data.Length);
            _regions[addr >> 24] = region;
            return true;
        }

        /// <summary>Reads a dump: one block a line, "ADDRESS HEX"; blank lines and lines starting with # are skipped.</summary>
        public static LCTServerStandIn Load(string path)
        {
            var server = new LCTServerStandIn();
            foreach (var raw in File.ReadAllLines(path))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                var parts = line.Split(' ');
                var addr = uint.Parse(parts[0], NumberStyles.HexNumber);
                server.WriteScannerData(null, addr, Convert.FromHexString(parts.Length > 1 ? parts[1] : string.Empty));
            }
            return server;
        }
    }
}
