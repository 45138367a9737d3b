/*
 * Declares ConnectionDock with four sides, Left, Top, Right and Bottom, and ConectionCanvas, a
 * Canvas that adds no behavior.
 */
using System.Windows.Controls;
using System.Linq.Expressions;
using System.Windows;
using PrivaTia.WPF.Tools;
using PrivaTia.WPF.Itenso.Windows.Controls.ListViewLayout;


namespace PrivaTia.WPF.Connector
{
    public enum ConnectionDock { Left, Top, Right, Bottom }

    public class ConectionCanvas : Canvas
    {
        public ConectionCanvas()
        {
          
        }
    }
}
