using System.Windows;

namespace PrivaTia.WPF.Connector
{
    /// <summary>
    /// Where a connected element lies on the canvas and on which of its sides the line docks.
    /// </summary>
    public class ConnectorInfo
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public Size ItemSize { get; set; }
        public Point ItemCenter { get; set; }
        public ConnectionDock ConnectionDock { get; set; }
    }
}
