/*
 * Help window whose text comes from the HelpText dependency property, so XAML can bind to it. A
 * mouse press anywhere on it gives focus back to the window passed in.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using QualaZo.View.GUI.GUIPhoneCTI.Special;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
  public partial class HelpWindow : Window
  {
    IGluedWindow mainWindow;
    public string HelpText
    {
      get { return (string)GetValue(HelpTextProperty); }
      set { SetValue(HelpTextProperty, value); }
    }

    /// <summary>
    /// Registered without metadata, so HelpText is null until something sets it.
    /// </summary>
    public static DependencyProperty HelpTextProperty =
      DependencyProperty.Register("HelpText", typeof(string), typeof(HelpWindow));

    public HelpWindow(IGluedWindow mainWindow)
    {
      InitializeComponent();
      this.mainWindow = mainWindow;
    }

    private void TransferHelpWindow_Loaded(object sender, RoutedEventArgs e)
    {
    }

    private void TransferHelpWindow_MouseDown(object sender, MouseButtonEventArgs e)
    {
      mainWindow.Focus();
    }
  }
}
