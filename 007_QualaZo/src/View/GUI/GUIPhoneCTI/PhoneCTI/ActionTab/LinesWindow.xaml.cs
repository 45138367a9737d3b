/*
 * Code-behind for a window that hosts a lines control and serves as ILinesWindow for the rest of
 * the program. Closing the window does not destroy it: the Closing handler cancels the close and
 * hides it, saving size, position and the on-top choice to GalroliaSettings, and ShowWindow later
 * shows the same instance and reloads those values. A toggle found in the window template after
 * Loaded switches Topmost. ShowWindow does nothing unless App.LINES_ENABLED is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Properties;
using QualaZo.Controller.Model;
using System.Windows.Controls.Primitives;
using QualaZo.Main;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Logika interakcji dla klasy LinesWindow.xaml
    /// </summary>
    public partial class LinesWindow : SpecialWindow, ILinesWindow
    {
        /// <summary>
        /// Looked up by name in the visual tree on Loaded, so it is null before then; LoadSettings
        /// and SaveSettings check for that.
        /// </summary>
        private ToggleButton ScrollLockToggle;

        /// <summary>
        /// True at construction and after a user close, cleared by ShowWindow; calling HideWindow
        /// directly leaves it unchanged.
        /// </summary>
        public bool WasClosed = true;

        public LinesWindow()
            : base()
        {
            InitializeComponent();
            this.Closing += new System.ComponentModel.CancelEventHandler(LinesWindow_Closing);
            this.Loaded += new RoutedEventHandler(LinesWindow_Loaded);
        }

        private void LinesWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The template parts can only be found after Loaded, once the visual tree has been
            // built.
            ScrollLockToggle = VisualChild.FindVisualChildByName<ToggleButton>(this, "PART_ScrollLock");

            ScrollLockToggle.Visibility = Visibility.Visible;
            ScrollLockToggle.Checked += new RoutedEventHandler(ScrollLockToggle_Checked);
            ScrollLockToggle.Unchecked += new RoutedEventHandler(ScrollLockToggle_Unchecked);

            Button min = VisualChild.FindVisualChildByName<Button>(this, "PART_Min");
            if (min != null) {
                min.Visibility = Visibility.Visible;
            }

            Button max = VisualChild.FindVisualChildByName<Button>(this, "PART_Max");
            if (max != null) {
                max.Visibility = Visibility.Visible;
            }
        }

        private void ScrollLockToggle_Unchecked(object sender, RoutedEventArgs e)
        {
            Topmost = false;
        }

        private void ScrollLockToggle_Checked(object sender, RoutedEventArgs e)
        {
            Topmost = true;
        }

        private void LinesWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            WasClosed = true;
            HideWindow();
            // Cancelling keeps this instance usable, since a WPF window that has been closed
            // cannot be shown again.
            e.Cancel = true;
        }

        #region ILinesWindow Members

        public void ListChanged()
        {
            LinesUCComponent.ListChanged();
        }

        public void HideWindow()
        {
            Hide();

            SaveSettings();
        }

        public event EventHandler<DataEventArgs<bool>> OnSetVisibility;


        public void RestoreState()
        {
            IsEnabled = true;
        }

        /// <summary>
        /// LockState(true) disables the whole window with its content; RestoreState re-enables it
        /// whatever block was passed before.
        /// </summary>
        public void LockState(bool block)
        {
            IsEnabled = !block;
        }

        public void ShowWindow()
        {
            // SWITCH FOR LINES WINDOW
            if (App.LINES_ENABLED)
            {
                // A window that is already visible but not active is only brought forward, keeping
                // its current size and position; otherwise it is shown and the saved settings are
                // applied.
                if (IsVisible == true && IsActive == false)
                {
                    Activate();
                }
                else
                {
                    Show();
                    LoadSettings();
                }

                // Subscribers are told the window is visible on every ShowWindow call, even when
                // it was only activated.
                if (OnSetVisibility != null)
                    OnSetVisibility(this, new DataEventArgs<bool>(true));

                WasClosed = false;
            }

        }
        /// <summary>
        /// Each saved dimension is applied only when it is above -1000; otherwise the window keeps
        /// its current Width, Height, Left or Top.
        /// </summary>
        private void LoadSettings()
        {
            if (ScrollLockToggle != null)
            {
                // When this changes IsChecked, the Checked or Unchecked handler sets Topmost to
                // match the saved choice.
                ScrollLockToggle.IsChecked = GalroliaSettings.Default.LinesOnTop;
            }

            if (GalroliaSettings.Default.LinesSizeX > -1000)
                Width = GalroliaSettings.Default.LinesSizeX;

            if (GalroliaSettings.Default.LinesSizeY > -1000)
                Height = GalroliaSettings.Default.LinesSizeY;

            if (GalroliaSettings.Default.LinesPosX > -1000)
                Left = GalroliaSettings.Default.LinesPosX;

            if (GalroliaSettings.Default.LinesPosY > -1000)
                Top = GalroliaSettings.Default.LinesPosY;
        }

        public void RefreshList()
        {
        }

        private void SaveSettings()
        {
            if (ScrollLockToggle != null && ScrollLockToggle.IsChecked != null)
            {
                GalroliaSettings.Default.LinesOnTop = (bool)ScrollLockToggle.IsChecked;
            }

            // The values are always written to the in-memory settings, but written to disk only
            // when CTIController.CTIP2Connected is true; otherwise they last until the process
            // exits or a later save.
            GalroliaSettings.Default.LinesPosX = this.Left;
            GalroliaSettings.Default.LinesPosY = this.Top;
            GalroliaSettings.Default.LinesSizeX = this.Width;
            GalroliaSettings.Default.LinesSizeY = this.Height;

            // save in view options
            if (CTIController.CTIP2Connected)
                GalroliaSettings.Default.Save();
        }

        public QualaZo.View.ViewApi.ILinesControl GetLinesUC()
        {
            return LinesUCComponent;
        }

        #endregion
    }
}
