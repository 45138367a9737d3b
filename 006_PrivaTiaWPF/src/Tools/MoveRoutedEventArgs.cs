/*
 * Routed event arguments that carry two PositionSide values, a start side and an end side. The
 * routed event and its source are passed through unchanged to the base constructors.
 */
using System.Windows;


namespace PrivaTia.WPF.Tools
{
    public class MoveRoutedEventArgs : RoutedEventArgs
    {
        #region Propreties
        private PositionSide startPosition;

        public PositionSide StartPosition
        {
            get { return startPosition; }
            set { startPosition = value; }
        }

        private PositionSide endPosition;

        public PositionSide EndPosition
        {
            get { return endPosition; }
            set { endPosition = value; }
        }
        #endregion

        #region constructors
        /// <summary>
        /// Without an event argument, RoutedEvent must be set before the arguments are raised.
        /// </summary>
        public MoveRoutedEventArgs() : base()
        {
        }
        public MoveRoutedEventArgs(RoutedEvent eve) : base(eve)
        {
        }

        public MoveRoutedEventArgs(RoutedEvent eve, object sender) : base(eve, sender)
        {
        } 
        #endregion

    }
}
