/*
 * Builds a diagnostic report email and sends it asynchronously over SMTP, attaching a
 * password-protected zip that holds the caller's files plus a generated machine.txt with machine
 * details, the current stack trace and the running processes. Both constructors set up one
 * SmtpClient whose SendCompleted handler disposes the attachment streams and reports the outcome.
 * Perform subscribes the observer's abort event, builds the message, starts SendAsync and signals
 * start; the final result arrives later through cl_SendCompleted. The ms and machineStream fields
 * are shared by Perform and that handler, so they hold only the streams of the latest call.
 */
using Ionic.Zip;
using QualaZo.Model.Communication.Protocols;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.QualaZo_II;
using QualaZo.QualaZo_II.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using System.Windows;

namespace QualaZo.QualaZo_II.Mail
{
    public class MailGenerator
    {
        /// <summary>
        /// Set to empty at the start of each Perform call and never assigned another value in the
        /// code shown here.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string Msg { get; private set; }

        /// <summary>
        /// Observer passed to the latest Perform call; the Mark* helpers and the abort handler act
        /// on it, and a null observer makes them no-ops.
        /// </summary>
        private IMailSenderObserver mailSendObserver;

        private SmtpClient cl;
        /// <summary>
        /// The zip archive written for the attachment; it must stay open until SendCompleted fires,
        /// because the Attachment reads it while the message is sent.
        /// </summary>
        private MemoryStream ms = null;
        /// <summary>
        /// Backing stream for the machine.txt zip entry; kept as a field so the completion handler
        /// can dispose it once sending ends.
        /// </summary>
        private MemoryStream machineStream = null;
        string optionalEmail;
        public MailGenerator(string optionalEmail)
        {
            this.optionalEmail = optionalEmail;
            Initialize();
        }

        private void Initialize()
        {
            // The five-second Timeout set below applies to synchronous Send calls; this class only
            // uses SendAsync.
            cl = new SmtpClient("smtp.reports.example", 25);
            cl.Credentials = new System.Net.NetworkCredential("send@reports.example", "<SMTP_PASSWORD>");
            // Subscribed once per instance, so every SendAsync started on this client ends in
            // cl_SendCompleted.
            cl.SendCompleted += new SendCompletedEventHandler(cl_SendCompleted);
            cl.Timeout = 5000;
        }

        public MailGenerator()
        {
            Initialize();
        }

        public bool Perform(string subject, string body, IMailSenderObserver observer, List<string> files)
        {
            bool ret = false;
            Msg = String.Empty;
            // The display name is the machine name, so a machine called PC01 produces "PC01"
            // followed by the address in angle brackets. The address falls back to the fixed
            // sender when optionalEmail is empty as judged by IsEmpty.
            String fromStr = String.Format("\"{0}\"<{1}>", Environment.MachineName,  optionalEmail.IsEmpty() ? "send@reports.example" : optionalEmail);
            mailSendObserver = observer;
            if (mailSendObserver != null)
            {
                mailSendObserver.AbortSendEvent += new EventHandler(mailSendObserver_AbortSendEvent);
            }

            try
            {
                MailMessage msg = new MailMessage();
                msg.From = new MailAddress(fromStr);
                msg.To.Add(new MailAddress("bug@reports.example"));
                msg.Subject = subject;
                msg.Body = body ?? String.Empty;
                msg.IsBodyHtml = false;
                msg.DeliveryNotificationOptions = DeliveryNotificationOptions.Never;
                
                // zalaczniki

                ms = new MemoryStream();
                string token = GetToken();
                // Only a non-null list produces an attachment; with null, neither the zip nor
                // machine.txt is sent. Paths that do not exist are skipped silently, so an empty
                // or all-missing list still yields a zip containing only machine.txt.
                if (files != null)
                {
                    using (ZipFile zip = new ZipFile())
                    {
                        // The password comes from GetToken, which returns the same value on every
                        // call.
                        zip.Password = token;
                        foreach (string file in files)
                        {
                            if (File.Exists(file))
                            {
                                zip.AddFile(file);
                            }
                        }

                        // Encoding.ASCII replaces every non-ASCII character, for example in
                        // process names or environment values, with '?'.
                        byte[] machineInfoBytes = System.Text.Encoding.ASCII.GetBytes(
                            String.Format(
                            "{0}\r\n\r\nStackTrace: \r\n{1}\r\n\r\nProcesses: \r\n{2}",
                            GetMachineDeatails(),
                            GetStackTrace(),
                            GetProcesses()));

                        machineStream = new MemoryStream(machineInfoBytes);
                        // DotNetZip reads entry streams during Save, so machineStream must stay
                        // open until the Save below has run.
                        ZipEntry entry = zip.AddEntry("machine.txt", machineStream);

                        zip.Save(ms);
                    }
                    // Save leaves the position at the end of the stream, and the Attachment would
                    // read from there; rewinding to the start lets the whole archive be sent.
                    ms.Seek(0, SeekOrigin.Begin);

                    msg.Attachments.Add(new Attachment(ms, "report.zip"));
                }
                // /zalaczniki

                cl.SendAsync(msg, null);
                // A true result means only that the send was started. Delivery success or failure
                // is reported later through DoOnEnd or DoOnError from cl_SendCompleted.
                MarkStart();
                ret = true;
            }

            catch (Exception ex)
            {
                // Any failure while building the message or starting the send is reported to the
                // observer and makes Perform return false.
                MarkError(ex.Message);
            }

  
            return ret;
        }

