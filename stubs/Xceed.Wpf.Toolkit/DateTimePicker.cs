// Small replacement for the DateTimePicker of Xceed's Extended WPF Toolkit (not served by NuGet),
// written from QualaZo's StateControl.xaml: a text box showing Value in FormatString, that reads
// the date and time typed back into Value on Enter or when it loses focus.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>Custom: Value is shown and read in FormatString.</summary>
    public enum DateTimeFormat
    {
        Custom,
    }

    public class DateTimePicker : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(DateTime?), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, Show));
        public static readonly DependencyProperty FormatProperty = DependencyProperty.Register("Format", typeof(DateTimeFormat), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(DateTimeFormat.Custom, Show));
        public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register("FormatString", typeof(string), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(null, Show));

        /// <summary>Null while the box is empty.</summary>
        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public DateTimeFormat Format
        {
            get { return (DateTimeFormat)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        /// <summary>A .NET date and time format; null for the culture's general one.</summary>
        public string FormatString
        {
            get { return (string)GetValue(FormatStringProperty); }
            set { SetValue(FormatStringProperty, value); }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                ReadText();
            base.OnKeyDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            ReadText();
            base.OnLostKeyboardFocus(e);
        }

        /// <summary>Text that is no date leaves Value as it was and is shown again.</summary>
        private void ReadText()
        {
            DateTime value;
            if (string.IsNullOrWhiteSpace(Text))
                Value = null;
            else if ((FormatString != null && DateTime.TryParseExact(Text, FormatString, CultureInfo.CurrentCulture, DateTimeStyles.None, out value))
                     || DateTime.TryParse(Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out value))
                Value = value;
            Show(this, default(DependencyPropertyChangedEventArgs));
        }

        private static void Show(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (DateTimePicker)d;
            picker.Text = picker.Value?.ToString(picker.FormatString, CultureInfo.CurrentCulture) ?? "";
        }
    }
}
