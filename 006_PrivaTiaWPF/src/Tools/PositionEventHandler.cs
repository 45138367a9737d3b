/*
 * Handler signature taking a sender and PositionRutedEventArgs.
 */
using System.Windows;

namespace PrivaTia.WPF.Tools
{
    public delegate void PositionEventHandler(object sender, PositionRutedEventArgs e);
}
