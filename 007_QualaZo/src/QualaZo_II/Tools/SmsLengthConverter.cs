/*
 * Multi-value converter for a message window that returns, depending on the converter parameter,
 * the character counter text, whether sending is enabled, or whether the text spans more than one
 * SMS part. Convert reads the SMS text, message text, selected tab index and an optional
 * CallWindowItem from values. It forces false for certain SMS cases and otherwise delegates to
 * GetSmsLength. Both methods also write MaxContentLength and IsSendMsgEnabled back to the
 * CallWindowItem.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

using Galrolia.Localization;
using QualaZo.Model.Communication.Protocols.Ctip2;
using SeldaRix.Data;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.Controller.ViewController.Commands;

namespace QualaZo.QualaZo_II.Tools
{
    class SmsLengthConverter : IMultiValueConverter
    {
        /// <summary>
        /// Tab 0 is a message with a 3000-character limit. Tab 1 is an SMS with a limit of 70 when
        /// the text contains Polish characters and 160 otherwise. With any other index, msgContent
        /// stays null and the length stays 0.
        /// </summary>
        public static object GetSmsLength(string smsContent_, string messageContent, int? selectedTabIndex, object parameter, CallWindowItem cli)
        {
            AppUser _user = ( cli != null && cli.AppUser != null) ? cli.AppUser : null;
            int contentLength = 0;
            int remainingCharacters =0;
            int maxContentLength = 160;
            string returnValue = "";
            object returnObj;
            int contentLengthLong = 0;
            string msgContent = null;
            EMsgWndRequestType? tab = null;


            if (selectedTabIndex == 0)
            {
                tab = EMsgWndRequestType.Message;
                msgContent = messageContent;
                maxContentLength = 3000;
            }
            else if (selectedTabIndex == 1)
            {
                tab = EMsgWndRequestType.Sms;
                msgContent = smsContent_;
                maxContentLength = msgContent.ContainsPolishCharacter() ? 70 : 160;
            }
            if (selectedTabIndex.HasValue && cli != null)
                cli.MaxContentLength = maxContentLength;

            if (msgContent != null)
            {
                contentLength = msgContent.Length;
 
                // For SMS the newline count returned by GetNewLineNumber is subtracted from the
                // length; for messages it is added.
                if (tab != null && tab == EMsgWndRequestType.Sms)
                {
                    contentLength -= msgContent.GetNewLineNumber();
                }
                else
                {
                    contentLength += msgContent.GetNewLineNumber();
                }
                // The part count is (length - 1) / limit + 1, so 200 characters at 160 gives 199 /
                // 160 + 1 = 2. An empty text gives -1 / 160 + 1 = 1, because integer division
                // truncates toward zero.
                if (((contentLength - 1) / maxContentLength + 1) > 1 && _user!=null && _user.LongSMSAllowed)
                {
                    // Multi-part SMS uses 153 characters per part, or 67 with Polish characters.
                    // For 200 characters: 200 % 153 = 47, so 106 remain, and (199 / 153) + 1 = 2
                    // parts, shown as "106/2".
                    maxContentLength = (msgContent.ContainsPolishCharacter()) ? 67 : 153;
                    remainingCharacters =  maxContentLength - (contentLength % maxContentLength == 0 ? maxContentLength : contentLength % maxContentLength);

                }
                else
                {
                    // At an exact multiple the whole length is subtracted, so 160 characters
                    // leaves 0 and an empty text leaves the full limit of 160.
                    remainingCharacters = maxContentLength - (contentLength % maxContentLength == 0 ? contentLength : contentLength % maxContentLength);
                }

                contentLengthLong = (contentLength - 1) / maxContentLength + 1;  
            }
            if (_user != null )
            {
                if (!_user.LongSMSAllowed)
                {
                    // Without long-SMS permission the counter is simply the limit minus the
                    // length, and it goes negative once the text is too long.
                    returnValue = string.Format(I18N._("{0}"), ((maxContentLength - contentLength)));
                }
                else
                {
                    returnValue = remainingCharacters.ToString() + "/" + contentLengthLong.ToString();
                }
            }
            else
            {
                returnValue = string.Format(I18N._("{0}"), ((maxContentLength - contentLength)));

            }

            if (parameter != null && parameter.ToString().ToLower() == "isenabled")
            {
                // Enabled only when the text is non-empty after trailing CR/LF are trimmed. A null
                // msgContent throws here, and Convert's empty catch then leaves its result null.
                returnObj = (msgContent.TrimEnd('\r', '\n').Length >= 1);
                if (cli != null)
                {
                    if (_user != null)
                    {
                        if (!_user.LongSMSAllowed)
                        {
                            // When long SMS is not allowed, sending is disabled as soon as the
                            // length exceeds the single-part limit.
                            if ((maxContentLength - contentLength) < 0)
                            {
                                cli.IsSendMsgEnabled = false;
                                returnObj = false;
                            }
                            else
                            {
                                cli.IsSendMsgEnabled = Equals(returnObj, true);
                            }
                        }
                        else
                        {
                            cli.IsSendMsgEnabled = Equals(returnObj, true);
                        }
                    }
                    else
                    {
                        cli.IsSendMsgEnabled = Equals(returnObj, true);
                    }
                }
            }
            else if (parameter != null && parameter.ToString().ToLower() == "istoolongsms")
            {
                returnObj = (contentLengthLong > 1);
            }
            else
            {
                returnObj = returnValue;
            }
            return returnObj;
        }

        public object Convert(object[] values, Type targetType, object parameter,
            CultureInfo culture)
        {
            // The CallWindowItem is optional; the values array needs more than three items for it
            // to be read.
            CallWindowItem tmp = values.Count() > 3 ? values[3] as CallWindowItem: null;
            object returnObj = null;
            string[] szCompare = ProtocolCtip2.PBXSerialNumber.Split('.');
            
            // && binds tighter than ||. The first clause disables sending for an SMS when the
            // user's SMSAccess is not Enabled, and only applies to the "isenabled" parameter. The
            // second clause applies for any parameter: an SMS to a selected number shorter than 7
            // characters when the first dot-separated part of PBXSerialNumber is below 6 or the
            // second is below 21. For example, "5.30" matches because 5 < 6.
            if (parameter != null && parameter.ToString().ToLower() == "isenabled" && tmp!=null && tmp.ReqType==EMsgWndRequestType.Sms && tmp.Item!=null && tmp.AppUser!=null &&  tmp.AppUser.SMSAccess!=ESMSAccess.Enabled
                || (tmp != null && tmp.ReqType == EMsgWndRequestType.Sms  && tmp.SelectedSmsPhone!=null && tmp.SelectedSmsPhone.Number.Length < 7 && szCompare != null && (System.Convert.ToInt32(szCompare[0]) < 6 || System.Convert.ToInt32(szCompare[1]) < 21) ))
            {
                if(tmp !=null)
                    tmp.IsSendMsgEnabled = Equals(1,true);
                returnObj = false;
            }

            if (returnObj == null)
            {
                string smsContent_ = values[0] as string;
                string messageContent = values[1] as string;

                try
                {
                    returnObj = GetSmsLength(smsContent_, messageContent, values[2] as int?, parameter, tmp);
                }
                catch 
                {   }
            }

            // An unfinished conference forces false for every parameter, overriding the counter
            // text too.
            if (tmp != null && tmp.IsConference && !tmp.IsConferenceComplete)
            {
                returnObj = false;
            }
            return returnObj;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
