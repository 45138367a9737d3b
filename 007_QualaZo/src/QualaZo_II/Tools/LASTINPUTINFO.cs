/*
 * Internal struct of two unsigned 32-bit fields, eight bytes in sequence.
 */
namespace QualaZo.QualaZo_II.Tools
{
    struct LASTINPUTINFO
    {
        public uint cbSize;
        public uint dwTime;
    }
}
