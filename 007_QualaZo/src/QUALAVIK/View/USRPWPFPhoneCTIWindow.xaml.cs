/*
 * Window for choosing one USRv1 server from a list that another component fills through
 * qualavik_listFill. Servers and SelectedCentral are dependency properties; the collection is
 * created here and its changes toggle the search info text. The OK button keeps the selection and
 * any other button clears it, and both then close the window, which only hides it. A caller reads
 * SelectedCentral after the window is hidden and can clear it with ResetSelectedCentral before
 * showing the window again.
 */
using QualaZo.QUALAVIK.Control;
using System;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Collections.Specialized;

namespace QualaZo.QUALAVIK.View
{
    public partial class USRPWPFPhoneCTIWindow : SpecialWindow
    {
        /// <summary>
        /// Both properties are registered without metadata, so they hold null until the constructor
        /// assigns them.
        /// </summary>
        public static DependencyProperty SelectedCentralProperty = DependencyProperty.Register("SelectedCentral", typeof(USRv1), typeof(USRPWPFPhoneCTIWindow));
        public static DependencyProperty ServersProperty = DependencyProperty.Register("Servers", typeof(ObservableCollection<USRv1>), typeof(USRPWPFPhoneCTIWindow));

        public USRPWPFPhoneCTIWindow()
        {
            InitializeComponent();
            this.Style = this.Resources["SpecialWindowStyle"] as Style;
            // Closing only hides the window, so the same instance and its server list are reused.
            this.Closing += This_Closing;
            this.SelectedCentral = null;
            this.Servers = new ObservableCollection<USRv1>();
            // The handler is attached to this collection instance only; a collection assigned
            // later through Servers does not get it.
            this.Servers.CollectionChanged += new NotifyCollectionChangedEventHandler(Servers_CollectionChanged);
        }
       private void Servers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The text is shown when at least one server is listed, for example after the first
            // Add, and collapsed when the list is empty.
            this.textBlockSearchInfo.Visibility = this.Servers.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        public USRv1 SelectedCentral
        {
            get { return (USRv1)GetValue(SelectedCentralProperty); }
            set { SetValue(SelectedCentralProperty, value); }
        }
        public ObservableCollection<USRv1> Servers
        {
            get { return (ObservableCollection<USRv1>)GetValue(ServersProperty); }
            set { SetValue(ServersProperty, value); }
        }

        #region Event handlers
        /// <summary>
        /// Entries are appended without clearing, so repeated fills add to the list and keep
        /// duplicates.
        /// </summary>
        public void qualavik_listFill(Object ob, USREventArgs args)
        {
            foreach (var v in args.Data)
            {
                this.Servers.Add(v);
            }
        }

        public void ResetSelectedCentral()
        {
            this.SelectedCentral = null;
        }

        #endregion
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;
            if (b != null)
            {
                // Any button whose Tag is not "OK" clears SelectedCentral, so it reads null after
                // the window closes.
                if (b.Tag.ToString() != "OK")
                {
                    this.SelectedCentral = null;
                }
                this.Close();
            }
        }
        private void This_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.Hide();
            // Cancelling keeps the window alive after Hide, so it can be shown again.
            e.Cancel = true;
        }
    }
}
