/*
 * Hosts a Windows Forms WebBrowser inside a WPF window through a WebBrowserOverlay placed over a
 * ScrollViewer, and exposes it through IBrowserControl. ShowURL sets the title, size, URL and
 * position, shows the window and calls RefreshSite. RefreshSite queues a web cache clear and then
 * a load of the stored URL. When the placement ScrollViewer loads, the overlay and browser are
 * rebuilt, configured and also pointed at the URL. During each load the static
 * WebBrowserOverlay.IsWebClickEnabled is forced false, and DocumentCompleted puts back the value
 * read in the constructor. Closing is always cancelled: the page is blanked, the position is saved
 * and the window and overlay are hidden.
 */
using System.Windows;
using System.Windows.Controls;
using QualaZo.QualaZo_II.Tools;

using System;
using QualaZo.View.ViewApi;
using QualaZo.View.GUI.GUIPhoneCTI.Special;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    /// <summary>
    /// Interaction logic for BrowserWindow.xaml
    /// </summary>
    public partial class BrowserWindow : SpecialWindow, IBrowserControl
    {
        #region Fields

        // Placement target
        private ScrollViewer PART_WebBrowserPlacementTargetIn = null;

        // Managers
        WebBrowserOverlay PART_wbo = null;
        /// <summary>
        /// This is taken from PART_wbo and stays null until the placement target has loaded, so
        /// every use checks it first.
        /// </summary>
        private System.Windows.Forms.WebBrowser PART_WebBrowser = null;

        // Styles
        private ResourceDictionary mystyles = new ResourceDictionary();

        // Another properties
        bool isWebClickEnabled = false;

        /// <summary>
        /// This is null until ShowURL runs, and it is the address RefreshSite loads.
        /// </summary>
        string URL;
        #endregion

        #region Constructor

        /// <summary>
        /// Snapshots the static IsWebClickEnabled once. DocumentCompleted writes this snapshot back
        /// after every page, so later changes to the static flag last only until the next load
        /// completes.
        /// </summary>
        public BrowserWindow()
        {
            InitializeComponent();

            Closing += BrowserWindow_Closing;
            InitCommandsHook();

            mystyles.Source = new Uri("/QualaZo;component/Resources/PhoneCTI/CommonStyles/CommonStyleInclude2.xaml", UriKind.RelativeOrAbsolute);

            // Read the IsWebClickEnabled
            isWebClickEnabled = WebBrowserOverlay.IsWebClickEnabled;
        }
        #endregion

        #region Hook

        private void InitCommandsHook()
        {
        }
        #endregion

        #region Event Handlers

        private void BrowserWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling keeps this instance reusable: ShowURL can show it again after the user
            // closes it.
            e.Cancel = true;

            // Loading about:blank with clicks disabled replaces the current page. Its
            // DocumentCompleted then restores the click flag.
            if (PART_WebBrowser != null)
            {
                // Prevent the trigger of the script
                WebBrowserOverlay.IsWebClickEnabled = false;

                // Loads a blank page
                this.PART_WebBrowser.LoadSite("about:blank");
            }

            // ShowURL reads these values next time. There, -1000 in either coordinate means no
            // saved value, and the window is centred on that axis instead.
            QualaZo.Properties.GalroliaSettings.Default.BrowserPosX = Left;
            QualaZo.Properties.GalroliaSettings.Default.BrowserPosY = Top;
            QualaZo.Properties.GalroliaSettings.Default.Save();
            this.Hide();

            if (PART_wbo != null)
                PART_wbo.Hide();

        }
        #endregion

        #region IBrowser

        /// <summary>
        /// The work is queued on the Dispatcher, so the call returns at once and the window changes
        /// happen on the UI thread.
        /// </summary>
        public void ShowURL(string title, int width, int height, string url)
        {
            // Do the control's work in its own context: UI thread
            Dispatcher.BeginInvoke
            (
                (Action)delegate()
                {
                    this.Title = title;
                    this.Width = width;
                    this.Height = height;
                    URL = url;

                    // Get the position
                    if (Properties.GalroliaSettings.Default.BrowserPosX != -1000)
                        Left = Properties.GalroliaSettings.Default.BrowserPosX;
                    else
                        Left = (SystemParameters.PrimaryScreenWidth / 2) - (this.Width / 2);

                    // Without a saved Y, a 600-high window on a 1080-high primary screen gets Top
                    // = 540 - 300 = 240.
                    if (Properties.GalroliaSettings.Default.BrowserPosY != -1000)
                        Top = Properties.GalroliaSettings.Default.BrowserPosY;
                    else
                        Top = (SystemParameters.PrimaryScreenHeight / 2) - (this.Height / 2);

                    // Show it
                    ShowWindow(false);

                    // Set the focus
                    this.Focus();
                    // RefreshSite is queued again from here, so the load starts only after the
                    // window has been shown.
                    Activate();

                    // Loads the site
                    RefreshSite();
                }

            );
        }

        public System.Windows.Controls.Control GetHandle()
        {
            return this;
        }

        /// <summary>
        /// Subscriptions are accepted and dropped, so this window never raises the event.
        /// </summary>
        public event EventHandler<DataEventArgs<bool>> OnSetVisibility
        {
            add { }
            remove { }
        }

        public void ShowWindow(bool dialogMode)
        {
            // Do the control's work in its own context: UI thread
            Dispatcher.BeginInvoke
            (
                (Action)delegate()
                {
                    if (dialogMode)
                    {
                        // Queued so it runs inside the dialog's message loop, while this window is shown
                        Dispatcher.BeginInvoke
                        (
                            (Action)delegate()
                            {
                                if (PART_wbo != null)
                                    PART_wbo.Show();
                            }
                        );

                        // ShowDialog blocks until the window is hidden by the Closing handler, so
                        // in dialog mode the Activate below runs only after that.
                        ShowDialog();
                    }
                    else
                    {
                        Show();

                        if (PART_wbo != null)
                            PART_wbo.Show();
                    }

                    // Set the focus
                    Activate();
                }
            );
        }

        public void RestoreState()
        {
            // Undoes LockState(true) by enabling the window again.
            IsEnabled = true;
        }

        /// <summary>
        /// True locks (disables) the window, false enables it.
        /// </summary>
        public void LockState(bool block)
        {
            IsEnabled = !block;
        }
        #endregion

        #region Class Methods

        /// <summary>
        /// This runs each time the ScrollViewer loads. Any earlier overlay is closed and replaced,
        /// so only the newest native browser stays tied to this window.
        /// </summary>
        private void PART_WebBrowserPlacementTarget_Loaded(object sender, RoutedEventArgs e)
        {
            // Do the control's work in its own context: UI thread
            Dispatcher.BeginInvoke
                (
                    (Action)delegate()
                    {
                        // The empty catch ends setup silently at whichever step throws, and later
                        // steps such as the handler hookups are then not run.
                        try
                        {
                            PART_WebBrowserPlacementTargetIn = sender as ScrollViewer;

                            if (PART_WebBrowserPlacementTargetIn != null)
                            {
                                // Close previous window
                                if (PART_wbo != null)
                                {
                                    PART_wbo.Close();
                                    PART_wbo = null;
                                }

                                PART_wbo = new WebBrowserOverlay(PART_WebBrowserPlacementTargetIn);
                                PART_WebBrowser = PART_wbo.WebBrowser;

                                PART_WebBrowser.ScriptErrorsSuppressed = true;
                                PART_WebBrowser.AllowWebBrowserDrop = false;
                                PART_WebBrowser.IsWebBrowserContextMenuEnabled = false;
                                PART_WebBrowser.WebBrowserShortcutsEnabled = false;

                                // Enables/disables scroll bars
                                PART_WebBrowser.ScrollBarsEnabled = false;

                                // The browser takes the window size minus fixed margins: an
                                // 800x600 window gives a 790x570 browser.
                                PART_WebBrowser.Width = Convert.ToInt32(Width) - 10;
                                PART_WebBrowser.Height = Convert.ToInt32(Height) - 30;

                                // Subscribing here, on the new browser instance, means a replaced
                                // overlay's browser no longer drives these handlers.
                                PART_WebBrowser.DocumentCompleted += PART_WebBrowser_DocumentCompleted;
                                PART_WebBrowser.PreviewKeyDown += PART_WebBrowser_PreviewKeyDown;

                                // Loads the site
                                RefreshSite();

                                PART_WebBrowser.Document.ContextMenuShowing += Document_ContextMenuShowing;
                            }


                        }
                        catch { }
                    }
                );
        }

        /// <summary>
        /// Both inner items are queued from inside the outer one at the same priority, so the cache
        /// clear runs before the load. The failure of either item is swallowed on its own.
        /// </summary>
        private void RefreshSite()
        {
            // Do the control's work in its own context: UI thread
            Dispatcher.BeginInvoke
            (
                (Action)delegate()
                {
                    Dispatcher.BeginInvoke
                    (
                        (Action)delegate()
                        {
                            // Clear the web cache
                            try
                            {
                                ClearCache.WebBrowserCacheClear.ClearCache();
                            }
                            catch { }
                        }
                    );

                    // Do the control's work in its own context: UI thread
                    Dispatcher.BeginInvoke
                    (
                        (Action)delegate()
                        {
                            try
                            {
                                if (PART_WebBrowser != null)
                                {
                                    // Prevent the trigger of the script
                                    WebBrowserOverlay.IsWebClickEnabled = false;

                                    // Loads the site
                                    PART_WebBrowser.LoadSite(URL);
                                }
                            }
                            catch { }
                        }
                    );
                }
            );
        }

        private void Document_ContextMenuShowing(object sender, System.Windows.Forms.HtmlElementEventArgs e)
        {
        }



        /// <summary>
        /// This fires for each completed document, including the about:blank page from Closing.
        /// </summary>
        private void PART_WebBrowser_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            // Restore the click status
            WebBrowserOverlay.IsWebClickEnabled = isWebClickEnabled;

            PART_WebBrowser.IsWebBrowserContextMenuEnabled = false;
        }

        /// <summary>
        /// Focus is pulled back to the WPF window on every key the browser previews.
        /// </summary>
        private void PART_WebBrowser_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            Focus();

            // Marking a key as an input key makes the browser treat it as ordinary input. F5 gets
            // this both alone and with Ctrl.
            if (e.KeyCode == System.Windows.Forms.Keys.F5)
            {
                e.IsInputKey = true;
            }

            if (e.Control)
            {
                if (e.KeyCode == System.Windows.Forms.Keys.O ||
                    e.KeyCode == System.Windows.Forms.Keys.F5 ||
                    e.KeyCode == System.Windows.Forms.Keys.F5 ||
                    e.KeyCode == System.Windows.Forms.Keys.F)
                {
                    e.IsInputKey = true;
                }
            }
            else if (e.Alt)
            {
                // Alt+F4 only moves focus to the WPF window here.
                if (e.KeyCode == System.Windows.Forms.Keys.F4)
                    Focus();
            }
        }

        private void SelectAllItem_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

    }
}
