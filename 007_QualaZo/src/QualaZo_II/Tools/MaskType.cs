/*
 * Input mask kinds: Any 0, Integer 1, Decimal 2.
 */
using System;

namespace QualaZo.QualaZo_II.Tools
{
    public enum MaskType
    {
        Any, Integer, Decimal
    }
}
