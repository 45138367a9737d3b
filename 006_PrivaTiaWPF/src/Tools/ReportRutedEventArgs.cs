using System.Windows;

namespace PrivaTia.WPF.Tools
{
    /// <summary>
    /// Routed event data for a report request. A selected control answers by setting ReportObject
    /// to itself, which stays null while none answers.
    /// </summary>
    public class ReportRutedEventArgs : RoutedEventArgs
    {
        #region Proprty

        private object reportObject;

        public object ReportObject
        {
            get { return reportObject; }
            set { reportObject = value; }
        }
        #endregion

        #region construtors
        public ReportRutedEventArgs() : base()
        {
        }

        public ReportRutedEventArgs(RoutedEvent eve) : base(eve)
        {
        }

        public ReportRutedEventArgs(RoutedEvent eve, object sender) : base(eve, sender)
        {
        }
        #endregion
    }
}
