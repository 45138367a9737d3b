/*
 * Draws a connector line between two elements on a ConectionCanvas by binding a Path's geometry to
 * where both elements sit. SetConnection builds a MultiBinding over ten values and attaches it to
 * Path.Data. The values are the margin, Canvas.Left, Canvas.Top, ActualWidth and ActualHeight of
 * the start element, then the same five of the end element. Whenever one of them changes, WPF
 * reruns ConnectorBindingConverter.Convert, which builds two ConnectorInfo records, asks
 * PathFinder.GetConnectionLine for the corner points and returns a polyline PathGeometry. The
 * converter reads the values by position, so the binding order is fixed.
 */
using System;



using System.Windows.Media;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Data;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Globalization;

namespace PrivaTia.WPF.Connector
{
    /// <summary>
    /// Owns a single Path, so calling SetConnection again rebinds the same line instead of drawing
    /// a second one.
    /// </summary>
    public class VisualConnector
    {
        /// <summary>
        /// Created once in the constructor and reused; the converter's result becomes its Data.
        /// </summary>
        private Path shapeConnectorBase = null;

        public VisualConnector()
        {
            // A 1-pixel black stroke with a transparent fill, so only the polyline itself is
            // visible.
            shapeConnectorBase = new Path();
            shapeConnectorBase.StrokeThickness = 1;
            shapeConnectorBase.Fill = System.Windows.Media.Brushes.Transparent;
            shapeConnectorBase.Stroke = System.Windows.Media.Brushes.Black;
            shapeConnectorBase.Margin = new Thickness(0);
        }

