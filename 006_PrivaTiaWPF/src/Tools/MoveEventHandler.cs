/*
 * Handler signature taking a sender and MoveRoutedEventArgs.
 */
using System.Windows;

namespace PrivaTia.WPF.Tools
{
    public delegate void MoveEventHandler(object sender, MoveRoutedEventArgs e);

}
