/*
 * Turns a WPF Button into a two-step control. With IsEnabled set, a left mouse down on the button
 * opens a popup centered over it that shows the Activator element. A mouse down on that element
 * then runs the button's original command. One static popup, panel and timer serve every button,
 * so only one popup is open at a time. It closes after five seconds, when its button's visibility
 * changes, or when the feature is disabled for that button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using System.Timers;

namespace QualaZo.QualaZo_II.Tools
{
    // @"<Button Command=""{Binding}"" ToolTip=""Call"" local:ContactControlDBCCommand.Activator=""{Binding ActivatorElement}"" local:ContactControlDBCCommand.IsEnabled=""True"" />"
    internal class ContactControlDBCCommand
    {
        #region Properties

        /// <summary>
        /// Element shown in the popup over the button; a mouse down on it runs the stored command.
        /// A null value attaches nothing.
        /// </summary>
        public static readonly DependencyProperty ActivatorProperty = DependencyProperty.RegisterAttached("Activator",
            typeof(FrameworkElement), typeof(ContactControlDBCCommand), new UIPropertyMetadata(null, OnActivatorChanged));

        /// <summary>
        /// Holds the button's own Command while the feature is on; OnIsEnabledChanged fills it and
        /// later puts it back, and DoOnActivatorMouseDown runs it.
        /// </summary>
        public static readonly DependencyProperty DefaultCommandProperty = DependencyProperty.RegisterAttached("DefaultCommand",
            typeof(ICommand), typeof(ContactControlDBCCommand), new UIPropertyMetadata(null));

        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled",
            typeof(bool), typeof(ContactControlDBCCommand), new UIPropertyMetadata(false, OnIsEnabledChanged));

        /// <summary>
        /// Handler delegates are kept in static fields so RemoveHandler and -= receive the same
        /// instances that were added.
        /// </summary>
        static DependencyPropertyChangedEventHandler IsVisibleChangedHandler = new DependencyPropertyChangedEventHandler(IsVisibleChanged);
        static RoutedEventHandler MousHandler = new RoutedEventHandler(OnMouseLeftButtonDown);
        static MouseButtonEventHandler DoOnActivatorMouseDownHandler = new MouseButtonEventHandler(DoOnActivatorMouseDown);
        /// <summary>
        /// Created by the static constructor through InitTimer, so it is set before any handler can
        /// call ResetTimerFor.
        /// </summary>
        static Timer timer = null;
        /// <summary>
        /// Shared by all buttons: AddPopup refills this panel with the current button's activator
        /// and resizes it to that button.
        /// </summary>
        static DockPanel dockPanel = new DockPanel()
        {
            LastChildFill = true
        };

        /// <summary>
        /// The single popup for every button; the button that opened it last is its
        /// PlacementTarget, which DoOnActivatorMouseDown and RemovePopup use to tell buttons apart.
        /// </summary>
        static Popup popup = new Popup()
        {
            AllowsTransparency = true,
            Child = dockPanel
        };

        /// <summary>
        /// Milliseconds the popup stays open after its latest opening: 5000.0 gives five seconds.
        /// </summary>
        static double TIMEOUT_INTERVAL = 5000.0;

        public static FrameworkElement GetActivator(Button feItem)
        {
            return (FrameworkElement)feItem.GetValue(ActivatorProperty);
        }

        public static void SetActivator(Button feItem, FrameworkElement value)
        {
            feItem.SetValue(ActivatorProperty, value);
        }

        private static void OnActivatorChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement value = e.NewValue as FrameworkElement;
            if (value != null)
            {
                // Removing before adding keeps the handler from being attached twice when the same
                // element is set again; passing true makes it run even for mouse downs already
                // marked handled.
                value.RemoveHandler(UIElement.MouseDownEvent, DoOnActivatorMouseDownHandler);
                value.AddHandler(UIElement.MouseDownEvent, DoOnActivatorMouseDownHandler, true);
            }
        }

        public static ICommand GetDefaultCommand(Button feItem)
        {
            return (ICommand)feItem.GetValue(DefaultCommandProperty);
        }

        public static void SetDefaultCommand(Button feItem, ICommand value)
        {
            feItem.SetValue(DefaultCommandProperty, value);
        }

        public static bool GetIsEnabled(Button feItem)
        {
            return (bool)feItem.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(Button feItem, bool value)
        {
            feItem.SetValue(IsEnabledProperty, value);
        }

        private static void OnIsEnabledChanged(
            DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            // Only Buttons are handled; on any other element the property change does nothing.
            Button button = depObj as Button;
            if (button != null)
            {
                if (e.NewValue is Boolean)
                {
                    if ((Boolean)e.NewValue == true)
                    {
                        // handledEventsToo is true because a Button marks its left mouse down as
                        // handled while processing a click, so a normal handler would not see it.
                        button.AddHandler(UIElement.MouseLeftButtonDownEvent, MousHandler, true);
                        button.IsVisibleChanged += IsVisibleChangedHandler;
                        if (button.Command != null)
                        {
                            // The command is moved aside so the first click no longer runs it.
                            SetDefaultCommand(button, button.Command);
                            button.Command = null;
                        }
                    }
                    else
                    {
                        // Disabling undoes the enable steps: handlers are detached, a popup opened
                        // by this button is closed and the saved command is put back.
                        button.RemoveHandler(UIElement.MouseLeftButtonDownEvent, MousHandler);
                        button.IsVisibleChanged -= IsVisibleChangedHandler;
                        ICommand oldCommand = GetDefaultCommand(button);
                        RemovePopup(button);
                        if (oldCommand != null)
                        {
                            button.Command = oldCommand;
                        }
                    }
                }
            }
        }

        private static void OnMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                AddPopup(button);
            }
        }

        private static void IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                RemovePopup(button);
            }
        }

        private static void AddPopup(Button item)
        {
            // The shared popup is closed and emptied first, so a popup opened by another button is
            // taken over by this one.
            popup.IsOpen = false;
            popup.PlacementTarget = null;
            popup.Child = null;

            FrameworkElement activator = GetActivator(item);

            if (activator != null)
            {
                // The panel takes the button's rendered size, so with Center placement the
                // activator sits over the button; e.g. an 80 by 24 button gives an 80 by 24 panel.
                double width = item.ActualWidth;
                double height = item.ActualHeight;

                popup.PlacementTarget = item;
                popup.VerticalOffset = 0.0;
                popup.HorizontalOffset = 0.0;
                dockPanel.Width = width;
                dockPanel.Height = height;
                // Clear removes the previous button's activator, since an element can have only
                // one parent panel.
                dockPanel.Children.Clear();
                dockPanel.Children.Add(activator);
                popup.Child = dockPanel;
                popup.Placement = PlacementMode.Center;
                popup.PopupAnimation = PopupAnimation.Fade;
                popup.IsOpen = true;
                ResetTimerFor(item);
            }
            else
            {
                // A button with IsEnabled set but no Activator fails here on its first left mouse
                // down.
                throw new Exception("ContactControlDBCCommand.AddPopup: Activator not set");
            }
        }

        static void RemovePopup(Button item)
        {
            // Only the popup belonging to this button is closed, so hiding or disabling another
            // button leaves an open popup alone.
            if (popup != null && popup.PlacementTarget == item)
            {
                popup.IsOpen = false;
            }
        }

        static void DoOnActivatorMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The button is found through the popup's PlacementTarget, since the activator element
            // itself holds no link back to it.
            Button item = popup.PlacementTarget as Button;
            if (item != null)
            {

                ICommand command = GetDefaultCommand(item);
                // A RoutedCommand is executed with the button as target so it routes from the
                // button; other commands get a null parameter.
                if (command is RoutedCommand)
                {
                    ((RoutedCommand)command).Execute(null, item);
                }
                else if (command != null)
                {
                    command.Execute(null);
                }
                RemovePopup(item);
            }
        }

        static void ResetTimerFor(Button item)
        {
            // Stop then Start restarts the interval from zero, so the popup closes 5000 ms after
            // the latest opening.
            timer.Stop();
            timer.Start();
        }

        static void InitTimer()
        {
            timer = new Timer(TIMEOUT_INTERVAL);
            // Timer_Elapsed stops the timer, so it fires once per opening even though the timer
            // repeats by default.
            timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
        }

        static void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            timer.Stop();
            // Elapsed runs on a thread pool thread, so closing the popup is posted to its
            // dispatcher rather than done here.
            popup.Dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ClosePopup), null);
        }

        static object ClosePopup(object o)
        {
            popup.IsOpen = false;
            return null;
        }
        #endregion

        /// <summary>
        /// Builds the timer once, before any member of the class is used.
        /// </summary>
        static ContactControlDBCCommand()
        {
            InitTimer();
        }
    }
}
