/*
 * Dialog that lets the user pick a line from LineList, type a PIN and report both through
 * OnLineAdd. The constructor sets an empty observable LineList, and each change to it shows or
 * hides the "no lines" text. It also turns every close request into a hide, so the same instance
 * can be shown again with its list and PIN intact. The button tagged OK raises OnLineAdd with the
 * selected line and the PIN. Any other button calls Close, which only hides the window.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using QualaZo.Model.CallsState;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.QUALAVIK.View
{
    /// <summary>
    /// Interaction logic for AddLineListWindow.xaml
    /// </summary>
    public partial class AddLineListWindow : SpecialWindow
    {
        public AddLineListWindow()
            : base()
        {
            InitializeComponent();

            // The "as" cast gives null when the resource is missing or is not a Style, so the
            // window is then left with no style rather than throwing.
            Style = Resources["SpecialWindowStyle"] as Style;
            Closing += AddLineListWindow_Closing;

            LineList = new ObservableCollection<LineParam>();
            // The handler is attached to this collection instance only, and the text is updated
            // only when the collection changes.
            LineList.CollectionChanged += LineList_CollectionChanged;
        }

        private void LineList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The text is collapsed once the list has at least one line: going from 0 to 1 item
            // hides it, and removing the last item shows it again.
            PART_NoLinesText.Visibility = LineList.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
        }

        #region Properties

        #region LineList

        public static DependencyProperty LineListProperty = DependencyProperty.Register("LineList", typeof(ObservableCollection<LineParam>), typeof(AddLineListWindow));

        public ObservableCollection<LineParam> LineList
        {
            get { return (ObservableCollection<LineParam>)GetValue(LineListProperty); }
            set { SetValue(LineListProperty, value); }
        }
        #endregion
        #region SelectedLine
        public static DependencyProperty SelectedLineProperty = DependencyProperty.Register("SelectedLine", typeof(LineParam), typeof(AddLineListWindow));

        public LineParam SelectedLine
        {
            get { return (LineParam)GetValue(SelectedLineProperty); }
            set { SetValue(SelectedLineProperty, value); }
        }
        #endregion

        #region Password
        /// <summary>
        /// The PIN typed in pinTextBox; an untouched box gives "", so OnLineAdd never receives a
        /// null password.
        /// </summary>
        public string Password
        {
            get { return pinTextBox.Password; }
            set { pinTextBox.Password = value; }
        }
        #endregion
        #endregion

        #region Event Handlers

        private void AddLineListWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Hide();
            // Cancelling keeps the window object alive after Hide, so Close from Button_Click or
            // the title bar never disposes it.
            e.Cancel = true;
        }

        #endregion

        #region Event Handlers
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;
            if (b != null)
            {
                if (b.Tag.ToString() != "OK")
                    Close();
                else
                {
                    // The window stays open after the event is raised, and SelectedLine is null if
                    // nothing was picked, so the subscriber decides what to do with the pair.
                    if (OnLineAdd != null)
                        OnLineAdd(sender, new DataEventMultiArgs<LineParam, string>(SelectedLine, Password));
                }
            }
        }
        #endregion

        #region Events

        public event EventHandler<DataEventMultiArgs<LineParam, string>> OnLineAdd;
        #endregion
    }
}
