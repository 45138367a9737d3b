/*
 * Window base that takes its look from a resource-dictionary style and does its own resizing,
 * moving and caption commands through named template parts. Eight Thumbs resize by edge or corner,
 * with corner handlers running two edge handlers; a move area drags the window while resizing is
 * held off. Four routed commands are bound per instance to close, minimize, toggle maximize and
 * toggle topmost. The window also keeps the last primary-screen size and, on a display change,
 * scales its position from the old size to the new one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using Galrolia.Localization.Wpf;
using QualaZo.Main;
using System.Windows.Media;

namespace QualaZo.View.GUI.GUIPhoneCTI.Special
{
  public class SpecialWindow : LocalizableWindow
  {
    #region przypisanie akcji do menu/buttonów

    /// <summary>
    /// Static so template buttons can name them; each instance binds them in InitCommandsHook.
    /// </summary>
    public static readonly RoutedCommand CloseCommand;
    public static readonly RoutedCommand MinimalizeCommand;
    public static readonly RoutedCommand MaximalizeCommand;
    public static readonly RoutedCommand OnTopCommand;
    #endregion

    /// <summary>
    /// ResizeMode saved when the template is applied, and put back when the mouse leaves the move
    /// area.
    /// </summary>
    private ResizeMode prevMode;
    static SpecialWindow()
    {
      CloseCommand = new RoutedCommand("CloseCommand", typeof (SpecialWindow));
      MinimalizeCommand = new RoutedCommand("MinimalizeCommand", typeof (SpecialWindow));
      MaximalizeCommand = new RoutedCommand("MaximalizeCommand", typeof (SpecialWindow));
      OnTopCommand = new RoutedCommand("OnTopCommand", typeof (SpecialWindow));
      // Makes WPF look up a default style keyed by this type, beside the explicit Style set in the
      // constructor.
      DefaultStyleKeyProperty.OverrideMetadata(typeof (SpecialWindow),
                                               new FrameworkPropertyMetadata(typeof (SpecialWindow)));
    }

    // activatory rozmiaru
    private Thumb resizeActivators = null;
    private Thumb resizeActivatore = null;
    private Thumb resizeActivatorw = null;
    private Thumb resizeActivatorn = null;
    private Thumb resizeActivatorsw = null;
    private Thumb resizeActivatorne = null;
    private Thumb resizeActivatornw = null;
    private Thumb resizeActivatorse = null;

    // activator drag&drop
    private UIElement moveActivator = null;

    public SpecialWindow()
    {
      // The dictionary must be loaded before the next line, which reads "SpecialWindowStyle" from
      // it; a missing key leaves Style null through the as cast.
      this.Resources.Source = new Uri("QualaZo;component/View/GUI/GUIPhoneCTI/Special/Themes/Generic.xaml",
                                      UriKind.RelativeOrAbsolute);
      Style = Resources["SpecialWindowStyle"] as Style;

      // SystemEvents is static and holds its handlers, so the Closed handler removes this one to
      // stop a closed window from staying referenced.
      Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
      Closed += (s, e) => Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
      InitCommandsHook();
      // Baseline size that the first display change divides by.
      ScreenHeight = SystemParameters.PrimaryScreenHeight;
      ScreenWidth = SystemParameters.PrimaryScreenWidth;
      if (App.SOFTWARE_RENDERING_ENABLED)
      {
        // ProcessRenderMode applies to the whole process, so each new window sets it again.
        RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
      }
    }

    private double ScreenWidth;
    private double ScreenHeight;
    /// <summary>
    /// Scales Top and Left by the ratio of new to old screen size: Top 300 on a 1080-high screen
    /// going to 720 gives 300 / 1080 * 720 = 200. Top and Left are NaN before the window has a
    /// position, and then only the baseline is updated.
    /// </summary>
    private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
    {
      double nSW = SystemParameters.PrimaryScreenWidth;
      double nSH = SystemParameters.PrimaryScreenHeight;
      if (!double.IsNaN(this.Top) && !double.IsNaN(this.Left))
      {
        double nPosTop = this.Top / this.ScreenHeight * nSH;
        double nPosLeft = this.Left / this.ScreenWidth * nSW;

        // poprawki na wszelki mo¿liwe wypadadki
        if (!double.IsNaN(nPosTop) && !double.IsNaN(nPosLeft))
        {
          if (nPosTop < nSH && nPosLeft < nSW) // jesli okno znajduje sie na dozwolonym obszarze ekranu
          {
            Top = nPosTop;
            Left = nPosLeft;
          }
          else // w przeciwnym razie przywroc oknu na ekranie miejsce na przesuniecie kursorem
          {
            // A position beyond the new screen is moved to the bottom edge, with Left set one
            // window width left of the scaled value.
            Top = nSH - this.ActualHeight;
            Left = nPosLeft - this.ActualWidth;
          }
        }
      }
      // The baseline is refreshed after every change, whether or not the window moved.
      ScreenHeight = nSH;
      ScreenWidth = nSW;
    }

    /// <summary>
    /// Every PART is optional: a template lacking one just leaves that handle inactive through the
    /// null checks.
    /// </summary>
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      //activatory resize
      resizeActivators = GetTemplateChild("PART_SizeS") as Thumb;
      if (resizeActivators != null)
      {
        resizeActivators.DragDelta += new DragDeltaEventHandler(resizeActivators_DragDelta);
      }

      resizeActivatore = GetTemplateChild("PART_SizeE") as Thumb;
      if (resizeActivatore != null)
      {
        resizeActivatore.DragDelta += new DragDeltaEventHandler(resizeActivatore_DragDelta);
      }

      resizeActivatorw = GetTemplateChild("PART_SizeW") as Thumb;
      if (resizeActivatorw != null)
      {
        resizeActivatorw.DragDelta += new DragDeltaEventHandler(resizeActivatorw_DragDelta);
      }

      resizeActivatorn = GetTemplateChild("PART_SizeN") as Thumb;
      if (resizeActivatorn != null)
      {
        resizeActivatorn.DragDelta += new DragDeltaEventHandler(resizeActivatorn_DragDelta);
      }

      resizeActivatorsw = GetTemplateChild("PART_SizeSW") as Thumb;
      if (resizeActivatorsw != null)
      {
        resizeActivatorsw.DragDelta += new DragDeltaEventHandler(resizeActivatorsw_DragDelta);
      }
      resizeActivatorne = GetTemplateChild("PART_SizeNE") as Thumb;
      if (resizeActivatorne != null)
      {
        resizeActivatorne.DragDelta += new DragDeltaEventHandler(resizeActivatorne_DragDelta);
      }
      resizeActivatornw = GetTemplateChild("PART_SizeNW") as Thumb;
      if (resizeActivatornw != null)
      {
        resizeActivatornw.DragDelta += new DragDeltaEventHandler(resizeActivatornw_DragDelta);
      }
      resizeActivatorse = GetTemplateChild("PART_SizeSE") as Thumb;
      if (resizeActivatorse != null)
      {
        resizeActivatorse.DragDelta += new DragDeltaEventHandler(resizeActivatorse_DragDelta);
      }

      // -----------

      moveActivator = GetTemplateChild("PART_MoveWindowAcivator") as UIElement;

      if (moveActivator != null)
      {
        moveActivator.MouseLeftButtonDown += new MouseButtonEventHandler(moveActivator_MouseLeftButtonDown);
        moveActivator.MouseLeave += new MouseEventHandler(moveActivator_MouseLeave);
      }
      prevMode = ResizeMode;
    }

    private void resizeActivatorse_DragDelta(object sender, DragDeltaEventArgs e)
    {
      // The same event arguments go to both handlers, and each one reads only its own axis.
      resizeActivators_DragDelta(sender, e);
      resizeActivatore_DragDelta(sender, e);
    }

    private void resizeActivatornw_DragDelta(object sender, DragDeltaEventArgs e)
    {
      resizeActivatorn_DragDelta(sender, e);
      resizeActivatorw_DragDelta(sender, e);
    }

    private void resizeActivatorne_DragDelta(object sender, DragDeltaEventArgs e)
    {
      resizeActivatorn_DragDelta(sender, e);
      resizeActivatore_DragDelta(sender, e);
    }

    private void resizeActivatorsw_DragDelta(object sender, DragDeltaEventArgs e)
    {
      resizeActivators_DragDelta(sender, e);
      resizeActivatorw_DragDelta(sender, e);
    }

    /// <summary>
    /// The top edge moves while the bottom stays: dragging up by 20 turns VerticalChange -20 into
    /// Height 300 to 320 and Top minus 20. Top follows only while Height stays above MinHeight +
    /// 0.1. At or below MinHeight, and also when Height is NaN because every NaN comparison is
    /// false, Height is set to MinHeight + 0.1 so the next drag passes the check. The empty catch
    /// drops any exception from a value WPF rejects, such as a negative size.
    /// </summary>
    private void resizeActivatorn_DragDelta(object sender, DragDeltaEventArgs e)
    {
      try
      {
        if (Height > MinHeight)
        {
          Height -= e.VerticalChange;
          if (Height > MinHeight + 0.1)
          {
            Top += e.VerticalChange;
          }
        }
        else
        {
          Height = this.MinHeight + 0.1;
        }
      }
      catch
      {
      }

    }

    /// <summary>
    /// Left-edge mirror of the top-edge handler: Width takes the change in reverse and Left follows
    /// it, keeping the right edge fixed.
    /// </summary>
    private void resizeActivatorw_DragDelta(object sender, DragDeltaEventArgs e)
    {
      try
      {
        if (Width > MinWidth)
        {
          Width -= e.HorizontalChange;
          if (Width > MinWidth + 0.1)
          {
            Left += e.HorizontalChange;
          }
        }
        else
        {
          Width = this.MinWidth + 0.1;
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// The right edge only changes Width; the left edge stays where it is, so Left is left alone.
    /// </summary>
    private void resizeActivatore_DragDelta(object sender, DragDeltaEventArgs e)
    {
      try
      {
        if (Width > MinWidth)
        {
          Width += e.HorizontalChange;
        }
        else
        {
          Width = this.MinWidth + 0.1;
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// The bottom edge only changes Height, under the same MinHeight + 0.1 floor.
    /// </summary>
    private void resizeActivators_DragDelta(object sender, DragDeltaEventArgs e)
    {
      try
      {
        if (Height > MinHeight)
        {
          Height += e.VerticalChange;
        }
        else
        {
          Height = this.MinHeight + 0.1;
        }
      }
      catch
      {
      }
    }

    private void moveActivator_MouseLeave(object sender, MouseEventArgs e)
    {
      ResizeMode = prevMode;
    }


    private void InitCommandsHook()
    {
      // Commands raised from elements inside the window route up to these window-level bindings.
      CommandBindings.Add(new CommandBinding(CloseCommand, DoOnCloseExecuted));
      CommandBindings.Add(new CommandBinding(MinimalizeCommand, DoOnMinimalizeExecuted));
      CommandBindings.Add(new CommandBinding(MaximalizeCommand, DoOnMaximalizeExecuted));
      CommandBindings.Add(new CommandBinding(OnTopCommand, DoOnOnTopExecuted));
    }

    private void DoOnOnTopExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      Topmost = !Topmost;
    }

    private void DoOnCloseExecuted(object sender,
                                   ExecutedRoutedEventArgs e)
    {
      Close();
    }

    private void DoOnMinimalizeExecuted(object sender,
                                        ExecutedRoutedEventArgs e)
    {
      WindowState = WindowState.Minimized;
    }

    private void DoOnMaximalizeExecuted(object sender,
                                        ExecutedRoutedEventArgs e)
    {
      // Both Maximized and Minimized go back to Normal; only Normal goes to Maximized.
      if (WindowState == WindowState.Normal)
      {
        WindowState = WindowState.Maximized;
      }
      else
      {
        WindowState = WindowState.Normal;
      }
    }

    protected override Size ArrangeOverride(Size arrangeBounds)
    {
      // Caps the arranged size at the maximized primary-screen size, so a window sized larger
      // still lays out its content within that area.
      if (!arrangeBounds.IsEmpty && arrangeBounds.Height > SystemParameters.MaximizedPrimaryScreenHeight)
        arrangeBounds.Height = SystemParameters.MaximizedPrimaryScreenHeight;
      if (!arrangeBounds.IsEmpty && arrangeBounds.Width > SystemParameters.MaximizedPrimaryScreenWidth)
        arrangeBounds.Width = SystemParameters.MaximizedPrimaryScreenWidth;
      return base.ArrangeOverride(arrangeBounds);
    }

    private void moveActivator_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Resizing stays off while DragMove runs, since DragMove keeps control until the button is
      // released; MouseLeave later restores prevMode. DragMove needs the left button down, which
      // holds inside this handler.
      ResizeMode = ResizeMode.NoResize;
      DragMove();
    }
  }
}