        /// <summary>
        /// Builds the zip password from a fixed sequence of StringBuilder edits (insert, append,
        /// format, replace). It takes no input, so every call produces the same string.
        /// </summary>
        private string GetToken()
        {
            StringBuilder sb = new StringBuilder("kp");
            sb.Insert(1, "x");
            sb.Append("y");

            sb.AppendFormat("{1}{0}{2}", "k", 't', "x");

            foreach (var i in new int[] { 1, 2, 3, 4 })
            {
                sb.Append(i.ToString());
            }

            sb.Replace("x", "o", 0, sb.Length);

            sb.Insert(9, "@");

            return sb.ToString();

        }

        /// <summary>
        /// Cancels a pending SendAsync when the observer raises its abort event. A cancelled send
        /// still raises SendCompleted with Cancelled set, and any exception thrown by the cancel
        /// call is swallowed.
        /// </summary>
        void mailSendObserver_AbortSendEvent(object sender, EventArgs e)
        {
            try
            {
                if (cl != null)
                {
                    cl.SendAsyncCancel();
                }
            }
            catch { }
        }
        /// <summary>
        /// Runs once for each SendAsync. It releases both attachment streams before reporting. A
        /// cancelled send is reported through DoOnEnd, like a successful one; only an error goes to
        /// DoOnError with its message.
        /// </summary>
        void cl_SendCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (ms != null)
            {
                ms.Dispose();
                ms = null;
            }

            if (machineStream != null)
            {
                machineStream.Dispose();
                machineStream = null;
            }

            if (e.Cancelled)
            {
                MarkEnd();
            }
            else if (e.Error != null)
            {
                MarkError(e.Error.Message);
            }
            else
            {
                MarkEnd();
            }
        }

        /// <summary>
        /// These three helpers forward a lifecycle signal to the current observer and do nothing
        /// when it is null.
        /// </summary>
        private void MarkStart()
        {
            if (mailSendObserver != null)
            {
                mailSendObserver.DoOnStart();
            }
        }

        private void MarkEnd()
        {
            if (mailSendObserver != null)
            {
                mailSendObserver.DoOnEnd();
            }
        }

        private void MarkError(string msg)
        {
            if (mailSendObserver != null)
            {
                mailSendObserver.DoOnError(msg);
            }
        }
        
        /// <summary>
        /// Produces a text grid of a process snapshot sorted by name. Reading TotalProcessorTime or
        /// StartTime throws for processes the caller cannot open or that have already exited, and
        /// the empty catch then drops that whole row. Row numbers come from the position in the
        /// sorted list, so skipped rows leave gaps: if the second process fails, the grid shows 1,
        /// 3, 4 and so on.
        /// </summary>
        public static string GetProcesses()
        {
            string ret = "";
            List<Process> lstProc = Process.GetProcesses().ToList();


            DataTable procInfo = new DataTable();
            // CompareTo on strings is culture-sensitive, so the order follows the current culture
            // rather than ordinal character codes.
            lstProc.Sort((Process p1, Process p2) => p1.ProcessName.CompareTo(p2.ProcessName));
            procInfo.Columns.Add("No", typeof(string));
            procInfo.Columns.Add("Name", typeof(string));
            procInfo.Columns.Add("PID", typeof(string));
            procInfo.Columns.Add("Processor Time", typeof(string));
            procInfo.Columns.Add("Threads Count", typeof(string));
            procInfo.Columns.Add("Start Time", typeof(string));

            foreach (var proc in lstProc)
            {
                try
                {
                    procInfo.Rows.Add(
                        lstProc.IndexOf(proc) + 1,
                        proc.ProcessName,
                        proc.Id,
                        proc.TotalProcessorTime,
                        proc.Threads.Count,
                        proc.StartTime);
                }
                catch
                {
                }
            }
            // ToTextGrid turns the DataTable into the text that ends up in machine.txt.
            ret += procInfo.ToTextGrid();

            return ret;
        }


        /// <summary>
        /// This method is used for generating 
        /// application stack trace in threaded enviroment
        /// </summary>
        /// <returns> the details of stacktrace</returns>
        public static string GetStackTrace()
        {
            // Captured at call time on the calling thread, so when it is reached through Perform
            // the trace includes Perform and GetStackTrace frames themselves.
            return Environment.StackTrace;
        }

