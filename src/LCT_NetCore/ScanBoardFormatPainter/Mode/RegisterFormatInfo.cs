/*
 * Describes a register record that ScannerReaderOperate turns into one block of a scan board bin
 * image, together with enums for variable data kinds, read outcomes and format file kinds.
 */
namespace ScanBoardFormatPainter.Mode
{
    public class RegisterFormatInfo
    {
        #region 成员
        public uint ScanboardAddr { get; set; }
        public int Length { get; set; }
        public bool VariableLength { get; set; }
        public VariableType VariableTypeInfo { get; set; }
        public int Timeout { get; set; } = 1000;

        public int TimeoutMultiple { get; set; } = 5;

        public bool VariableAddr { get; set; }

        /// <summary>
        /// A record whose Data is null produces no block and is left out of the bin image.
        /// </summary>
        public byte[] Data { get; set; }

        public int AfterTimeout { get; set; }

        /// <summary>
        /// Only the low 16 bits are stored, in bytes 14–15 of the record header.
        /// </summary>
        public int SleepTime { get; set; }
        #endregion
    }

    public enum VariableType
    {
        Normal,
        TBSCustomGamma,
    }

    public enum ReadResult
    {
        UnKonw,
        ReadFailed,
        FromArrayWarning,
        NotSupportIC,
        SoftSpaceWarning,
        PointTableLenthError,
        LoadIrCabinetError,
        ParmError,
        Success,
    }

    public enum ScanFileType//文件类型
    {
        /// <summary>
        /// 普通文件，需要通过函数识别生成文件类型
        /// 比如发送格式文件或者存储格式文件
        /// </summary>
        Common,
        
        /// <summary>
        /// 加载格式文件
        /// </summary>
        Loading,

        /// <summary>
        /// 读取模组格式文件
        /// </summary>
        Read
    }
}
