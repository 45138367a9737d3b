using System.Collections.Generic;
using System.Windows;

namespace PrivaTia.WPF.Connector
{
    /// <summary>
    /// Routes the line between two connected elements: a straight line from the middle of the
    /// start's docked side to the middle of the end's.
    /// </summary>
    public static class PathFinder
    {
        public static List<Point> GetConnectionLine(ConnectorInfo start, ConnectorInfo end)
        {
            return new List<Point> { GetDockPoint(start), GetDockPoint(end) };
        }

        private static Point GetDockPoint(ConnectorInfo info)
        {
            double width = info.ItemSize.Width;
            double height = info.ItemSize.Height;
            switch (info.ConnectionDock)
            {
                case ConnectionDock.Left: return new Point(info.Left, info.Top + height / 2);
                case ConnectionDock.Top: return new Point(info.Left + width / 2, info.Top);
                case ConnectionDock.Right: return new Point(info.Left + width, info.Top + height / 2);
                default: return new Point(info.Left + width / 2, info.Top + height);
            }
        }
    }
}
