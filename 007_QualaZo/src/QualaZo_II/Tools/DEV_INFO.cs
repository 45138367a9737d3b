/*
 * Device record for marshalling with sequential fields, fixed-length inline strings and two nested
 * structs stored by value, so its native size depends on theirs.
 */
using System.Runtime.InteropServices;

namespace QualaZo.QualaZo_II.Tools
{
    public struct DEV_INFO
    {
        public int nListNum;
        public int lLoginID;
        public int lID;
        /// <summary>
        /// ByValTStr keeps one character for the terminator, so SizeConst 60 stores at most 59
        /// characters and longer values are cut.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 60)]
        public string szDevName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 15)]
        public string szIpaddress;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public string szUserName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public string szPsw;
        public int nPort;
        public int nTotalChannel;
        //Because SDK_CONFIG_NET_COMMON struct has 'string',unmanaged code referenced it.
        public SDK_CONFIG_NET_COMMON NetComm;
        //Because H264_DVR_DEVICEINFO struct has 'string',unmanaged code referenced it.
        public H264_DVR_DEVICEINFO NetDeviceInfo;
        /// <summary>
        /// A C# bool in a marshalled struct becomes a 4-byte Win32 BOOL by default.
        /// </summary>
        public bool bSerialID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szSerIP;
        public int nSerPort;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string szSerialInfo;
        public int nChannel;
    };
}
