// Small replacement for the 2008 WPF Toolkit (Microsoft.Windows.Controls), which NuGet does not serve.
// Only what PrivaTia.WPF's GalroliaDatePicker uses: Calendar and DatePicker, handing the work on to the
// framework's own System.Windows.Controls.Calendar and DatePicker, under the toolkit's XML namespace.
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/wpf/2008/toolkit", "Microsoft.Windows.Controls")]

namespace Microsoft.Windows.Controls
{
    /// <summary>The framework's calendar under the toolkit's name (a style may target this type).</summary>
    public class Calendar : System.Windows.Controls.Calendar
    {
    }

    /// <summary>
    /// The framework's date picker whose drop-down shows a toolkit Calendar carrying CalendarStyle:
    /// the framework picker would apply that style to its own calendar type, which a style
    /// targeting the toolkit Calendar does not fit.
    /// </summary>
    public class DatePicker : System.Windows.Controls.DatePicker
    {
        public static new readonly DependencyProperty CalendarStyleProperty =
            DependencyProperty.Register("CalendarStyle", typeof(Style), typeof(DatePicker),
            new PropertyMetadata(null, OnCalendarStyleChanged));

        public new Style CalendarStyle
        {
            get { return (Style)GetValue(CalendarStyleProperty); }
            set { SetValue(CalendarStyleProperty, value); }
        }

        private readonly Calendar calendar = new Calendar();

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ShowCalendar();
        }

        private static void OnCalendarStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DatePicker picker = (DatePicker)d;
            picker.calendar.Style = (Style)e.NewValue;
            picker.ShowCalendar();
        }

        /// <summary>Once templated and styled, the drop-down holds the toolkit calendar.</summary>
        private void ShowCalendar()
        {
            Popup popup = GetTemplateChild("PART_Popup") as Popup;
            if (popup != null && CalendarStyle != null)
                popup.Child = calendar;
        }
    }
}
