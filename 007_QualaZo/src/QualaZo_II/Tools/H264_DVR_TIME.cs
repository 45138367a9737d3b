/*
 * Six int fields, 24 bytes, in year-to-second order; H264_DVR_FINDINFO embeds two.
 */
namespace QualaZo.QualaZo_II.Tools
{
    public struct H264_DVR_TIME
    {
        //! < year
        public int dwYear;
        //! < month
        public int dwMonth;
        //! < day
        public int dwDay;
        //! < hour
        public int dwHour;
        //! < minute
        public int dwMinute;
        //! < second
        public int dwSecond;
    }
}
