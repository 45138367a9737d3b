/*
 * A value type that pairs a new-item flag with an unsigned count.
 */
using System;

namespace QualaZo.View.GUI.WPF.ActionTab
{
    struct DataChange
    {
        internal Boolean NewItem;
        internal uint Quantity;

        internal DataChange(Boolean hasNew, uint count)
        {
            NewItem = hasNew;
            Quantity = count;
        }
    }
}
