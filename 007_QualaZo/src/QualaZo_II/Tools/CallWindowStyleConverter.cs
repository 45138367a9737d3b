/*
 * Turns a call window item, the current route state and a call state into one property value for a
 * call window control, chosen by a converter parameter such as "RedHandset_IsEnabled". Convert
 * unpacks the three bound values, parses the user's terminal type and decides whether the contact
 * takes part in the route. It then hands the component name to GetIsEnabled, GetVisibility or
 * GetText, according to the keyword in the parameter. The same keyword decides whether the result
 * is a bool, a Visibility or a string; without a user or call state the defaults false, Hidden and
 * "" come back.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using QualaZo.Model.CallsState;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using SeldaRix.Data;

namespace QualaZo.QualaZo_II.Tools
{
    internal class CallWindowStyleConverter : IMultiValueConverter
    {
        /// <summary>
        /// Component names are compared with the first '_'-separated token of the converter
        /// parameter.
        /// </summary>
        const string GREEN_HANDSET = "GreenHandset";
        const string RED_HANDSET = "RedHandset";
        const string TRANSFER_BTN = "TransferBtn";
        const string NUMBER_LABEL = "NumberLabel";
        const string TIME_LABEL = "TimeLabel";
        const string ERROR_LABEL = "ErrorLabel";
        const string CALL_DIR_LABEL = "CallDirLabel";

        /// <summary>
        /// Keywords that may appear anywhere in the split parameter; they choose which property is
        /// computed and so the runtime type of the result.
        /// </summary>
        const string IS_ENABLED = "IsEnabled";
        const string VISIBILITY = "Visibility";
        const string TEXT = "Text";

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The type test makes any other item type give a null contact, which leaves appUser
            // null and sends Convert straight to the default values.
            Contact contact = values[0] is CallWindowItem ? (values[0] as CallWindowItem).Item as Contact : null;
            RouteState routeState = values[1] as RouteState;
            // A boxed value that is not a CallStates gives null here, and that also leads to the
            // defaults.
            CallStates? callState = values[2] as CallStates?;
            AppUser appUser = contact?.AppUser;

            object result = null;

            // Default values
            string initiatorComment = "";
            // The empty-string defaults stay in place when no route state is bound, so a contact
            // whose Comment and Number are both empty still counts as a party in that case.
            string initiatorNumber = "";
            string destinatorComment = "";
            string destinatorNumber = "";

            bool isEnabled = false;
            Visibility visibility = Visibility.Hidden;
            string text = "";

            // For example, "GreenHandset_IsEnabled" splits into ["GreenHandset", "IsEnabled"],
            // where element 0 names the component and the other element picks the property.
            string[] parameters = (parameter is string) ? ((string)parameter).Split(new char[] { '_' }) : null;

            ETerminalType? terminalType = null;

            bool isCalledContact = false;

            if (appUser != null && callState != null)
            {
                if (routeState != null)
                {
                    initiatorComment = routeState.Initiator != null ? routeState.Initiator.Comment : "";
                    initiatorNumber = routeState.Initiator != null ? routeState.Initiator.Number : "";
                    destinatorComment = routeState.Destination != null ? routeState.Destination.Comment : "";
                    destinatorNumber = routeState.Destination != null ? routeState.Destination.Number : "";
                }

                if (appUser.TerminalType != null)
                    terminalType = Enum.IsDefined(typeof(ETerminalType), appUser.TerminalType) ? (ETerminalType?)(ETerminalType)Enum.Parse(typeof(ETerminalType), appUser.TerminalType) : null;

                // The contact is a party when its Comment matches either end's comment and its
                // Number matches either end's number, or when exactly one of its phones matches
                // either end's number. If two phones both match, that second test fails because
                // the count is 2.
                isCalledContact = ((contact.Comment == initiatorComment || contact.Comment == destinatorComment) &&
                                   (contact.Number == initiatorNumber || contact.Number == destinatorNumber)) ||
                                   (contact.Phones.Where(phone => phone.Number == initiatorNumber || phone.Number == destinatorNumber).Count() == 1);

                // Checked in the order IsEnabled, Visibility, Text, so only the first keyword
                // found is computed.
                if (parameters.Contains(IS_ENABLED))
                {
                    isEnabled = GetIsEnabled(parameters[0], callState, terminalType, isCalledContact);
                }
                else if (parameters.Contains(VISIBILITY))
                {
                    visibility = GetVisibility(parameters[0], callState, terminalType, isCalledContact);
                }
                else if (parameters.Contains(TEXT))
                {
                    text = GetText(parameters[0], callState, terminalType, isCalledContact);
                }
            }

            // The keyword is tested again outside the guard, so the defaults set above are
            // returned when the user or call state is missing. A parameter without any keyword
            // returns null.
            if (parameters.Contains(IS_ENABLED))
            {
                result = isEnabled;
            }
            else if (parameters.Contains(VISIBILITY))
            {
                result = visibility;
            }
            else if (parameters.Contains(TEXT))
            {
                result = text;
            }

            return result;
        }

        /// <summary>
        /// Reverse conversion produces no values.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #region Private methods

        /// <summary>
        /// Only the two handset names are ever matched here, so every other component name gets
        /// false for every state. With an active call (handset up, connected or outgoing), the
        /// green handset is enabled only for contacts outside the route and the red handset only
        /// for parties to it.
        /// </summary>
        private bool GetIsEnabled(string componentName, CallStates? callState, ETerminalType? terminalType, bool isCalledContact)
        {
            bool isEnabled = false;

            if (callState != null)
            {
                switch (callState)
                {
                    case CallStates.HandsetUp:
                    case CallStates.Connected:
                    case CallStates.Outgoing_Procceding:
                        if (componentName == GREEN_HANDSET)
                        {
                            isEnabled = !isCalledContact;
                        }
                        else if (componentName == RED_HANDSET)
                        {
                            isEnabled = isCalledContact;
                        }
                        break;

                    case CallStates.Incomming:
                        if (componentName == GREEN_HANDSET)
                        {
                            // Enabled only when the terminal type is known, the contact is a party
                            // and the type is not Sub. For example, a Sub terminal receiving an
                            // incoming call to this contact gets false.
                            isEnabled = terminalType.HasValue && isCalledContact ? 
                                (terminalType.Value != ETerminalType.Sub || !terminalType.HasValue) : 
                                false;
                        }
                        else if (componentName == RED_HANDSET)
                        {
                            isEnabled = isCalledContact;
                        }
                        break;

                    // When idle or after a call ends, the green handset is enabled and the red one
                    // disabled, whether or not the contact is a party.
                    case CallStates.HandsetDown:
                        if (componentName == GREEN_HANDSET)
                        {
                            isEnabled = true;
                        }
                        else if (componentName == RED_HANDSET)
                        {
                            isEnabled = false;
                        }
                        break;

                    // Parked states leave every component disabled.
                    case CallStates.Parked:
                    case CallStates.EndParkedCall:
                        break;

                    case CallStates.Error:
                        if (componentName == RED_HANDSET || componentName == GREEN_HANDSET)
                        {
                            isEnabled = false;
                        }
                        break;

                    case CallStates.EndCall:
                        if (componentName == RED_HANDSET)
                        {
                            isEnabled = false;
                        }
                        else if (componentName == GREEN_HANDSET)
                        {
                            isEnabled = true;
                        }
                        break;
                }
            }

            return isEnabled;
        }

        /// <summary>
        /// Only parties to the route can get Visible. For the four active states (connected,
        /// handset up, outgoing, incoming), the number, time and error labels become Visible. Every
        /// other state and component stays Hidden, which keeps its layout space.
        /// </summary>
        private Visibility GetVisibility(string componentName, CallStates? callState, ETerminalType? terminalType, bool isCalledContact)
        {
            Visibility visibility = Visibility.Hidden;

            if (isCalledContact)
            {
                switch (callState)
                {
                    case CallStates.Connected:
                        // The empty handset branches keep both handsets at the Hidden default.
                        if (componentName == GREEN_HANDSET) { }
                        else if (componentName == RED_HANDSET) { }
                        else if (componentName == NUMBER_LABEL)
                            visibility = Visibility.Visible;
                        else if (componentName == TIME_LABEL)
                            visibility = Visibility.Visible;
                        else if (componentName == ERROR_LABEL)
                            visibility = Visibility.Visible;
                        break;

                    case CallStates.HandsetUp:
                    case CallStates.Outgoing_Procceding:
                        if (componentName == GREEN_HANDSET) { }
                        else if (componentName == RED_HANDSET) { }
                        else if (componentName == NUMBER_LABEL)
                            visibility = Visibility.Visible;
                        else if (componentName == TIME_LABEL)
                            visibility = Visibility.Visible;
                        else if (componentName == ERROR_LABEL)
                            visibility = Visibility.Visible;
                        break;

                    case CallStates.Incomming:
                        if (componentName == GREEN_HANDSET) { }
                        else if (componentName == RED_HANDSET) { }
                        else if (componentName == NUMBER_LABEL)
                            visibility = Visibility.Visible;
                        else if (componentName == TIME_LABEL)
                            visibility = Visibility.Visible;
                        else if (componentName == ERROR_LABEL)
                            visibility = Visibility.Visible;
                        break;

                    // These explicit Hidden assignments give the same value as the default.
                    case CallStates.HandsetDown:
                        if (componentName == GREEN_HANDSET) { }
                        else if (componentName == RED_HANDSET) { }
                        else if (componentName == NUMBER_LABEL)
                            visibility = Visibility.Hidden;
                        else if (componentName == TIME_LABEL)
                            visibility = Visibility.Hidden;
                        else if (componentName == ERROR_LABEL)
                            visibility = Visibility.Hidden;
                        break;

                    case CallStates.Parked:
                    case CallStates.EndParkedCall:
                        break;

                    case CallStates.Error:
                        if (componentName == GREEN_HANDSET) { }
                        else if (componentName == RED_HANDSET) { }
                        else if (componentName == NUMBER_LABEL)
                            visibility = Visibility.Hidden;
                        else if (componentName == TIME_LABEL)
                            visibility = Visibility.Hidden;
                        else if (componentName == ERROR_LABEL)
                            visibility = Visibility.Hidden;
                        break;

                    case CallStates.EndCall:
                        break;
                }
            }

            return visibility;
        }

        /// <summary>
        /// Only CALL_DIR_LABEL receives text, and only for parties to the route. The text is
        /// localized through I18N; every other case gives "".
        /// </summary>
        private string GetText(string componentName, CallStates? callState, ETerminalType? terminalType, bool isCalledContact)
        {
            string text = "";

            if (isCalledContact)
            {
                switch (callState)
                {
                    case CallStates.HandsetUp:
                        if (componentName == CALL_DIR_LABEL)
                            text = Galrolia.Localization.I18N._("Handset Up");
                        break;

                    case CallStates.Connected:
                        if (componentName == CALL_DIR_LABEL)
                            text = Galrolia.Localization.I18N._("Connected With");
                        break;

                    case CallStates.Outgoing_Procceding:
                        if (componentName == CALL_DIR_LABEL)
                            text = Galrolia.Localization.I18N._("Outgoing Call");
                        break;

                    case CallStates.Incomming:
                        if (componentName == CALL_DIR_LABEL)
                            text = Galrolia.Localization.I18N._("Incoming Call");
                        break;

                    case CallStates.HandsetDown:
                        break;

                    case CallStates.Parked:
                        break;

                    case CallStates.EndParkedCall:
                        break;

                    // An error state shows the same label as an outgoing call.
                    case CallStates.Error:
                        if (componentName == CALL_DIR_LABEL)
                            text = Galrolia.Localization.I18N._("Outgoing Call");
                        break;

                    case CallStates.EndCall:
                        break;
                }
            }

            return text;
        }

        #endregion
    }
}
