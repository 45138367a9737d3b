/*
 * Displayable item that exposes a PriorityLevel for priority queues and raises PropertyChanged,
 * with three text levels, a VIP flag, a highlight string and a display mode.
 */
using System.ComponentModel;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.DisplayableData
{
    public interface IDisplayData : IPriorityQueueElement, INotifyPropertyChanged
    {
        string BaseInfo { get; }
        string SupportInfo { get; }
        string MinorInfo { get; }
        bool IsVip { get; }
        string HighlightProperty { get; }
        EDisplayDataType EDataType { get; }
    }
}
