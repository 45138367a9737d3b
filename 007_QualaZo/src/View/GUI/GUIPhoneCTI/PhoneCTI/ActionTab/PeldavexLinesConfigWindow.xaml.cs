/*
 * Shows a reusable window that lists the configured peldavex lines for WPF binding and passes add,
 * edit and delete requests on to event subscribers instead of changing the lines itself.
 * ReloadPeldavexLines reads the lines from application settings, adding a default entry when none
 * exist, and publishes them through LiniePeldavex with a property-change notification. Closing the
 * window only hides it, so the same instance can be shown again through ShowWindow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.ViewApi;
using QualaZo.Properties;
using SeldaRix.Data;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Interaction logic for PeldavexLinesConfigWindow.xaml
    /// </summary>
    public partial class PeldavexLinesConfigWindow : Special.SpecialWindow, ViewApi.IPeldavexLinesConfigWindow, INotifyPropertyChanged
    {
        #region Variables

        /// <summary>
        /// Backing list for the binding; ReloadPeldavexLines replaces it as a whole, and only that
        /// replacement raises a notification.
        /// </summary>
        private List<PeldavexLine> liniePeldavex;

        /// <summary>
        /// Zmienna informująca nas o wybranym elemencie listy
        /// </summary>
        private PeldavexLine selectedPeldavexLine;

        #region Events

        /// <summary>
        /// Each of these events is raised only when it has a subscriber; with none, the matching
        /// button does nothing.
        /// </summary>
        public event EventHandler<DataEventArgs<PeldavexLine>> OnPeldavexLineEdit;
        public event EventHandler<DataEventArgs<PeldavexLine>> OnPeldavexLineDelete;
        public event EventHandler<DataEventArgs<PeldavexLine>> OnPeldavexLineAdd;

        /// <summary>
        /// Holds the PropertyChanged subscribers, which the explicit accessors on PropertyChanged
        /// add and remove.
        /// </summary>
        private event PropertyChangedEventHandler _propertyHandler;

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Linie peldavex udostępniane do widoku
        /// </summary>
        public List<PeldavexLine> LiniePeldavex
        {
            get { return liniePeldavex; }
            set
            {
                // The notification fires only when a different list is assigned; adding to or
                // removing from the current list raises nothing.
                if (liniePeldavex != value)
                {
                    liniePeldavex = value;
                    RaisePropertyChanged("LiniePeldavex");
                }
            }
        }

        /// <summary>
        /// Zmienna mówiąca o tym, która linia peldavex jest aktualnie zaznaczona na liście
        /// </summary>
        public PeldavexLine SelectedPeldavexLine
        {
            get { return selectedPeldavexLine; }
            set
            {
                if (selectedPeldavexLine != value)
                {
                    selectedPeldavexLine = value;
                    RaisePropertyChanged("SelectedPeldavexLine");
                }
            }
        }

        #endregion

        #region Constructors

        public PeldavexLinesConfigWindow()
        {
            InitializeComponent();
            // Every close request goes through this handler, which keeps the window alive for
            // later reuse.
            Closing += (LinesWindow_Closing);
        }

        #endregion

        #region Fired methods

        void LinesWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            HideWindow();
            // Cancelling the close leaves the window hidden rather than disposed, so ShowWindow
            // can show it again.
            e.Cancel = true;
        }

        #endregion

        #region Other methods

        public void HideWindow()
        {
            Hide();
        }

        public void ShowWindow()
        {
            Show();
            // Keeps the window above other windows after it is shown.
            Topmost = true;
        }

        public void ReloadPeldavexLines()
        {
            // The default entry is created only when the settings hold no peldavex lines at all.
            // ForceSave makes sure this generated entry gets written to the settings.
            if (GalroliaSettings.Default.PeldavexLines == null)
            {
                GalroliaSettings.Default.PeldavexLines = new SeldaRix.Data.PeldavexLines();
                GalroliaSettings.Default.PeldavexLines.PeldavexLinesCollection.Add(new SeldaRix.Data.PeldavexLine()
                {
                    PeldavexLineDisplayType = 0,
                    BusyChannels = 0,
                    ButtonName = Galrolia.Localization.I18N._("Own number"),
                    Id = 0,
                    InducedChannels = 0,
                });
                // The default entry's LineList gets a single value, 0.
                GalroliaSettings.Default.PeldavexLines.PeldavexLinesCollection[0].LineList.Add(0);
                GalroliaSettings.Default.ForceSave = true;
            }
            // Assigning null first raises a notification with an empty value before the new list
            // arrives.
            LiniePeldavex = null;
            // Only entries with Id above 0 are shown, so the default Id 0 entry stays hidden; for
            // example, stored Ids 0, 3 and 5 give a list holding 3 and 5.
            LiniePeldavex = (GalroliaSettings.Default.PeldavexLines.PeldavexLinesCollection.Where(c => c.Id > 0 && c.Id != null)).ToList();
        }

        #endregion

        #region Property methods

        /// <summary>
        /// Dodaje delegowane wywołanie zdarzenia RaisePropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyHandler += value; }
            remove { _propertyHandler -= value; }
        }

        /// <summary>
        /// Wysyła informację o zmianie wartości właściwości <property>
        /// </summary>
        public void RaisePropertyChanged(string property)
        {
            if (_propertyHandler != null)
                _propertyHandler(this, new PropertyChangedEventArgs(property));
        }

        #endregion

        /// <summary>
        /// Usuwa linie peldavex
        /// </summary>
        private void PART_RemoveLineBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OnPeldavexLineDelete != null)
            {
                // SelectedPeldavexLine is passed as it is, so the subscriber gets null when no row
                // is selected.
                OnPeldavexLineDelete(this, new DataEventArgs<PeldavexLine>(SelectedPeldavexLine));
            }
        }

        /// <summary>
        /// Dodaje linię peldavex
        /// </summary>
        private void PART_AddLineBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OnPeldavexLineAdd != null)
            {
                // A new, empty line goes to the subscriber; this window does not add it to
                // LiniePeldavex.
                PeldavexLine peldavexLineToBeAdded = new PeldavexLine();
                OnPeldavexLineAdd(this, new DataEventArgs<PeldavexLine>(peldavexLineToBeAdded));
            }
        }

        /// <summary>
        /// Edytuje linię peldavex
        /// </summary>
        private void PART_EditLineBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OnPeldavexLineEdit != null)
            {
                // Stays null when nothing is selected, and the event is still raised with that
                // null.
                PeldavexLine peldavexLineToBeEdited = null;
                if (SelectedPeldavexLine != null)
                {
                    peldavexLineToBeEdited = SelectedPeldavexLine;
                }
                OnPeldavexLineEdit(this, new DataEventArgs<PeldavexLine>(peldavexLineToBeEdited));
            }
        }
    }
}
