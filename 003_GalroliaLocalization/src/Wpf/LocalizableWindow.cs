/*
 * Translates a WPF window and its content through Localize.Element when the window's Loaded event
 * fires.
 */
using System.Windows;


namespace Galrolia.Localization.Wpf
{
    public class LocalizableWindow : System.Windows.Window
    {
        public LocalizableWindow()
        {
            Loaded += new RoutedEventHandler(DoOnLoaded);
        }


        void DoOnLoaded(object sender, RoutedEventArgs e)
        {
            Localize.Element(this);
        }
    }
}
