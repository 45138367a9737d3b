/*
 * Packet record with type, buffer, size, date and time parts, timestamps, frame number and rate,
 * picture size and a reserved block.
 */
using System;
using System.Runtime.InteropServices;

namespace QualaZo.QualaZo_II.Tools
{
    public struct PACKET_INFO_EX
    {
        //Packet type,frame type.
        public int nPacketType;
        public String pPacketBuffer;
        public uint dwPacketSize;
        public int nYear;
        public int nMonth;
        public int nDay;
        public int nHour;
        public int nMinute;
        public int nSecond;
        public uint dwTimeStamp;
        public uint dwTimeStampHigh;
        //Frame number 
        public uint dwFrameNum;
        //Frame rate
        public uint dwFrameRate;

        //Picture width and height
        public ushort uWidth;

        /// <summary>
        /// Width and height are 2-byte ushorts, followed inline by six reserved ushorts taking 12
        /// bytes.
        /// </summary>
        public ushort uHeight;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public ushort[] Reserved;
    }

}