        /// <summary>
        /// Sets the connection between the two shapes.
        /// </summary>
        /// <param name="start">The start shape.</param>
        /// <param name="startDock">dock of the start shape.</param>
        /// <param name="end">end of the start end shape.</param>
        /// <param name="endDock">dock of the end shape.</param>
        /// <param name="parent">canvas as model-space for the connection.</param>
        public void SetConnection(FrameworkElement start, ConnectionDock startDock, FrameworkElement end, ConnectionDock endDock, ConectionCanvas parent)
        {
            // All three element arguments are required; if any is null an ArgumentNullException
            // without a parameter name is thrown and nothing is bound.
            if (start != null && end != null && parent != null)
            {
                MultiBinding binding = CreateConnectorBinding(start, startDock, end, endDock);
                Connect(binding, parent);
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Creates the bindings for the connection of the start- and the end-shape specifying the position, dock, size... 
        /// </summary>
        /// <param name="start">The start shape.</param>
        /// <param name="startDock">dock of the start shape.</param>
        /// <param name="end">end of the end shape.</param>
        /// <param name="endDock">dock of the end shape.</param>
        /// <returns></returns>
        private MultiBinding CreateConnectorBinding(FrameworkElement start, ConnectionDock startDock, FrameworkElement end, ConnectionDock endDock)
        {
            MultiBinding binding = new MultiBinding();
            // The converter reads the docks from this array by position: index 0 for the start
            // element, index 1 for the end element.
            binding.ConverterParameter = new ConnectionDock[] { startDock, endDock };
            binding.Converter = new ConnectorBindingConverter();
            // Bindings 0 to 4 describe the start element and 5 to 9 the end element, each in the
            // order margin, left, top, width, height; inserting or reordering one shifts every
            // index the converter reads.
            Binding tempBinding = new Binding();
            tempBinding.Source = start; tempBinding.Path = new PropertyPath(Shape.MarginProperty);
            binding.Bindings.Add(tempBinding);
            tempBinding = new Binding();
            tempBinding.Source = start; tempBinding.Path = new PropertyPath(Canvas.LeftProperty);
            binding.Bindings.Add(tempBinding);
            tempBinding = new Binding();
            tempBinding.Source = start; tempBinding.Path = new PropertyPath(Canvas.TopProperty);
            binding.Bindings.Add(tempBinding);
            tempBinding = new Binding();
            // ActualWidth and ActualHeight follow the laid-out size, so the line also adapts to
            // elements that have no explicit Width or Height.
            tempBinding.Source = start; tempBinding.Path = new PropertyPath(Shape.ActualWidthProperty);
            binding.Bindings.Add(tempBinding);
            tempBinding = new Binding();
            tempBinding.Source = start; tempBinding.Path = new PropertyPath(Shape.ActualHeightProperty);
            binding.Bindings.Add(tempBinding);
            tempBinding = new Binding();
            tempBinding.Source = end; tempBinding.Path = new PropertyPath(Shape.MarginProperty);
            binding.Bindings.Add(tempBinding);
            tempBinding = new Binding();
            tempBinding.Source = end; tempBinding.Path = new PropertyPath(Canvas.LeftProperty);
            binding.Bindings.Add(tempBinding);
            tempBinding = new Binding();
            tempBinding.Source = end; tempBinding.Path = new PropertyPath(Canvas.TopProperty);
            binding.Bindings.Add(tempBinding);
            tempBinding = new Binding();
            tempBinding.Source = end; tempBinding.Path = new PropertyPath(Shape.ActualWidthProperty);
            binding.Bindings.Add(tempBinding);
            tempBinding = new Binding();
            tempBinding.Source = end; tempBinding.Path = new PropertyPath(Shape.ActualHeightProperty);
            binding.Bindings.Add(tempBinding);
            return binding;
        }

        //Creates the bindings for the connection of the start- and the end-shape
        private void Connect(MultiBinding binding, ConectionCanvas parent)
        {
            // Setting the binding replaces any earlier one on Data, so a repeated call moves the
            // existing line to the new pair of elements.
            shapeConnectorBase.SetBinding(Path.DataProperty, binding);
            // The Contains check adds the Path to the canvas only once, since the panel would
            // reject an element it already holds.
            if (!parent.Children.Contains(shapeConnectorBase))
            {
                parent.Children.Add(shapeConnectorBase);
            }
        }
    }

    /// <summary>
    /// One-way multi-value converter that turns the ten bound placement values into the connector's
    /// geometry.
    /// </summary>
    public class ConnectorBindingConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter is the two-element dock array built by CreateConnectorBinding.
            ConnectionDock[] connectionDocks = parameter as ConnectionDock[];
            PathGeometry pathGeometry = null;
            Thickness? startMargin = values[0] as Thickness?;
            double? startLeft = values[1] as double?;
            double? startTop = values[2] as double?;
            double? startWith = values[3] as double?;
            double? startHeight = values[4] as double?;
            // A missing width or height becomes 0 in ItemSize; Canvas.Left or Canvas.Top of NaN
            // counts as not set, and with no margin value either the coordinate becomes 0.
            ConnectorInfo startInfo = new ConnectorInfo
            {
                ItemSize = new Size(startWith.HasValue ? startWith.Value : 0, startHeight.HasValue ? startHeight.Value : 0),
                Left = !startLeft.Value.Equals(double.NaN) ? startLeft.Value : (startMargin.HasValue ? startMargin.Value.Left : 0),
                Top = !startTop.Value.Equals(double.NaN) ? startTop.Value : (startMargin.HasValue ? startMargin.Value.Top : 0),
            };

            // The centre is taken from Left and Top, which fall back to the margin when Canvas.Left or Canvas.Top is not set.
            // Example: margin 40,10 with a size of 100×20 gives (90,20).
            if (startMargin.HasValue)
            {
                startInfo.ItemCenter = new Point(startInfo.Left + startWith.Value / 2, startInfo.Top + startHeight.Value / 2);
            }
            // ItemCenter keeps its default when the margin value is missing; the dock is assigned
            // either way.
            startInfo.ConnectionDock = connectionDocks[0];

            // The end element is read the same way from values 5 to 9.
            Thickness? endMargin = values[5] as Thickness?;
            double? endLeft = values[6] as double?;
            double? endTop = values[7] as double?;
            double? endWith = values[8] as double?;
            double? endHeight = values[9] as double?;
            ConnectorInfo endInfo = new ConnectorInfo
            {
                ItemSize = new Size(endWith.HasValue ? endWith.Value : 0, endHeight.HasValue ? endHeight.Value : 0),
                Left = !endLeft.Value.Equals(double.NaN) ? endLeft.Value : (endMargin.HasValue ? endMargin.Value.Left : 0),
                Top = !endTop.Value.Equals(double.NaN) ? endTop.Value : (endMargin.HasValue ? endMargin.Value.Top : 0)
            };

            if (endMargin.HasValue)
            {
                endInfo.ItemCenter = new Point(endInfo.Left + endWith.Value / 2, endInfo.Top + endHeight.Value / 2);
            }
            endInfo.ConnectionDock = connectionDocks[1];

            // A null result leaves pathGeometry null, so the Path draws nothing.
            List<Point> points = PathFinder.GetConnectionLine(startInfo, endInfo);

            if (points != null)
            {
                // The first point becomes the figure's start and the rest form one stroked
                // PolyLineSegment; points (0,0), (50,0), (50,30) give a start at (0,0) and a
                // segment through (50,0) and (50,30).
                PathFigure pFigure = new PathFigure();
                //Startpunkt setzen
                pFigure.StartPoint = points[0];

                //Startpunkt aus der liste entfernen da er nicht mehr benötigt wird. 
                //Wir müssen wissen wie viele Punkte wir ohne den StartPunkt haben.
                points.RemoveAt(0);

                pFigure.Segments.Add(new PolyLineSegment(new PointCollection(points), true));

                pathGeometry = new PathGeometry();

                pathGeometry.Figures.Add(pFigure);
            }
            return (pathGeometry);
        }

        /// <summary>
        /// Geometry cannot be turned back into element positions, so the binding works one way
        /// only.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

}
