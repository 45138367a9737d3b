/*
 * Contract for a selection decorator exposing its selected state and a settable UseAdorner flag.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

using System.Windows.Controls;



namespace PrivaTia.WPF.Tools.Decorators
{
    public interface ISelectableControlDecorator
    {
       bool IsSelectedControl { get; set; }
       bool UseAdorner { get; set; }
    }
}