        /// <summary>
        /// Builds a No/Name/Value text grid with the assembly identity, processor data from the WMI
        /// Win32_Processor class, and a set of Environment values. All rows are added inside one
        /// try with an empty catch, so a failure (for example a WMI query error) stops the table at
        /// that point, and whatever rows exist so far are still returned.
        /// </summary>
        public static string GetMachineDeatails()
        {
            Assembly ass = Assembly.GetExecutingAssembly();
            Version v = ass.GetName().Version;

            DataTable machineInfo = new DataTable();
            ManagementObjectSearcher p = new ManagementObjectSearcher("root\\CIMV2","SELECT * FROM Win32_Processor");
            int count = 0;

            int rowCounter = 1;
            try
            {
                machineInfo.Columns.Add("No", typeof(string));
                machineInfo.Columns.Add("Name", typeof(string));
                machineInfo.Columns.Add("Value", typeof(string));
                machineInfo.Rows.Add(rowCounter++, "Application", ass.GetName());
                machineInfo.Rows.Add(rowCounter++, "Version", ass.GetName().Version.ToString());
                foreach (ManagementObject mo in p.Get())
                {
                    // The first processor gets four numbered, labelled rows. Each further
                    // processor adds four rows with only the Value column filled. Only those later
                    // rows add a " MHz" suffix to the clock speed.
                    if (count == 0)
                    {
                        machineInfo.Rows.Add(rowCounter++, "Processor Name", mo["Name"]);
                        machineInfo.Rows.Add(rowCounter++, "Processor Description", mo["Description"]);
                        machineInfo.Rows.Add(rowCounter++, "Current Clock Speed", mo["CurrentClockSpeed"]);
                        machineInfo.Rows.Add(rowCounter++, "Number Of Cores", mo["NumberOfCores"]);
                    }
                    else
                    {
                        machineInfo.Rows.Add(
                            null,
                            null,
                            mo["Name"]);
                        machineInfo.Rows.Add(
                            null,
                            null,
                            mo["Description"]);
                        machineInfo.Rows.Add(
                            null,
                            null,
                            string.Format("{0} MHz", mo["CurrentClockSpeed"]));
                        machineInfo.Rows.Add(
                            null,
                            null,
                            mo["NumberOfCores"]);
                    }
                    count++;
                }

                machineInfo.Rows.Add(rowCounter++, "CommandLine", Environment.CommandLine);

                // fetch commandline args
                String[] args = Environment.GetCommandLineArgs();

                machineInfo.Rows.Add(
                    rowCounter++, "Command Line Args", String.Join(", ", args));
                               machineInfo.Rows.Add(rowCounter++, "Current Directory", Environment.CurrentDirectory);
                machineInfo.Rows.Add(rowCounter++, "Exit Code", Environment.ExitCode);
                machineInfo.Rows.Add(rowCounter++, "Has Shutdown Started", Environment.HasShutdownStarted);
                machineInfo.Rows.Add(rowCounter++, "Machine Name", Environment.MachineName);

                machineInfo.Rows.Add(rowCounter++, "OS Version", Environment.OSVersion.ToString());

                machineInfo.Rows.Add(rowCounter++, "System Directory", Environment.SystemDirectory);

                machineInfo.Rows.Add(rowCounter++, "Tick Count", Environment.TickCount);

                machineInfo.Rows.Add(rowCounter++, "User Domain Name", Environment.UserDomainName);

                machineInfo.Rows.Add(rowCounter++, "User Interactive", Environment.UserInteractive);

                machineInfo.Rows.Add(rowCounter++, "User Name", Environment.UserName);

                machineInfo.Rows.Add(rowCounter++, "Version", Environment.Version.ToString());

                machineInfo.Rows.Add(rowCounter++, "WorkingSet (Memory allocated)", Environment.WorkingSet);

                string query = "My system drive is %SystemDrive% and my system root is %SystemRoot%";

// Expand environment variables and display.
string str = Environment.ExpandEnvironmentVariables(query);

string newline = Environment.NewLine;

// The format puts a newline and two spaces in front of the text; Trim removes them again, so the
// cell holds only the expanded sentence.
machineInfo.Rows.Add(rowCounter++, "Expand Environment Variables", string.Format("{0}  {1}", newline, str).Trim());

machineInfo.Rows.Add(rowCounter++, "Get Environment Variable", string.Format("{0}  My temporary directory is {1}.", newline,  Environment.GetEnvironmentVariable("TEMP")).Trim());
      
 // Get all environment variables.
IDictionary dictionaryEnv = Environment.GetEnvironmentVariables();

string environmentVar = "";

foreach (DictionaryEntry de in dictionaryEnv)
{
    environmentVar += string.Format("{0} = {1}",  de.Key, de.Value);
}

machineInfo.Rows.Add(rowCounter++, "Get Environment Variables", v);

machineInfo.Rows.Add(rowCounter++, "Get Folder Path", Environment.GetFolderPath(Environment.SpecialFolder.System));

// Get and display the logical drives on this computer.
string[] str2 = Environment.GetLogicalDrives();

// GetLogicalDrives returns root paths, which are joined with ", " into a single cell.
machineInfo.Rows.Add(rowCounter++, "Get Logical Drives", string.Join(", ", str2));

            }
            catch { }
            return machineInfo.ToTextGrid();
        }
    }
}
