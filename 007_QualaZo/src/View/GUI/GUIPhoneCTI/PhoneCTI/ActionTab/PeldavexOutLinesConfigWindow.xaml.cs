/*
 * Shows a window listing every selectable outgoing line of a user except the first, with a
 * placeholder text while the list is empty. Add and remove button clicks are forwarded as events.
 * Fill only stores the user, and ReloadPeldavexLines then rebuilds OutLines from that user's
 * LinesToSelect. Closing only hides the window, so the same instance can be shown again.
 */
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi;
using QualaZo.QualaZo_II.Tools;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using SeldaRix.Data;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Interaction logic for PeldavexOutLinesConfigWindow.xaml
    /// </summary>
    public partial class PeldavexOutLinesConfigWindow : SpecialWindow, IPeldavexOutLinesConfigWindow, INotifyPropertyChanged
    {
        #region Attributes

        private ObservableCollection<LineItem> _outLines;
        public AppUser AppUser;
        #endregion

        public ObservableCollection<LineItem> OutLines
        {
            get { return _outLines; }
            set
            {
                if (_outLines != value)
                {
                    _outLines = value;
                    // Fires only when a different collection instance is assigned; adding or
                    // clearing items is reported through CollectionChanged instead.
                    RaisePropertyChanged("OutLines");
                }
            }
        }

        public PeldavexOutLinesConfigWindow()
        {
            InitializeComponent();

            Closing += LinesWindow_Closing;
        }

        void LinesWindow_Closing(object sender, CancelEventArgs e)
        {
            HideWindow();
            // Cancelling keeps the window object alive; WPF refuses Show on a window that has
            // actually closed.
            e.Cancel = true;
        }

        #region IPeldavexOutLinesConfigWindow Members

        public void HideWindow()
        {
            Hide();
        }

        public void ShowWindow()
        {
            Show();
            Topmost = true;
        }

        public void ReloadPeldavexLines()
        {
            if (OutLines != null)
            {
                // Reusing the same collection keeps bindings and the single CollectionChanged
                // subscription, which is attached only when the collection is first created.
                OutLines.Clear();
            }
            else
            {
                OutLines = new ObservableCollection<LineItem>();
                OutLines.CollectionChanged += OutLines_CollectionChanged;
            }

            if (AppUser == null || AppUser.LinesToSelect == null || !AppUser.LinesToSelect.Any()) return;

            foreach (var ln in AppUser.LinesToSelect)
            {
                // Skips whatever sits at position 0: for lines A, B, C only B and C are listed,
                // and a later duplicate of A is skipped too, because IndexOf returns its first
                // position.
                if (AppUser.LinesToSelect.IndexOf(ln) != 0)
                {
                    OutLines.Add(ln);
                    // Each listed line starts unchecked, while the skipped first line keeps its
                    // Checked value.
                    ln.Checked = false;
                }
            }
        }

        void OutLines_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PART_NoLinesText.Visibility = OutLines.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #endregion

        private void PART_RemoveLineBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OnPeldavexLineDelete != null)
            {
                // Checked is tested over all of LinesToSelect, the unlisted first line included,
                // and the event carries no item, so subscribers must find the checked lines
                // themselves.
                if (AppUser!=null && AppUser.LinesToSelect!=null && AppUser.LinesToSelect.Where(l=>l.Checked).Any())
                {
                    OnPeldavexLineDelete(this, new DataEventArgs<LineItem>(null));
                }
            }
        }

        private void PART_AddLineBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OnPeldavexLineAdd != null)
            {
                // Subscribers receive a fresh, empty LineItem to fill in.
                LineItem l = new LineItem();
                OnPeldavexLineAdd(this, new DataEventArgs<LineItem>(l));
            }
        }

        public void Fill(AppUser user)
        {
            // A null user keeps the previous user. Nothing is reloaded until ReloadPeldavexLines
            // runs.
            if (user != null)
            {
                AppUser = user;
            }
        }

        #region IPeldavexOutLinesConfigWindow Members

        public event EventHandler<DataEventArgs<LineItem>> OnPeldavexLineAdd;

        public event EventHandler<DataEventArgs<LineItem>> OnPeldavexLineDelete;

        #endregion
    }
}
