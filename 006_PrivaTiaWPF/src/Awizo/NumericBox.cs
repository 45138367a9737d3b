using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace PrivaTia.WPF.Awizo
{
    /// <summary>
    /// Text box for a whole number: it takes digits only and keeps Value and Text in step.
    /// </summary>
    public class NumericBox : TextBox
    {
        public static readonly DependencyProperty ValueProperty =
          DependencyProperty.Register("Value", typeof(int), typeof(NumericBox),
             new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                 new PropertyChangedCallback(ValuePropertyChanged)));

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public NumericBox()
        {
            Text = Value.ToString();
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            foreach (char c in e.Text)
                if (!char.IsDigit(c))
                    e.Handled = true;
            base.OnPreviewTextInput(e);
        }

        /// <summary>
        /// Text that is no number (empty, pasted letters) leaves Value as it was.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            int value;
            if (int.TryParse(Text, out value))
                Value = value;
        }

        private static void ValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            NumericBox ctrl = sender as NumericBox;
            int shown;
            // Text already showing this number (say "05" for 5) is left as typed.
            if (ctrl != null && !(int.TryParse(ctrl.Text, out shown) && shown == (int)e.NewValue))
                ctrl.Text = e.NewValue.ToString();
        }
    }
}
