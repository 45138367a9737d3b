/*
 * A WPF window edits a copy of one line-button configuration and writes the result back into the
 * original. Edit clones the given line, fills in a default button name, sets the display-type
 * checkbox and then lets UpdateLineUsed limit the choice against the current LineList. Clicking a
 * list entry raises OnAddLine with the working copy so the caller can change its lines. OK copies
 * the name and line list onto the original, derives its display type and raises OnResult. Closing
 * only hides the window, so one instance is reused, and Edit must run before ShowWindow or OK.
 */
using QualaZo.Model.CallsState;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi;
using SeldaRix.Data;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Interaction logic for PeldavexLinesConfigEditWindow.xaml
    /// </summary>
    public partial class PeldavexLinesConfigEditWindow : SpecialWindow, IPeldavexLinesConfigEditWindow
    {
        /// <summary>
        /// Working copy that the bindings and OnAddLine handlers change; the original is untouched
        /// until OK, so Cancel simply discards it.
        /// </summary>
        PeldavexLine newPeldavexLine;
        public PeldavexLine NewPeldavexLine
        {
            get { return newPeldavexLine; }
            set { if (newPeldavexLine != value) { newPeldavexLine = value; RaisePropertyChanged("NewPeldavexLine"); } }
        }

        /// <summary>
        /// Holds the copy's integer display type as the enum for binding; the equality check means
        /// setting an unchanged value writes nothing into the copy.
        /// </summary>
        EPeldavexLineDisplayType peldavexLineDisplayType;
        public EPeldavexLineDisplayType PeldavexLineDisplayType
        {
            get { return peldavexLineDisplayType; }
            set
            {
                if (peldavexLineDisplayType != value)
                {
                    peldavexLineDisplayType = value;
                    // NewPeldavexLine must already be set; Edit assigns it before this setter runs.
                    NewPeldavexLine.PeldavexLineDisplayType = (int)value;
                    RaisePropertyChanged("PeldavexLineDisplayType");
                }
            }
        }

        /// <summary>
        /// The object passed to Edit; OK writes straight into it, so callers holding the same
        /// reference see the new values.
        /// </summary>
        PeldavexLine PeldavexLine;
        AppUser appUser;
        public AppUser AppUser
        {
            get { return appUser; }
            set { if (appUser != value) { appUser = value; RaisePropertyChanged("AppUser"); } }
        }

        /// <summary>
        /// Only the change notification matters: ShowWindow flips the value so bound elements
        /// refresh on every show.
        /// </summary>
        bool refreshLineList;
        public bool RefreshLineList
        {
            get { return refreshLineList; }
            set { if (refreshLineList != value) { refreshLineList = value; RaisePropertyChanged("RefreshLineList"); } }
        }

        ObservableCollection<LineParam> lineList;
        public ObservableCollection<LineParam> LineList
        {
            get { return lineList; }
            set { if (lineList != value) { lineList = value; RaisePropertyChanged("LineList"); } }
        }

        public PeldavexLinesConfigEditWindow()
        {
            InitializeComponent();

            Closing += LinesWindow_Closing;
        }


        /// <summary>
        /// Cancelling the close and hiding keeps the instance usable for later Show or ShowDialog
        /// calls.
        /// </summary>
        void LinesWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            HideWindow();
            e.Cancel = true;
        }

        public void HideWindow()
        {
            Hide();
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(String property)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
            }
        }

        public void Edit(string Title, PeldavexLine Linia)
        {

            // Cloning keeps bound edits off the original until OkButton_Click copies them across.
            NewPeldavexLine = Linia.Clone() as PeldavexLine;
           
            if (String.IsNullOrEmpty(NewPeldavexLine.ButtonName))
                NewPeldavexLine.ButtonName = Galrolia.Localization.I18N._("Line");

            // Only All starts checked; the enabled state in the other case is left for
            // UpdateLineUsed to decide.
            if (NewPeldavexLine.PeldavexLineDisplayType == (int)EPeldavexLineDisplayType.All)
            {
                PART_ListCheckBox.IsEnabled = true;
                PART_ListCheckBox.IsChecked = true;
            }
            else
                PART_ListCheckBox.IsChecked = false;

            PeldavexLineDisplayType = (EPeldavexLineDisplayType)NewPeldavexLine.PeldavexLineDisplayType;


            PeldavexLine = Linia;

            UpdateLineUsed();
        }

        public event EventHandler<DataEventArgs<PeldavexLine>> OnResult;

        public event EventHandler<DataEventMultiArgs<PeldavexLine, LineParam>> OnAddLine;


        public bool Visible { get { return IsVisible; } set { Show(); } }

        public void ShowWindow(bool dialogMode)
        {
            RefreshLineList = !RefreshLineList;

            if (dialogMode) ShowDialog();
            else Show();
            Focus();
            Activate();
        }

        public void RestoreState()
        {

        }

        public void LockState(bool block)
        {

        }

        private void OkButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The checkbox gives All or ListUser; below, a non-All line becomes ListLast if any
            // chosen id matches a LineList entry in state InOutLast, e.g. lines {3, 7} with entry
            // "7" InOutLast give ListLast.
            if (PART_ListCheckBox.IsEnabled)
            {
                if (PART_ListCheckBox.IsChecked == true) PeldavexLine.PeldavexLineDisplayType = (int)EPeldavexLineDisplayType.All;
                else PeldavexLine.PeldavexLineDisplayType = (int)EPeldavexLineDisplayType.ListUser;
            }
            else
                PeldavexLine.PeldavexLineDisplayType = (int)EPeldavexLineDisplayType.ListUser;

            PeldavexLine.ButtonName = NewPeldavexLine.ButtonName;

            PeldavexLine.LineList = NewPeldavexLine.LineList;

            if (PeldavexLine.PeldavexLineDisplayType != (int)EPeldavexLineDisplayType.All)
            {
                PeldavexLine.PeldavexLineDisplayType = (int)EPeldavexLineDisplayType.ListUser;

                // If the scan throws, for example because UpdateLineList was never called and
                // LineList is null, the type falls back to ListUser.
                try
                {
                    foreach (int id in PeldavexLine.LineList)
                    {
                        // LineParam.Id is a string, so each integer id is compared through
                        // ToString.
                        if (LineList.Any(l => l.Id == id.ToString() && l.State != null && l.State.Value == ELineParamState.InOutLast))
                        {
                            PeldavexLine.PeldavexLineDisplayType = (int)EPeldavexLineDisplayType.ListLast;
                            break;
                        }
                    }
                }
                catch
                {
                    PeldavexLine.PeldavexLineDisplayType = (int)EPeldavexLineDisplayType.ListUser;
                }
            }
            else PeldavexLine.PeldavexLineDisplayType = (int)EPeldavexLineDisplayType.All;

            // The event carries the original object, not the working copy.
            if (OnResult != null)
                OnResult(this, new DataEventArgs<PeldavexLine>(PeldavexLine));
        }

        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Hide();
        }

        private void PART_ButtonList_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clicks on elements whose DataContext is not a LineParam are ignored.
            var vm = (sender as System.Windows.FrameworkElement).DataContext as LineParam;

            if (vm != null)
                if (OnAddLine != null)
                    OnAddLine(this, new DataEventMultiArgs<PeldavexLine, LineParam>(NewPeldavexLine, vm));
        }

        public void UpdateLineList(ObservableCollection<LineParam> LineList)
        {
            this.LineList = LineList;
        }

        /// <summary>
        /// Raising NewPeldavexLine first makes bindings re-read the copy, whose lines an OnAddLine
        /// handler may have changed in place.
        /// </summary>
        public void UpdateLineUsed()
        {
            RaisePropertyChanged("NewPeldavexLine");

            try
            {
                // All is allowed by default; any chosen line whose entry is Out or InOutLast
                // forces ListUser, unchecks the box and disables it.
                PART_ListCheckBox.IsEnabled = true;

                foreach (int id in NewPeldavexLine.LineList)
                {
                    if (LineList.Any(l => l.Id == id.ToString() && l.State != null && (l.State.Value == ELineParamState.Out || l.State.Value == ELineParamState.InOutLast)))
                    {
                        PART_ListCheckBox.IsChecked = false;
                        PeldavexLineDisplayType = EPeldavexLineDisplayType.ListUser;
                        PART_ListCheckBox.IsEnabled = false;
                        break;
                    }
                }
            }
            catch
            {
                // When the scan fails, the copy's stored type decides: ListLast keeps the box
                // unchecked and disabled, any other type re-enables it and checks it only for All.
                if (NewPeldavexLine.PeldavexLineDisplayType != (int)EPeldavexLineDisplayType.ListLast)
                {
                    PART_ListCheckBox.IsChecked = NewPeldavexLine.PeldavexLineDisplayType == (int)EPeldavexLineDisplayType.All;
                    PeldavexLineDisplayType = (EPeldavexLineDisplayType)NewPeldavexLine.PeldavexLineDisplayType;
                    PART_ListCheckBox.IsEnabled = true;
                }
                else
                {
                    PART_ListCheckBox.IsEnabled = false;
                    PART_ListCheckBox.IsChecked = false;
                    PeldavexLineDisplayType = (EPeldavexLineDisplayType)NewPeldavexLine.PeldavexLineDisplayType;
                }
            }
        }
    }
}
