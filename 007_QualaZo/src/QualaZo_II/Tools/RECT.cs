/*
 * Rectangle as four int edges in left, top, right, bottom order.
 */
namespace QualaZo.QualaZo_II.Tools
{
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
