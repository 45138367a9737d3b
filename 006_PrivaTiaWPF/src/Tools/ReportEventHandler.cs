using System.Windows;

namespace PrivaTia.WPF.Tools
{
    /// <summary>
    /// This delegate is used for reporting.
    /// </summary>
    public delegate void ReportEventHandler(object sender, ReportRutedEventArgs e);
}
