using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using System.Windows.Media;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Extensions the call, display, tray and browser windows call on framework types.
    /// </summary>
    public static class ViewExtensions
    {
        /// <summary>
        /// Starts the interval again from now, whether the timer was running or not.
        /// </summary>
        public static void Restart(this Timer timer)
        {
            timer.Stop();
            timer.Start();
        }

        /// <summary>
        /// Shows the given HTML text as the browser's document.
        /// </summary>
        public static void LoadHtml(this WebBrowser browser, string html)
        {
            browser.DocumentText = html ?? string.Empty;
        }

        public static void LoadSite(this WebBrowser browser, string url)
        {
            browser.Navigate(url);
        }

        /// <summary>
        /// Opens the browser's own find dialog, the one Ctrl+F opens.
        /// </summary>
        public static void ShowFindDialog(this WebBrowser browser)
        {
            browser.Focus();
            SendKeys.SendWait("^f");
        }

        /// <summary>
        /// The number as compared between tabs: with trim, without surrounding blanks; with
        /// dialChars, only digits and + * # are kept, so "+48 (12) 345-67" gives "+481234567".
        /// Null stays null.
        /// </summary>
        public static string FormatPhone(this string number, bool trim, bool dialChars)
        {
            if (number == null)
            {
                return null;
            }
            if (trim)
            {
                number = number.Trim();
            }
            if (dialChars)
            {
                number = new string(number.Where(c => char.IsDigit(c) || c == '+' || c == '*' || c == '#').ToArray());
            }
            return number;
        }

        /// <summary>
        /// Presses the button as a click would: its Click handlers and its command run.
        /// </summary>
        public static void Press(this System.Windows.Controls.Button button)
        {
            IInvokeProvider invoke = new ButtonAutomationPeer(button).GetPattern(PatternInterface.Invoke) as IInvokeProvider;
            invoke.Invoke();
        }

        /// <summary>
        /// The element and every element below it in the visual tree that is of the given type,
        /// parents before children.
        /// </summary>
        public static IEnumerable<object> FindDescendantsAndSelf(this DependencyObject element, Type type)
        {
            if (type.IsInstanceOfType(element))
            {
                yield return element;
            }
            if (element is Visual)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
                {
                    foreach (object descendant in VisualTreeHelper.GetChild(element, i).FindDescendantsAndSelf(type))
                    {
                        yield return descendant;
                    }
                }
            }
        }
    }
}
