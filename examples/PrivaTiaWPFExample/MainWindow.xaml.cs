// Example for PrivaTia.WPF (006): one window using every public control. WPF cannot run here, so
// CI only compiles it; on Windows it starts as a program of its own.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using PrivaTia.WPF.Connector;
using PrivaTia.WPF.Itenso.Windows.Controls.ListViewLayout;

namespace PrivaTiaWPFExample
{
    public partial class MainWindow : Window
    {
        [STAThread]
        public static void Main()
        {
            new Application().Run(new MainWindow());
        }

        public MainWindow()
        {
            InitializeComponent();
            Volume.Value = 7;
            Date.SelectedDate = DateTime.Today;
            Contacts.ItemsSource = Enumerable.Range(100, 30).Select(n => n.ToString()).ToList();
            new VisualConnector().SetConnection(From, ConnectionDock.Right, To, ConnectionDock.Left, Canvas);
            Loaded += (s, e) => Contact.IsSelectedControl = true;
        }
    }

    /// <summary>Image column: a dot, green for even numbers.</summary>
    public class StateColumn : ImageGridViewColumn
    {
        protected override ImageSource GetImageSource(object value)
        {
            Brush brush = int.Parse((string)value) % 2 == 0 ? Brushes.Green : Brushes.Gray;
            return new DrawingImage(new GeometryDrawing(brush, null, new EllipseGeometry(new Point(5, 5), 5, 5)));
        }
    }
}
