/*
 * Declares the one member a keyboard exposes: NotifyControl, a settable Control.
 */
using System.Windows.Controls;

namespace PrivaTia.WPF.Keyboards
{
    public interface IKeyboard
    {
        Control NotifyControl { get; set; }
    }
}
