/*
 * Multi-binding converter that takes a Communicator collection at index 0 and an optional
 * CallWindowItem at index 1. It returns a Visibility or a bool, chosen by the converter parameter.
 * It counts XMPP communicators, but only when XMPP accounts are configured in the settings, and it
 * always counts AppUser communicators. A positive count, or a conference call window, marks
 * communicators as available. An unknown parameter returns null.
 */
using SeldaRix.Data;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    class CommunicatorsToBoolConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            CallWindowItem callWindow = null;
            // Index 1 is optional. A missing or non-CallWindowItem value leaves callWindow null.
            if (values.Count() > 1)
            {
                if (values[1] is CallWindowItem)
                {
                    callWindow = values[1] as CallWindowItem;
                }
            }
            int commAvailable = 0;
            bool appUserCommunicatorVisible = false;
            ObservableCollection<Communicator> commsCollection = values[0] is ObservableCollection<Communicator> ? values[0] as ObservableCollection<Communicator> : null;
            if (commsCollection != null)
            {
                // XMPP communicators count only when the settings hold at least one XMPP account.
                if (Properties.GalroliaSettings.Default.XMPPAccounts != null && Properties.GalroliaSettings.Default.XMPPAccounts.Accounts != null && Properties.GalroliaSettings.Default.XMPPAccounts.Accounts.Count > 0)
                {
                    List<Communicator> xmppCommsCol = commsCollection.Where(z => z.Typ == CommunicatorType.XMPP).ToList();
                    if (xmppCommsCol.Count() > 0)
                    {
                        List<Communicator> xxx = commsCollection.Where(z => z.Typ == CommunicatorType.XMPP).ToList();
                        commAvailable = commAvailable + xxx.Count();
                    }
                }

                // AppUser communicators are counted without the settings check.
                List<Communicator> appUsrCommsCol = commsCollection.Where(z => z.Typ == CommunicatorType.AppUser).ToList();
                if (appUsrCommsCol.Count > 0)
                {
                    appUserCommunicatorVisible = true;
                    if (commsCollection != null)
                    {
                        List<Communicator> yyy = commsCollection.Where(z => z.Typ == CommunicatorType.AppUser).ToList();
                        commAvailable = commAvailable + yyy.Count();
                    }
                }
                // This overwrites the earlier assignment, so availability means at least one
                // counted communicator. For example, two XMPP communicators with no configured
                // accounts and no AppUser ones give count 0 and false.
                appUserCommunicatorVisible = commAvailable > 0;


            }

            // A conference forces availability even when the collection is null or empty.
            if (callWindow != null && callWindow.IsConference)
            {
                appUserCommunicatorVisible = true;
            }

            // The default mode applies when the parameter is null or empty. Parameter strings must
            // match these literals exactly, including their spelling.
            string mode = "areCommunicatorsAvailabe";
            if (parameter != null && !String.IsNullOrEmpty(parameter.ToString()))
                mode = parameter.ToString();

            if (mode == "checkCommunicatorsVisibility")
            {
                if (commsCollection == null)
                    return Visibility.Collapsed;

                if (Properties.GalroliaSettings.Default.XMPPAccounts == null || Properties.GalroliaSettings.Default.XMPPAccounts.Accounts == null || Properties.GalroliaSettings.Default.XMPPAccounts.Accounts.Count <= 0)
                {
                    return Visibility.Collapsed;
                }
                // The selector is shown only when there are two or more communicators and XMPP
                // accounts are configured.
                if (commsCollection.Count == 1)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
            else if (mode == "areCommunicatorsAvailabe")
            {
                if (appUserCommunicatorVisible)
                {
                    // When communicators are available, the result is true unless the call window
                    // holds an app-user contact.
                    return (callWindow != null && callWindow.Item is Contact) ? (callWindow.Item as Contact).IsAppUserContact == false : true;
                }
                else
                {
                    return false;
                }
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
