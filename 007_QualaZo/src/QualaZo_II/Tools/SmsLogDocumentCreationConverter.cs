/*
 * Builds an HTML page listing the message history of one contact or of one conference, and exposes
 * it through a one-way WPF multi-value converter. A static constructor runs once. It loads icons
 * from the application's resources and saves them as hidden PNG files in the temp folder, so the
 * generated markup can point to them by file path. GenerateDocument takes its messages from a
 * Contact's SmsLog or from a conference ID filtered out of an AppUser's history, and works out the
 * first day to show. It then writes a header row for each log item and a nested table for each
 * content entry. CompareItemsByDate orders items on the conference path, and Convert calls the
 * contact overload with no date, which limits the output to today's entries.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Galrolia.Localization;
using QualaZo.QualaZo_II.log4net;
using SeldaRix.Data;
using SeldaRix.Data.History;

#endregion

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Turns bound values into the history HTML string. All its state is static and shared by every
    /// instance, and it is set once by the static constructor.
    /// </summary>
    class SmsLogDocumentCreationConverter : IMultiValueConverter
    {
        //loaded resources:
        private static RadialGradientBrush smsLogItemBackground_Sender;
        private static RadialGradientBrush smsLogItemBackground_Receiver;

        /// <summary>
        /// Icons kept after loading. The static constructor casts each of them to BitmapImage
        /// before saving it to disk.
        /// </summary>
        private static ImageSource internalMsgIcon,
                                   systemMsgIcon,
                                   warningMsgIcon,
                                   externalMsgIcon;

        /// <summary>
        /// Full paths of the icon files saved in the temp folder. These paths, not the ImageSource
        /// objects, are what the generated img tags point to.
        /// </summary>
        private static string internalMsgIconPath,
                              externalMsgIconPath,
                              systemMsgIconPath,
                              warningMsgIconPath;

        /// <summary>
        /// Runs once, before the first use of the type, so the icon files exist before any document
        /// that refers to them is built.
        /// </summary>
        static SmsLogDocumentCreationConverter()
        {

            // The value comes from the process environment. If Temp is unset, tempPath is null and
            // the EndsWith call throws inside the static constructor, which makes the whole type
            // fail to initialise.
            string tempPath = Environment.GetEnvironmentVariable("Temp");
            string separator=@"\";
            // Adds a trailing backslash so file names can be appended directly: a path ending in
            // Temp becomes Temp\ and then Temp\sms.png.
            if(!tempPath.EndsWith("\\"))
            {
                tempPath += separator;
            }

            // Loads the shared colours dictionary from the application's pack URI. The two brushes
            // below are looked up in it by key.
            var commonStyles = new ResourceDictionary {Source = new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/CommonStyles/ColorsAndBrushesInclude.xaml", UriKind.RelativeOrAbsolute)};

            // The as-casts leave a field null, rather than throwing, if the key is missing or
            // holds another brush type.
            smsLogItemBackground_Receiver = commonStyles["SmsLogItemBackground_Receiver"] as RadialGradientBrush;
            smsLogItemBackground_Sender = commonStyles["SmsLogItemBackground_Sender"] as RadialGradientBrush;

            // The boolean chooses the icon: true gives the external icon and false the internal
            // one, matching the fields they are stored in.
            internalMsgIcon = MsgTypeToIconConverter.GetImageSource(false);
            externalMsgIcon = MsgTypeToIconConverter.GetImageSource(true);
            
            // The system and warning icons are read directly from the application's resources.
            systemMsgIcon = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Multi/info.png", UriKind.RelativeOrAbsolute));
            warningMsgIcon = new BitmapImage(new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Multi/warn.png", UriKind.RelativeOrAbsolute));

            // Fixed file names under the temp folder. Every document built by this process refers
            // to these same paths.
            internalMsgIconPath = tempPath + "cloud22.png";
            externalMsgIconPath = tempPath + "sms.png";
            systemMsgIconPath = tempPath + "system.png";
            warningMsgIconPath = tempPath + "warn.png";

            (internalMsgIcon as BitmapImage).SaveToFile(internalMsgIconPath, System.IO.FileAttributes.Hidden);
            (externalMsgIcon as BitmapImage).SaveToFile(externalMsgIconPath, System.IO.FileAttributes.Hidden);
            (systemMsgIcon as BitmapImage).SaveToFile(systemMsgIconPath, System.IO.FileAttributes.Hidden);
            (warningMsgIcon as BitmapImage).SaveToFile(warningMsgIconPath, System.IO.FileAttributes.Hidden);
        }


        /// <summary>
        /// Convenience overload for a single contact, with no message to anchor on. Its hasAnyLogs
        /// result is discarded.
        /// </summary>
        public static string GenerateDocument(Contact contact, bool refreshListEnabled, DateTime? date)
        {
            bool hasAnyLogs;
            return GenerateDocument(contact, refreshListEnabled, date, null, out hasAnyLogs);
        }

        /// <summary>
        /// Returns the page as a string. The result is empty when refreshListEnabled is false and
        /// null if an exception escapes. contacts may be a Contact or a conference ID string, and
        /// any other value yields an empty table. date sets the first day shown, messageid places
        /// an anchor at the matching message, and appUser is needed for the conference path and for
        /// looking up a contact per item. hasAnyLogs reports whether at least one content row was
        /// written.
        /// </summary>
        public static string GenerateDocument(object contacts, bool refreshListEnabled, DateTime? date, string messageid, out bool hasAnyLogs, AppUser appUser=null)
        {
            // Stays null unless the writer's text is taken at the end of the try block, so any
            // exception leads to a null return.
            string htmlDocument = null;
            hasAnyLogs = false;
            try
            {
                string confID = String.Empty;
                StringWriter html = new StringWriter();
                DateTime dbg_start = DateTime.Now;
                TimeSpan dbg_duration;
                // Keeps the caller's original date. date itself is overwritten below, while
                // deleteDate still tells whether a date was passed in, which decides where anchors
                // go and how the conference path sets the first day.
                DateTime? deleteDate = date;

                Contact senderOrReceiver = null;
                // Only two input shapes are recognised: a Contact selects that contact's SmsLog,
                // and a string is taken as a conference ID.
                if (contacts is Contact)
                {
                    senderOrReceiver = contacts as Contact;
                }
                else if (contacts is string)
                {
                    confID = contacts as string;
                }

                // With no date given, date becomes now. For a contact this means only entries
                // whose arrival day is today or later pass the content filter below.
                if ( !date.HasValue)
                {
                    date = DateTime.Now;
                }

                // Nothing is written unless this flag is set. Otherwise the untouched writer
                // yields an empty string.
                if (refreshListEnabled)
                {
                    // The meta element wraps the whole page and is closed after the html element
                    // at the end.
                    html.WriteLine("<meta HTTP-EQUIV=\"Content-Type\"");
                    html.WriteLine("      CONTENT=\"text/html; charset=utf-8\">");
                    html.WriteLine("    <html>");
                    html.WriteLine("        <head>");
                    html.WriteLine("            <style TYPE=\"text/css\">");
                    html.WriteLine("                body {");
                    html.WriteLine("                    background: white;");
                    html.WriteLine("                    margin: 0;");
                    html.WriteLine("                    scrollbar-base-color:#e5e5e5;");
                    html.WriteLine("                    scrollbar-face-color:#d2ebf9;");
                    html.WriteLine("                    scrollbar-highlight-color:#00dfff;");
                    html.WriteLine("                    scrollbar-track-color:#e5e5e5");
                    html.WriteLine("                }");
                    html.WriteLine("");
                    html.WriteLine("                table {");
                    html.WriteLine("                    padding: 0;");
                    html.WriteLine("                    width: 100%;");
                    html.WriteLine("                    font-size: 10pt;");
                    html.WriteLine("                    border-collapse: collapse;");
                    html.WriteLine("                    table-layout: fixed;");
                    html.WriteLine("                }");
                    html.WriteLine("");
                    html.WriteLine("                td {");
                    html.WriteLine("                    font-family: Arial;");
                    html.WriteLine("                    width: auto;");
                    html.WriteLine("                    padding: 0px 0px;");
                    html.WriteLine("                    word-wrap: break-word;");
                    html.WriteLine("                }");
                    html.WriteLine("");
                    html.WriteLine("                tr.header td {");
                    html.WriteLine("                    text-align: left;");
                    html.WriteLine("                    tvertical-align: middle;");
                    html.WriteLine("                    font-size: 0.9em;");
                    html.WriteLine("                    font-weight: bold;");
                    html.WriteLine("                    color: #555;");
                    html.WriteLine("                }");
                    html.WriteLine("");
                    html.WriteLine("                tr.header.in td {");
                    html.WriteLine("                    padding: 0px 4px;");
                    html.WriteLine("                    background: #d2ebf9;");
                    html.WriteLine("                }");
                    html.WriteLine("");
                    html.WriteLine("                tr.header.out td {");
                    html.WriteLine("                    padding: 0px 4px;");
                    html.WriteLine("                    background: #e5e5e5;");
                    html.WriteLine("                }");
                    html.WriteLine("");
                    html.WriteLine("                tr.header td.image {");
                    html.WriteLine("                    text-align: right;");
                    html.WriteLine("                    width: 80px;");
                    html.WriteLine("                }");
                    html.WriteLine("");
                    html.WriteLine("                tr.header td img {");
                    html.WriteLine("                    width: 18px;");
                    html.WriteLine("                    height: 18px;");
                    html.WriteLine("                    text-align: right;");
                    html.WriteLine("                    vertical-align: middle;");
                    html.WriteLine("                    margin: 0 2px;");
                    html.WriteLine("                }");
                    html.WriteLine("");
                    html.WriteLine("                img {");
                    html.WriteLine("                    width: 12px;");
                    html.WriteLine("                    height: 12px;");
                    html.WriteLine("                    text-align: right;");
                    html.WriteLine("                    vertical-align: middle;");
                    html.WriteLine("                    margin: 0 2px;");
                    html.WriteLine("                }");
                    html.WriteLine("");
                    html.WriteLine("                tr.content td {");
                    html.WriteLine("                    background: white;");
                    html.WriteLine("                    filter: none;");
                    html.WriteLine("                    font-style:normal;");
                    html.WriteLine("                    font-weight:normal;");
                    html.WriteLine("                    color: black;");
                    html.WriteLine("                    vertical-align: middle;");
                    html.WriteLine("                    font-size: 0.9em;");
                    html.WriteLine("                    padding: 6px 4px 6px 4px;");
                    html.WriteLine("                    text-align: left;");
                    html.WriteLine("                }");
                    html.WriteLine("");
                    html.WriteLine("                tr.content td.properties {");
                    html.WriteLine("                    font-size: 0.65em;");
                    html.WriteLine("                    width: 120px;");
                    html.WriteLine("                    color: gray;");
                    html.WriteLine("                    text-align: right;");
                    html.WriteLine("                    vertical-align: top;");
                    html.WriteLine("                }");
                    html.WriteLine("");
                    html.WriteLine("                tr.content td.properties.msg {");
                    html.WriteLine("                    width: 110px;");
                    html.WriteLine("                }");
                    html.WriteLine("");
                    html.WriteLine("                tr.issystem td {");
                    html.WriteLine("                    background: #F5DEB3;");
                    html.WriteLine("                    font-style:italic;");
                    html.WriteLine("                    font-weight:bold;");
                    html.WriteLine("                    filter: none;");
                    html.WriteLine("                    color: black;");
                    html.WriteLine("                    vertical-align: middle;");
                    html.WriteLine("                    font-size: 0.9em;");
                    html.WriteLine("                    padding: 3px 2px 3px 2px;");
                    html.WriteLine("                    text-align: justify;");
                    html.WriteLine("                }");
                    html.WriteLine("");
                    html.WriteLine("                tr.issystem td.properties {");
                    html.WriteLine("                    font-size: 0.85em;");
                    html.WriteLine("                    width: 80px;");
                    html.WriteLine("                    font-style:normal;");
                    html.WriteLine("                    font-weight:normal;");
                    html.WriteLine("                    color: gray;");
                    html.WriteLine("                    text-align: right;");
                    html.WriteLine("                    vertical-align: top;");
                    html.WriteLine("                }");
                    html.WriteLine("");
                    html.WriteLine("                .date {");
                    html.WriteLine("                    color: silver;");
                    html.WriteLine("                    text-align: right;");
                    html.WriteLine("                    font-size: 1.1em;");
                    html.WriteLine("                }");
                    html.WriteLine("                .dateissystem {");
                    html.WriteLine("                    color: black;");
                    html.WriteLine("                    text-align: right;");
                    html.WriteLine("                    font-size: 0.9em;");
                    html.WriteLine("                }");
                    html.WriteLine("            </style>");
                    html.WriteLine("        </head>");
                    html.WriteLine("        <body>");
                    html.WriteLine("            <table>");
                    
                    // When a date was passed in, an end anchor is placed at the top of the table,
                    // before any message.
                    if (deleteDate.HasValue)
                    {
                        html.WriteLine("            <a name=\"end\"/>");
                    }

                    // Starts empty, so an unrecognised contacts value or a missing appUser simply
                    // produces no rows.
                    ObservableCollection<SmsLogItem> smsLogItems = new ObservableCollection<SmsLogItem>();

                    if (senderOrReceiver != null)
                    {
                        // The contact's own collection is used as it stands, in its existing
                        // order.
                        smsLogItems = senderOrReceiver.SmsLog;
                    }
                    else if (!string.IsNullOrEmpty(confID))//if confID is not empty let's collect its logs having specified date
                    {
                        if (appUser != null)
                        {
                            // Keeps this conference's items but drops incoming items whose Number
                            // equals the user's own number, unless IsLastMessageSystem is set on
                            // them.
                            List<SmsLogItem> items =
                                appUser.MessagesHistory.Where(s => s.ConfId == confID && (s.Number != appUser.Number || !s.IsIncomming || s.IsLastMessageSystem)).ToList();

                            // Oldest first, as in a contact's log, so Last() below is the newest.
                            items.Sort((x, y) => CompareItemsByDate(y, x));
                            // The sort works on the list made by ToList, so MessagesHistory keeps
                            // its own order.
                            smsLogItems = new ObservableCollection<SmsLogItem>(items);

                            // Last() throws on an empty list or on an item with no content. The
                            // empty catch then leaves date as it was: now, or the given date.
                            try
                            {
                                // No date given: only the newest entry's day is shown. If the
                                // newest arrival is on day D, date becomes D at 23:59, and the
                                // filter below lists content from D onward.
                                if (deleteDate == null)
                                {
                                    date = smsLogItems.Last().ContentList.Last().ArrivalTime.Date;
                                    date = date.Value.Date.AddHours(23).AddMinutes(59);
                                }
                                else
                                {
                                    // A date was given. If it falls on the newest entry's day,
                                    // date keeps the given value; otherwise it is set to 23:59 of
                                    // the given day. The filter uses only the day part, so both
                                    // cases start the listing on the given day.
                                    var dd = deleteDate.Value.Date;
                                    if (dd != smsLogItems.Last().ContentList.Last().ArrivalTime.Date)
                                        date = deleteDate.Value.Date.AddHours(23).AddMinutes(59);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }


                    // Thread IDs already rendered. An item whose non-empty ThreadId was seen
                    // earlier is skipped, so each thread appears once, at its first position.
                    // Items without a ThreadId are never skipped.
                    List<string> threadIdProcessed = new List<string>();
                    // Ensures the Previous messages link is written at most once per document.
                    bool hasLoadCommandButton = false;
                    foreach (SmsLogItem sli in smsLogItems)
                    {
                        // In a contact's view, items belonging to a conference are left out
                        // entirely.
                        if (contacts is Contact && !String.IsNullOrEmpty(sli.ConfId))
                        {
                            continue;
                        }


                        if ( !String.IsNullOrEmpty(sli.ThreadId) && threadIdProcessed.Contains(sli.ThreadId)) continue;
                        if ( !String.IsNullOrEmpty(sli.ThreadId)) threadIdProcessed.Add(sli.ThreadId);

                        // The contact used for names and phones. It is the given contact, or on
                        // the conference path the one appUser matches to this item. A failed
                        // lookup leaves it null, and the item is then not shown.
                        Contact senderOrReceiver_ = senderOrReceiver;
                        if (senderOrReceiver == null && appUser != null)
                        {
                            try
                            {
                                senderOrReceiver_ = appUser.GetMatchingContact(sli);
                            }
                            catch
                            {
                            }
                        }

                        bool isHidden = false;
                        if (senderOrReceiver_ != null)
                        {
                            // Keeps only content entries whose arrival day is on or after date's
                            // day.
                            System.Collections.Generic.IEnumerable<SmsLogItem.SmsContentItem> smsContentItems =
                                (!date.HasValue)
                                    ? sli.ContentList.Where(c => c.IsLastMessage)
                                    : sli.ContentList.Where(c => c.ArrivalTime.Date >= date.Value.Date);

                            // Written before the first item that also holds entries older than
                            // date's day, as a link to the #previous target.
                            if (date.HasValue && !hasLoadCommandButton && sli.ContentList.Any(c => c.ArrivalTime.Date < date.Value.Date))
                            {
                                html.WriteLine(string.Format("                              <div align=\"right\"><a style=\"text-decoration: none; font-size: 0.9em; font-family:Calibri \" href=\"#previous\">{0}</a></div>", I18N._("Previous messages")));
                                hasLoadCommandButton = true;
                            }

                            // Items with no entries on or after that day write no header row at
                            // all.
                            if (smsContentItems.Count() > 0)
                            {
                                // This colour is used only for the top border of the header cells.
                                // The row background comes from the in header and out header CSS
                                // classes.
                                string backgroundColor = (sli.IsIncomming ? "#c1e9ff" : "#d8d8d8");
                                html.WriteLine(string.Format("                <tr class=\"{0}\">", sli.IsIncomming ? "in header" : "out header"));

                                // Places an end anchor in the header of the item that contains the
                                // message with this ID.
                                if (messageid != null && sli.ContentList.Where(c => c.SmsId == messageid).ToList().Count() > 0)
                                {
                                    html.WriteLine("                              <a name=\"end\"/>");
                                }

                                string numberDescription = string.Empty;

                                // Looks for the contact's phone that matches the item's number.
                                // Its CLIR flag hides the number and its comment becomes a prefix:
                                // comment Work with number 123 gives Work: 123, while a CLIR phone
                                // gives Work: followed by the restricted label.
                                if (senderOrReceiver_.Phones != null && senderOrReceiver_.Phones.Any() && senderOrReceiver_.Phones.Where(p => p.Number == sli.Number).Any())
                                {
                                    isHidden = senderOrReceiver_.Phones.Where(p => p.Number == sli.Number).First().CLIR;
                                    numberDescription += WebUtility.HtmlEncode(senderOrReceiver_.Phones.Where(p => p.Number == sli.Number).First().Comment);
                                    if (!string.IsNullOrEmpty(numberDescription))
                                    {
                                        numberDescription += ": ";
                                    }
                                }

                                // For a CLIR phone the number itself never appears. Otherwise it
                                // is HTML-encoded, like the comment.
                                numberDescription += isHidden ? I18N._("(Restricted)") : WebUtility.HtmlEncode(sli.Number);

                                // Incoming items name the contact by its Comment and outgoing ones
                                // use the localised Me. The number detail is added only for
                                // external messages.
                                html.WriteLine(string.Format("                    <td style=\"border-top: 1px solid {1};\">{0}</td>",
                                sli.IsIncomming ? WebUtility.HtmlEncode(senderOrReceiver_.Comment) + (sli.IsExternalMessage ? " <span style=\"font-weight: normal;\">(" + numberDescription + ")</span>" : "") : I18N._("Me") + (sli.IsExternalMessage ? " <span style=\"font-weight: normal;\">(" + numberDescription + ")</span>" : ""),
                                    backgroundColor));

                                // The td opening tag spans this line and the next. backgroundColor
                                // has no placeholder here and is applied by the style attribute on
                                // the following line.
                                html.WriteLine(string.Format("                    <td class=\"image\"",
                                backgroundColor));


                                html.WriteLine(string.Format("                        style=\"border-top: 1px solid {0};\">", backgroundColor));


                                // Points to a temp file written by the static constructor, with
                                // external messages getting the SMS icon path.
                                html.WriteLine(string.Format("                        <img src=\"{0}\"",
                                    sli.IsExternalMessage ? externalMsgIconPath : internalMsgIconPath));

                                html.WriteLine(string.Format("                             alt=\"{0}\" title=\"{0}\"/>",
                                    sli.IsExternalMessage ? "SMS" : I18N._("Message")));

                                html.WriteLine(string.Format("                    </td>"));
                                html.WriteLine(string.Format("                </tr>"));
                                // Each content entry becomes its own nested table, in a row
                                // spanning both header columns.
                                foreach (SmsLogItem.SmsContentItem smsitem in smsContentItems)
                                {
                                    if (contacts is Contact && !String.IsNullOrEmpty(smsitem.ConfId))
                                    {
                                        continue;
                                    }

                                    html.WriteLine(string.Format("                <tr>"));
                                    html.WriteLine(string.Format("                 <td colspan=2>"));
                                    html.WriteLine(string.Format("                  <table>"));

                                    // Decides whether the status column is written. Conference
                                    // entries never get one. Otherwise it is written for external
                                    // messages, for status Nieznany, for internal
                                    // WyslanyDoCarriera, and for internal Niewyslany when the
                                    // user's ShowNotify returns true. Every other case gets a
                                    // plain properties cell with only the time.
                                    bool prepareAndwriteDateInTable = String.IsNullOrEmpty(smsitem.ConfId)
                                                                      &&
                                                                      ((sli.IsExternalMessage || smsitem.Status == SmsStatus.Nieznany) ||
                                                                       ((!sli.IsExternalMessage && smsitem.Status == SmsStatus.WyslanyDoCarriera) ||
                                                                        (!sli.IsExternalMessage && (smsitem.Status == SmsStatus.Nieznany ||
                                                                                                    (smsitem.Status == SmsStatus.Niewyslany &&
                                                                                                     senderOrReceiver_.AppUser.ShowNotify(sli, smsitem))))));
                                    string exceptionHandler = String.Empty;

                                    // System entries get the issystem row style, with the system
                                    // icon placed before their text.
                                    if (!smsitem.IsSystem)
                                    {
                                        html.WriteLine(string.Format("                <tr class=\"content\">"));
                                    }
                                    else
                                    {
                                        html.WriteLine(string.Format("                <tr class=\"issystem\">"));
                                        exceptionHandler = string.Format("<img src=\"{0}\"/>", systemMsgIconPath);
                                    }
                                    // HtmlContent is written as it stands, so it is expected to be
                                    // markup already.
                                    html.WriteLine(string.Format("                    <td>{0}{1}", exceptionHandler, smsitem.HtmlContent) + "<br />");
                                    html.WriteLine(string.Format("                    </td>"));
                                    if (prepareAndwriteDateInTable)
                                    {
                                        html.WriteLine(string.Format("                    <td class=\"properties msg\">"));

                                        // A notify time is added to the status text only for
                                        // Niewyslany and WyslanyDoImposibilium, and only when
                                        // NotifyArrivaltime is more than 3 minutes after Time.
                                        // With Time 10:00, a notify time of 10:02 or 10:03 adds
                                        // nothing, while 10:05 adds that time in short format if
                                        // it is today, or the date and time on a new line
                                        // otherwise.
                                        try
                                        {
                                            html.WriteLine(
                                                string.Format("                        <span>{0}</span>",
                                                            SmsStatusToTextConverter.Convert(smsitem.Status, false) +
                                                            ((smsitem.Status == SmsStatus.Niewyslany ||
                                                              smsitem.Status == SmsStatus.WyslanyDoImposibilium)
                                                            ? ((smsitem.NotifyArrivaltime.AddMinutes(-3) <= smsitem.Time)
                                                                ? ""
                                                                : ((smsitem.NotifyArrivaltime.Date !=
                                                                   DateTime.Now.Date)
                                                                    ? " <br/>(" + smsitem.NotifyArrivaltime.ToString("dd.MM.yyyy") + " " + smsitem.NotifyArrivaltime.ToString("t") + ")"
                                                                    : " (" + smsitem.NotifyArrivaltime.ToString("t") + ")"))
                                                            : "")
                                                    )
                                                );
                                        }
                                        catch
                                        {
                                            // Falls back to the bare status text if building the
                                            // extended text throws.
                                            html.WriteLine(
                                                string.Format("                        <span>{0}</span>",
                                                SmsStatusToTextConverter.Convert(smsitem.Status, false))
                                            );
                                        }

                                    }
                                    else
                                        html.WriteLine(string.Format("                    <td class=\"properties\">"));
                                    // The time cell shows the short time for entries from today,
                                    // with a leading line break when a status span sits above it.
                                    // Entries from other days get dd.MM.yyyy and the time on two
                                    // lines. System entries use the dateissystem style instead.
                                    if (!smsitem.IsSystem)
                                    {
                                        html.WriteLine(string.Format("                        <span class=\"date\">{0}</span>",
                                        smsitem.Time.Date == DateTime.Now.Date ? ((prepareAndwriteDateInTable) ? "<br />" : "")
                                        + smsitem.Time.ToString("t") : smsitem.Time.ToString("dd.MM.yyyy") + "<br/>" + smsitem.Time.ToString("t")
                                        ));
                                    }
                                    else
                                    {
                                        html.WriteLine(string.Format("                        <span class=\"dateissystem\">{0}</span>",
                                        smsitem.Time.Date == DateTime.Now.Date ? ((prepareAndwriteDateInTable) ? "<br />" : "")
                                        + smsitem.Time.ToString("t") : smsitem.Time.ToString("dd.MM.yyyy") + "<br/>" + smsitem.Time.ToString("t")
                                        ));
                                    }
                                    html.WriteLine(string.Format("                    </td>"));
                                    html.WriteLine(string.Format("                </tr>"));

                                    // Set as soon as any content row is written, however many
                                    // items were skipped.
                                    hasAnyLogs = true;

                                    html.WriteLine(string.Format("                  </table>"));
                                    html.WriteLine(string.Format("                 </td>"));
                                    html.WriteLine(string.Format("                </tr>"));
                                }
                            }
                        }
                    }

                    html.WriteLine("            </table>");

                    // Without messageid, or when no date was given, the end anchor goes after the
                    // table. With both set, the only end anchors are the one at the top of the
                    // table and the one in the matching header.
                    if (messageid == null || !deleteDate.HasValue)
                    {
                        html.WriteLine("            <a name=\"end\"/>");
                    }

                    html.WriteLine("        </body>");
                    //NOTE: This script automatically scrolls with location.href!
                    html.WriteLine("        <script type=\"text/javascript\">location.href=\"#end\";</script>");
                    html.WriteLine("    </html>");
                    html.WriteLine("</meta>");
                }

                htmlDocument = html.ToString();
                html.Dispose();

                // The build time is written only to the debug output.
                dbg_duration = DateTime.Now - dbg_start;
                Debug.WriteLine(string.Format("HTML Creation Duration [ms]: {0}", dbg_duration.TotalMilliseconds));
            }
            catch (Exception e)
            {
                // Only the exception message is logged, and the method returns null.
                CLogger.WriteLog(ELogLevel.ERROR, "Error in SMSLogDocCreationConv: " + e.Message);
            }
            return htmlDocument;
        }


        /// <summary>
        /// Compares two log items by the arrival time of each one's first content entry. It returns
        /// a positive value when x is older than y, so a direct sort puts the newest first. An item
        /// with an empty ContentList makes First() throw.
        /// </summary>
        public static int CompareItemsByDate(SmsLogItem x, SmsLogItem y)
        {
            DateTime d1, d2;
            char[] operators = new char[] { '-', ' ', ':' };
            d1 = x.ContentList.First().ArrivalTime;
            d2 = y.ContentList.First().ArrivalTime;

            return d2.CompareTo(d1);
        }

        /// <summary>
        /// Reads the contact from the second value and the refresh flag from the third; the flag is
        /// on only when that value is a boxed true. With no date passed, the contact's entries from
        /// today onward are rendered.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            ObservableCollection<SmsLogItem> smsLogItems = values[0] as ObservableCollection<SmsLogItem>;
            Contact contact = values[1] as Contact;
            bool refreshListEnabled = Equals(values[2], true);

            return GenerateDocument(contact, refreshListEnabled, null);
        }

        /// <summary>
        /// Conversion is one-way, and any attempt to convert back throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }}
