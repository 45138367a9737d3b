/*
 * Maps a call-state string to a control's visibility. The control is Visible only for CONNECT,
 * CALL and THREE_PTY. Every other input keeps a fallback, which is Hidden, or Collapsed when a
 * converter parameter is present.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace QualaZo.QualaZo_II.Tools
{
    public class ParkStateToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Hidden keeps layout space; it is the result when no parameter is given and the state
            // does not match.
            Visibility visibility = Visibility.Hidden;

            /*	MAKE_CALL,	ECHO,	NEW_CALL,	NEW_OC,	HOLD_ON,	HOLD_REJECT,	PROCEEDING,	ALERTING,	
                CONNECT,	CALL,	DISCONNECT,	RELEASE,	THREE_PTY,	TRANSFERED,	PARKON,	END_CALL,	EV_HOLD_RES,	_3PTY,	PARK_ST,	RESERVE_ST,	UNRESERVE_ST
            */

            if (parameter != null)
            {
                // Any non-null parameter makes the fallback Collapsed, whatever its content.
                visibility = Visibility.Collapsed;
            }


            if (value != null)
            {
                // Non-string or empty values leave the fallback unchanged.
                string state = value as string;
                if (!string.IsNullOrEmpty(state))
                {
                    // Case-sensitive exact match; names not listed, such as lowercase variants,
                    // keep the fallback.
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
                                // Unlike the hold converter, NEW_CALL and NEW_OC do not show the
                                // control here; only these connected states do.
                                visibility = Visibility.Visible;
                                break;
                            }
                        case "CALL":
                            {
                                visibility = Visibility.Visible;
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
                                // THREE_PTY shows the control, while the separately named _3PTY
                                // keeps the fallback.
                                visibility = Visibility.Visible;
                                break;
                            }
                        case "TRANSFERED":
                            {
                                break;
                            }
                        case "PARKON":
                            {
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
            // Converting back is not supported.
            throw new NotSupportedException();
        }

        #endregion
    }
}
