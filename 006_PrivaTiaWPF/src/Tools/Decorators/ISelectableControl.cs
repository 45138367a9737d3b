/*
 * Contract for controls whose selection state is read and written through IsSelectedControl.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

using System.Windows.Controls;


namespace PrivaTia.WPF.Tools.Decorators
{
    public interface ISelectableControl
    {
        bool IsSelectedControl { get; set; }
    }
}
