/*
 * Maps a call-state string to a control's visibility with the reverse logic of the other state
 * converters. A matching state hides the control instead of showing it. TRANSFERED, PARKON and
 * PARK_ST give Collapsed; anything else keeps a fallback that is Visible when a converter
 * parameter is present and Hidden otherwise. Without a parameter the result is therefore never
 * Visible.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace QualaZo.QualaZo_II.Tools
{
    public class InParkStateToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With no parameter, a state such as CONNECT returns Hidden, and PARKON returns
            // Collapsed.
            Visibility visibility = Visibility.Hidden;

            /*	MAKE_CALL,	ECHO,	NEW_CALL,	NEW_OC,	HOLD_ON,	HOLD_REJECT,	PROCEEDING,	ALERTING,	
                CONNECT,	CALL,	DISCONNECT,	RELEASE,	THREE_PTY,	TRANSFERED,	PARKON,	END_CALL,	EV_HOLD_RES,	_3PTY,	PARK_ST,	RESERVE_ST,	UNRESERVE_ST
            */

            if (parameter != null)
            {
                // Any non-null parameter, whatever its content, makes the control visible for
                // every state except the three collapsing ones.
                visibility = Visibility.Visible;
            }

            if (value != null)
            {
                // A non-string or empty value skips the switch and keeps the fallback.
                string state = value as string;
                if (!string.IsNullOrEmpty(state))
                {
                    // Case-sensitive exact match; unknown names keep the fallback.
                    switch (state)
                    {
                        case "MAKE_CALL":
                            {
                                break;
                            }
                        case "ECHO":
                            {
                                break;
                            }
                        case "NEW_CALL":
                            {
                                break;
                            }
                        case "NEW_OC":
                            {
                                break;
                            }
                        case "HOLD_ON":
                            {
                                break;
                            }
                        case "HOLD_REJECT":
                            {
                                break;
                            }
                        case "PROCEEDING":
                            {
                                break;
                            }
                        case "ALERTING":
                            {
                                break;
                            }
                        case "CONNECT":
                            {
                                break;
                            }
                        case "CALL":
                            {
                                break;
                            }
                        case "DISCONNECT":
                            {
                                break;
                            }
                        case "RELEASE":
                            {
                                break;
                            }
                        case "THREE_PTY":
                            {
                                break;
                            }
                        case "TRANSFERED":
                            {
                                // TRANSFERED, PARKON and PARK_ST are the only states that collapse
                                // the control, and they do so with or without a parameter.
                                visibility = Visibility.Collapsed;
                                break;
                            }
                        case "PARKON":
                            {
                                visibility = Visibility.Collapsed;
                                break;
                            }
                        case "END_CALL":
                            {
                                break;
                            }
                        case "EV_HOLD_RES":
                            {
                                break;
                            }
                        case "_3PTY":
                            {
                                break;
                            }
                        case "PARK_ST":
                            {
                                visibility = Visibility.Collapsed;
                                break;
                            }
                        case "RESERVE_ST":
                            {
                                break;
                            }
                        case "UNRESERVE_ST":
                            {
                                break;
                            }
                    }
                }
            }
            return visibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way conversion is supported.
            throw new NotSupportedException();
        }

        #endregion
    }
}
