/*
 * Screen edges as uint values from Left 0 to Bottom 3, used by APPBARDATA.uEdge.
 */
namespace QualaZo.QualaZo_II.Tools
{
    public enum ABE : uint
    {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3       
    }
}
