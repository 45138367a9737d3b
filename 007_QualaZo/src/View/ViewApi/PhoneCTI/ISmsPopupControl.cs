/*
 * Popup contract that collects SmsLogItem entries through Add and offers tray and window commands
 * to callers. Its events carry requests outward, and OnShowCallWindow passes the SmsLogItem
 * collection together with an int.
 */
using System;
using System.Collections.ObjectModel;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;
using SeldaRix.Data.History;

namespace QualaZo.View.ViewApi.PhoneCTI
{
    public interface ISmsPopupControl : IWPFControl, IUIControl
    {
        AppUser AppUser
        {
            get;
            set;
        }
        bool IsCallWindVisible { get; set; }
        void Add(SmsLogItem item);
        void RestoreFromTray();
        void CloseWindow();
        void DoOnSMS();
        void DoOnSMSStop();
        void ShowCallWindowFromTray();

        event EventHandler<DataEventMultiArgs<ObservableCollection<SmsLogItem>, int>> OnShowCallWindow;
        event EventHandler OnSMSTrayClick;
        event EventHandler OnSaveDatabase;
        event EventHandler OnBRBAvailable;
    }
}
