/*
 * Device description for marshalling: 64-character inline strings, a build time, channel and port
 * counts, a run time, a device type and a hardware string.
 */
using System.Linq;
using System.Runtime.InteropServices;

namespace QualaZo.QualaZo_II.Tools
{
    public struct H264_DVR_DEVICEINFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string sSoftWareVersion;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string sHardWareVersion;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string sEncryptVersion;
        /// <summary>
        /// No access modifier makes this private, yet the marshaller still lays it out here,
        /// between the version strings and the serial number.
        /// </summary>
        SDK_SYSTEM_TIME tmBuildTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string sSerialNumber;
        /// <summary>
        /// Ten consecutive ints of 4 bytes each follow, 40 bytes in total.
        /// </summary>
        public int byChanNum;
        public int iVideoOutChannel;
        public int byAlarmInPortNum;
        public int byAlarmOutPortNum;
        public int iTalkInChannel;
        public int iTalkOutChannel;
        public int iExtraChannel;
        public int iAudioInChannel;
        public int iCombineSwitch;
        public int iDigChannel;
        //is 0 at login success,others indicate not.from 19960101000000~30/(16*3) changing every two minutes according to TI driver
        public ushort uiDeviceRunTime;
        public SDK_DeviceType deviceTye;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string sHardWare;
    }
}
