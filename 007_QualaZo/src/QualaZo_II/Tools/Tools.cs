using System.Runtime.InteropServices;

namespace QualaZo.QualaZo_II.Tools
{
    #region device

    /// <summary>
    /// 解码器显示参数
    /// </summary>
    public struct SDK_CONFIG_VIDEOCOLOR
    {
        /// <summary>
        /// SDK_VIDEOCOLOR entries are stored here, so this struct's layout depends on the layout of
        /// that struct.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public SDK_VIDEOCOLOR[] dstVideoColor;
    }

    /// <summary>
    /// 设备类型
    /// </summary>
    public enum SDK_DeviceType
    {
        /// <summary>
        /// Only the first member has an explicit value; the rest count up from it, so inserting or
        /// moving a member changes every later number.
        /// </summary>
        SDK_DEVICE_TYPE_DVR = 0,       //DVR
        SDK_DEVICE_TYPE_NVS,           //NVS
        SDK_DEVICE_TYPE_IPC,           //IPC
        SDK_DEVICE_TYPE_HVR,           //HVR
        SDK_DEVICE_TYPE_IVR,           //IVR
        SDK_DEVICE_TYPE_MVR,     //MVR
        SDK_DEVICE_TYPE_NR,           //NR
    };

    /// <summary>
    /// 信道服务器搜索模式
    /// </summary>
    internal enum SearchModeType
    {
        DDNS_SERIAL,
        DDNS_USERNAME
    }

    /// <summary>
    /// 信道服务器搜索相关参数
    /// </summary>
    public struct SearchMode
    {
        public int nType;
        /// <summary>
        /// ByValTStr with SizeConst marshals the string as a fixed inline buffer of 64 characters
        /// including the terminator, so longer text is cut short.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szSerIP;
        public int nSerPort;
        /// <summary>
        /// Same fixed inline buffer rule, 16 characters including the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string szSerialInfo;
    }

    /// <summary>
    /// 曝光参数
    /// </summary>
    public struct SDK_ExposureCfg
    {
        public int level;      //曝光强度
        public uint leastTime; //最小曝光时间
        public uint mostTime;  //最大曝光时间
    }

    /// <summary>
    /// 增益参数
    /// </summary>
    public struct SDK_GainCfg
    {
        public int gain;       //增益值
        public int autoGain;   //自动增益
    }

    /// <summary>
    /// 报警报警信息
    /// </summary>
    public struct SDK_NetAlarmInfo
    {
        public int iEvent; //报警事件序号（从0开始）
        public int iState; //事件对应的报警状态（0－未发生变化，1－报警开始，2－报警结束）
    };

    /// <summary>
    /// PTZ指令
    /// </summary>
    public struct SDK_NetKeyBoardData
    {
        // 键值
        public int iValue;
        // 键盘状态
        public int iState;
    };

    /// <summary>
    /// 回放速度
    /// </summary>
    public enum SDK_LoalPlayAction
    {
        /// <summary>
        /// Pause is fixed at 0 and the rest follow in order: CONTINUE is 1, FAST is 2, SLOW is 3.
        /// </summary>
        SDK_Local_PLAY_PAUSE = 0,  // 暂停
        SDK_Local_PLAY_CONTINUE,   // 继续
        SDK_Local_PLAY_FAST,       // 加快
        SDK_Local_PLAY_SLOW        // 减慢
    };

    /// <summary>
    /// 色彩模式
    /// </summary>
    public struct SDK_VIDEOCOLOR
    {
        public SDK_TIMESECTION tsTimeSection; //起止时间段,低3字节的格式为INT8[2][3],按顺序表示小时:分钟:秒
        public SDK_VIDEOCOLOR_PARAM dstColor; //某一时刻的亮度【0-255】、对比度【0-127】、色度【0-255】和饱和度【0-127】
        public int iEnable;
    };

    #endregion


    /// <summary>
    /// 数据转发串口的通道设置
    /// </summary>
    public struct TransComChannel
    {
        /// <summary>
        /// SERIAL_TYPE is backed by int, so this field takes four bytes ahead of the four two-byte
        /// ushort fields.
        /// </summary>
        public SERIAL_TYPE TransComType;
        public ushort baudrate;
        public ushort databits;
        public ushort stopbits;
        public ushort parity;
    }

    #region DVR串口方式

    /// <summary>
    /// 串口类型，RS232或者RS485
    /// </summary>
    public enum SERIAL_TYPE
    {
        /// <summary>
        /// Explicit values keep RS232 at 0 and RS485 at 1 even if the members are reordered.
        /// </summary>
        RS232 = 0,
        RS485 = 1
    }

    #endregion 
}
