/*
 * Attached properties that make a WPF ListView sort when a GridViewColumnHeader is clicked.
 * Setting Command or AutoSort on the list registers ColumnHeader_Click for the header click routed
 * event. A click reads the column's PropertyName and either passes that name to the command or,
 * with AutoSort, calls ApplySort on the list's Items view. ApplySort keeps one sort description,
 * flips its direction on repeated clicks of a column, and draws a SortAdorner arrow on the clicked
 * header. The current header and arrow live in static fields, so one sorted column is tracked
 * across the application.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;
using System.ComponentModel;

namespace QualaZo.QualaZo_II.Tools.UI
{
     public class GridViewSort
        {
            /// <summary>
            /// The Command callback acts on any ItemsControl but leaves the handler alone while
            /// AutoSort is on, since AutoSort already added it. It adds the handler when a command
            /// is first set and removes it when the command is cleared, so swapping one command for
            /// another changes nothing.
            /// </summary>
            public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached
                    ("Command", typeof(ICommand), typeof(GridViewSort), new UIPropertyMetadata(null, (o, e) =>
                    {
                        var item = o as ItemsControl;
                        if (item != null)
                        {
                            if (!GetAutoSort(item))
            {
                                if (e.OldValue != null && e.NewValue == null)
                                    item.RemoveHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));
                                if (e.OldValue == null && e.NewValue != null)
                                    item.AddHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));
                            }
                        }
                    }));
            public static ICommand GetCommand(DependencyObject obj)
            {
                return (ICommand)obj.GetValue(CommandProperty);
            }
            public static void SetCommand(DependencyObject obj, ICommand value)
            {
                obj.SetValue(CommandProperty, value);
            }

        /// <summary>
        /// AutoSort applies only to a ListView. Switching from false to true adds the header click
        /// handler, and switching from true to false removes it.
        /// </summary>
        public static readonly DependencyProperty AutoSortProperty = DependencyProperty.RegisterAttached
                ("AutoSort", typeof(bool), typeof(GridViewSort), new UIPropertyMetadata(false, (o, e) => {
                var item = o as ListView;
                if (item != null)
                {
                    if (GetCommand(item) == null) // Don't change click handler if a command is set
                    {
                        bool oldValue = (bool)e.OldValue;
                        bool newValue = (bool)e.NewValue;
                        if (oldValue && !newValue)
                        {
                            item.RemoveHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));
                        }
                        if (!oldValue && newValue)
                        {
                            item.AddHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));
                        }
                    }
                }
            }));
        public static bool GetAutoSort(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoSortProperty);
        }

        public static void SetAutoSort(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoSortProperty, value);
        }
                   
            /// <summary>
            /// Set on each GridViewColumn; the click handler ignores any header whose column lacks
            /// it.
            /// </summary>
            public static readonly DependencyProperty PropertyNameProperty = DependencyProperty.RegisterAttached
                ("PropertyName", typeof(string), typeof(GridViewSort), new UIPropertyMetadata(null));
            /// <summary>
            /// A null object yields an empty string instead of a lookup.
            /// </summary>
            public static string GetPropertyName(DependencyObject obj)
            {
                string str = "";
                if (obj != null)
                {
                    str = (string)obj.GetValue(PropertyNameProperty);
                }
                return str;
            }
            public static void SetPropertyName(DependencyObject obj, string value)
            {
                obj.SetValue(PropertyNameProperty, value);
            }

           
            /// <summary>
            /// The change callback copies the brush into the static SortAdorner.Brush, so the last
            /// value set on any element colours every arrow.
            /// </summary>
            public static readonly DependencyProperty SortBrushProperty = DependencyProperty.RegisterAttached
                ("SortBrush", typeof(Brush), typeof(GridViewSort), new UIPropertyMetadata(Brushes.Blue, (_do, _dp) =>
                {
                    SortAdorner.Brush = _dp.NewValue as Brush;
                }));
            public static Brush GetSortBrush(DependencyObject obj)
            {
                return (Brush)obj.GetValue(SortBrushProperty);
            }
            public static void SetSortBrush(DependencyObject obj, Brush value)
            {
                obj.SetValue(SortBrushProperty, value);
            }
            /// <summary>
            /// These fields hold the arrow currently shown and the header it sits on. They are
            /// shared by all lists so that a click can remove the previous arrow before a new one
            /// is placed.
            /// </summary>
            private static GridViewSort.SortAdorner _CurAdorner = null;
            private static GridViewColumnHeader _CurSortCol = null;
            /// <summary>
            /// The handler is registered on the list and receives header clicks bubbling up from
            /// the GridView; OriginalSource is the clicked header.
            /// </summary>
            private static void ColumnHeader_Click(object sender, RoutedEventArgs e)
            {
                var headerClicked = e.OriginalSource as GridViewColumnHeader;
                if (headerClicked != null)
                {
                    // The old arrow is removed and the clicked header becomes current even when
                    // its column has no PropertyName.
                    if (_CurSortCol != null && _CurAdorner != null)
                        AdornerLayer.GetAdornerLayer(_CurSortCol).Remove(_CurAdorner as Adorner);
                    _CurSortCol = headerClicked;
                    string propertyName = GetPropertyName(headerClicked.Column);
                    if (!string.IsNullOrEmpty(propertyName))
                    {
                        // Walks up the visual tree to the owning ListView, where Command and
                        // AutoSort are set.
                        ListView listView = GetAncestor<ListView>(headerClicked) as ListView;
                        if (listView != null)
                        {
                            // A command takes precedence over AutoSort and receives only the
                            // property name. With a command, the old arrow is removed above, and a
                            // new one is drawn only if ApplySort runs.
                            ICommand command = GetCommand(listView);
                            if (command != null)
                            {
                                if (command.CanExecute(propertyName))
                                {
                                    command.Execute(propertyName);
                                }
                            }
                            else if (GetAutoSort(listView))
                            {
                                // listView.Items is an ItemCollection, which is the
                                // ICollectionView sorted here.
                                ApplySort(listView.Items, propertyName);
                            }                          
                        }
                    }
                }
            }

        /// <summary>
        /// Returns the nearest visual ancestor of type T, starting from the parent of reference.
        /// </summary>
        public static T GetAncestor<T>(DependencyObject reference) where T : DependencyObject
            {
                DependencyObject parent = VisualTreeHelper.GetParent(reference);
                while (!(parent is T))
                {
                    parent = VisualTreeHelper.GetParent(parent);
                }
                if (parent != null)
                    return (T)parent;
                else
                    return null;
            }

       
            /// <summary>
            /// Sorts by a single property and flips the direction when that property was already
            /// the first sort description; all earlier descriptions are cleared.
            /// </summary>
            public static void ApplySort(ICollectionView view, string propertyName)
            {
             
                var direction = ListSortDirection.Ascending;
                if (view.SortDescriptions.Count > 0)
                {
                    SortDescription currentSort = view.SortDescriptions[0];
                    // Example: the first click on Name adds Name descending below and recurses, so
                    // it becomes ascending here. The next click on Name sees ascending and
                    // switches to descending. A click on Age while Name is sorted starts Age
                    // ascending.
                    if (currentSort.PropertyName == propertyName)
                    {
                        if (currentSort.Direction == ListSortDirection.Ascending)
                            direction = ListSortDirection.Descending;
                        else
                            direction = ListSortDirection.Ascending;
                    }
                    view.SortDescriptions.Clear();
                    // The arrow goes on the header from the most recent click, and none is drawn
                    // while no header has been clicked.
                    if (_CurSortCol != null)
                    {
                        _CurAdorner = new GridViewSort.SortAdorner(_CurSortCol, direction);
                        AdornerLayer.GetAdornerLayer(_CurSortCol).Add(_CurAdorner as Adorner);
                    }
                }
                else
                {
                    // With no sort yet, a descending entry is added and the method calls itself, so
                    // the branch above then flips it to ascending, clears it and places the arrow.
                    view.SortDescriptions.Add(new SortDescription(propertyName, ListSortDirection.Descending));
                    ApplySort(view, propertyName);
                    return;
                }
                    // An empty property name leaves the view with no sort description after the
                    // Clear above.
                    if (!string.IsNullOrEmpty(propertyName))
                {                  
                    // An exception while adding the description is swallowed, which leaves the
                    // view unsorted.
                    try
                    {
                        view.SortDescriptions.Add(new SortDescription(propertyName, direction));
                    }
                    catch
                    {
                    }             
                }

            }

            /// <summary>
            /// Draws a small triangle at the right of the adorned header to show the sort
            /// direction.
            /// </summary>
            public class SortAdorner : Adorner
            {
                /// <summary>
                /// The brush is static, so every SortAdorner uses the one set through the SortBrush
                /// attached property.
                /// </summary>
                private static Brush _Brush;
                public static Brush Brush
                {
                    get { return _Brush; }
                    set { _Brush = value; }
                }

                private ListSortDirection _Direction;
                public ListSortDirection Direction
                {
                    get { return _Direction; }
                    private set { _Direction = value; }
                }

                /// <summary>
                /// Both triangles are 10 by 5 units. The ascending one has its point at the bottom
                /// and the descending one at the top.
                /// </summary>
                private static readonly Geometry _AscGeometry =
                Geometry.Parse("M 0,0 L 10,0 L 5,5 Z");
                private static readonly Geometry _DescGeometry =
                    Geometry.Parse("M 0,5 L 10,5 L 5,0 Z");
                public SortAdorner(UIElement element, ListSortDirection dir)
                    : base(element)
                {
                    this.Direction = dir;
                }

                protected override void OnRender(DrawingContext drawingContext)
                {
                    base.OnRender(drawingContext);
                    // Headers narrower than 20 get no arrow.
                    if (AdornedElement.RenderSize.Width < 20)
                        return;
                    // Shifts the triangle to 15 units from the right edge and centres its 5-unit
                    // height, so a 100 by 24 header puts it at (85, 9.5).
                    drawingContext.PushTransform(
                     new TranslateTransform(
                     AdornedElement.RenderSize.Width - 15,
                     (AdornedElement.RenderSize.Height - 5) / 2));
                    drawingContext.DrawGeometry(Brush, null,
                                                this.Direction == ListSortDirection.Ascending ?
                                                    _AscGeometry : _DescGeometry);
                    drawingContext.Pop();
                }
            }
        }
    
}
