/*
 * Channel record laid out sequentially for marshalling, embedding a whole DEV_INFO by value after
 * its int fields.
 */
using System.Runtime.InteropServices;


namespace QualaZo.QualaZo_II.Tools
{
    public struct CHANNEL_INFO
    {
        /// <summary>
        /// Private yet still marshalled: 64 characters inline, room for 63 plus the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        private string szChnnelName;
        public int nChnnID;
        public int nChannelNo;
        public int bUserRight;
        public int PreViewChannel;
        public int nStreamType;
        public DEV_INFO DeviceInfo;
        public int nCombinType;
        public int dwTreeItem;
        public int nFlag;
        public int nWndIndex;

    } ;
}
