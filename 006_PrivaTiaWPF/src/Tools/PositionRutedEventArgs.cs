/*
 * Defines the four sides used by the move and position event arguments, along with routed event
 * arguments that carry a single side.
 */
using System.Windows;

namespace PrivaTia.WPF.Tools
{
    /// <summary>
    /// Possible Values for MoveRoutedEventArgs
    /// </summary>
    public enum PositionSide : byte
    {
        Left, Right, Top, Bottom
    }

    /// <summary>
    /// Position is Left, the first enum value, until it is set.
    /// </summary>
    public class PositionRutedEventArgs : RoutedEventArgs
    {
        #region Proprty

        private PositionSide position;

        public PositionSide Position
        {
            get { return position; }
            set { position = value; }
        }
        #endregion

        #region construtors
        public PositionRutedEventArgs() : base()
        {
        }

        public PositionRutedEventArgs(RoutedEvent eve) : base(eve)
        {
        }

        public PositionRutedEventArgs(RoutedEvent eve, object sender) : base(eve, sender)
        {
        }
        #endregion
    }
}
