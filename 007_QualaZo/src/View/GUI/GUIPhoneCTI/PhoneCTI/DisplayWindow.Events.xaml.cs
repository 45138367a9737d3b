/*
 * Declares the events this partial window class exposes for video position, property changes,
 * contact clicks, conference membership and dialing. Each event carries its data in DataEventArgs
 * or DataEventMultiArgs wrappers, while signal-only events such as conference begin and removing
 * all parts use plain EventArgs.
 */
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi.PhoneCTI;
using System;
using System.ComponentModel;


namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    /// <summary>
    /// Interaction logic for DisplayWindow.xaml
    /// </summary>
    public partial class DisplayWindow : SpecialWindow, IDisplayWindow
    {
        public event EventHandler<DataEventMultiArgs<int, int>> OnVideoPositionChange;

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The first argument is a nullable DoubleClickAction, so handlers must accept a click that
        /// carries the contact with no action value.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<DoubleClickAction?, SeldaRix.Data.Contact>> OnContactClicking;

        public event EventHandler<DataEventMultiArgs<ContactsListItem, bool>> OnContactRemoveFromConference;

        public event EventHandler OnUpdateDatabaseContactsRequest;

        public event EventHandler OnConferenceBegin;

        public event EventHandler RemoveAllConferenceParts;

        public event EventHandler<DataEventArgs<bool>> OnConferenceRingOut;

        public event EventHandler<DataEventMultiArgs<ContactsListItem, bool>> OnContactAcusticChange;

        public event EventHandler<DataEventArgs<ContactsListItem>> OnContactNumberChange;

        public event EventHandler<DataEventArgs<SeldaRix.Data.Contact>> OnDialConferenceMember;

        #endregion
    }
}
