/*
 * Holds the code-behind of a slider control that keeps an unsigned Value between Min and Max and
 * moves it by Step through plus and minus button handlers. The values live in dependency
 * properties so XAML can bind to them. A change callback on Value turns every effective change
 * into a bubbling ValueChanged routed event that carries the old and new values. A separate set of
 * double properties describes a level meter, and its range is independent of the slider's range.
 */
namespace PrivaTia.WPF.Awizo
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class ValueSlider
    {
        [System.ComponentModel.Category("Slider")]
        [System.ComponentModel.Bindable(true)]
        public static readonly DependencyProperty MinProperty = DependencyProperty.Register("Min", typeof(uint), typeof(ValueSlider));

        [System.ComponentModel.Category("Slider")]
        [System.ComponentModel.Bindable(true)]
        public static readonly DependencyProperty MaxProperty = DependencyProperty.Register("Max", typeof(uint), typeof(ValueSlider));

        /// <summary>
        /// Only this property has a change callback, so ValueChanged tracks Value alone. Nothing
        /// here coerces Value into Min..Max, so a direct assignment or a binding can leave it
        /// outside that range; only the button handlers clamp it.
        /// </summary>
        [System.ComponentModel.Category("Slider")]
        [System.ComponentModel.Bindable(true)]
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(uint), typeof(ValueSlider), new PropertyMetadata(OnValueChanged));

        [System.ComponentModel.Category("Slider")]
        [System.ComponentModel.Bindable(true)]
        public static readonly DependencyProperty ButtonStyleProperty = DependencyProperty.Register("ButtonStyle", typeof(Style), typeof(ValueSlider));

        [System.ComponentModel.Category("Slider")]
        [System.ComponentModel.Bindable(true)]
        public static readonly DependencyProperty StepProperty = DependencyProperty.Register("Step", typeof(uint), typeof(ValueSlider));

        /// <summary>
        /// This is assigned in the static constructor, which runs before any instance exists, so
        /// OnValueChanged can always raise a registered event.
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent;

        [System.ComponentModel.Category("Slider")]
        public static readonly DependencyProperty TouchButtonVisibleProperty = DependencyProperty.Register("TouchButtonVisible", typeof(Visibility), typeof(ValueSlider), new UIPropertyMetadata(Visibility.Visible));

        /// <summary>
        /// The level meter's range is a double range with defaults of 0 to 100, kept apart from the
        /// uint Min and Max of the slider.
        /// </summary>
        [System.ComponentModel.Category("LevelMeter")]
        [System.ComponentModel.Bindable(true)]
        public static readonly DependencyProperty LevelMinProperty = DependencyProperty.Register("LevelMin", typeof(double), typeof(ValueSlider), new UIPropertyMetadata((double)0));

        [System.ComponentModel.Category("LevelMeter")]
        [System.ComponentModel.Bindable(true)]
        public static readonly DependencyProperty LevelMaxProperty = DependencyProperty.Register("LevelMax", typeof(double), typeof(ValueSlider), new UIPropertyMetadata((double)100));

        [System.ComponentModel.Category("LevelMeter")]
        [System.ComponentModel.Bindable(true)]
        public static readonly DependencyProperty LevelValueProperty = DependencyProperty.Register("LevelValue", typeof(double), typeof(ValueSlider), new UIPropertyMetadata((double)0));

        [System.ComponentModel.Category("Slider")]
        public static readonly DependencyProperty ThumbBackgroundFillBrushProperty = DependencyProperty.Register("ThumbBackgroundFillBrush", typeof(System.Windows.Media.Brush), typeof(ValueSlider));

        static ValueSlider()
        {
            ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<uint>), typeof(ValueSlider));
        }

        /// <summary>
        /// Builds a vertical-default linear gradient with three stops at offsets 0.2, 0.5 and 1.0,
        /// going from the lightest to the darkest of the three colours set here.
        /// </summary>
        private static System.Windows.Media.Brush GetInitBrush()
        {
            System.Windows.Media.LinearGradientBrush lbrush = new System.Windows.Media.LinearGradientBrush();
            lbrush.GradientStops = new System.Windows.Media.GradientStopCollection();
            System.Windows.Media.GradientStopCollection collection = lbrush.GradientStops;
            System.Windows.Media.Color color = new System.Windows.Media.Color();
            color.R = 230;
            color.G = 234;
            color.B = 245;
            collection.Add(new System.Windows.Media.GradientStop(color, 0.2));
            System.Windows.Media.GradientStopCollection collection2 = lbrush.GradientStops;
            System.Windows.Media.Color color2 = new System.Windows.Media.Color();
            color2.R = 207;
            color2.G = 215;
            color2.B = 226;
            collection2.Add(new System.Windows.Media.GradientStop(color2, 0.5));
            System.Windows.Media.GradientStopCollection collection3 = lbrush.GradientStops;
            System.Windows.Media.Color color3 = new System.Windows.Media.Color();
            color3.R = 196;
            color3.G = 203;
            color3.B = 216;
            collection3.Add(new System.Windows.Media.GradientStop(color3, 1.0));
            return lbrush;
        }

        /// <summary>
        /// Min, Max and Step are registered without metadata, so they read as 0 until the
        /// constructor assigns them.
        /// </summary>
        public uint Min
        {
            get
            {
                return (uint)GetValue(MinProperty);
            }
            set
            {
                SetValue(MinProperty, value);
            }
        }


        public uint Max
        {
            get
            {
                return (uint)GetValue(MaxProperty);
            }
            set
            {
                SetValue(MaxProperty, value);
            }
        }

        public uint Value
        {
            get
            {
                return (uint)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        public uint Step
        {
            get
            {
                return (uint)GetValue(StepProperty);
            }
            set
            {
                SetValue(StepProperty, value);
            }
        }

        public Style ButtonStyle
        {
            get
            {
                return (Style)GetValue(ButtonStyleProperty);
            }
            set
            {
                SetValue(ButtonStyleProperty, value);
            }
        }

        public System.Windows.Media.Brush ThumbBackgroundFillBrush
        {
            get
            {
                return (System.Windows.Media.Brush)GetValue(ThumbBackgroundFillBrushProperty);
            }
            set
            {
                SetValue(ThumbBackgroundFillBrushProperty, value);
            }
        }

        public double LevelMin
        {
            get
            {
                return (double)GetValue(LevelMinProperty);
            }
            set
            {
                SetValue(LevelMinProperty, value);
            }
        }

        public double LevelMax
        {
            get
            {
                return (double)GetValue(LevelMaxProperty);
            }
            set
            {
                SetValue(LevelMaxProperty, value);
            }
        }

        public double LevelValue
        {
            get
            {
                return (double)base.GetValue(LevelValueProperty);
            }
            set
            {
                base.SetValue(LevelValueProperty, value);
            }
        }

        public Visibility TouchButtonVisible
        {
            get
            {
                return (Visibility)base.GetValue(TouchButtonVisibleProperty);
            }
            set
            {
                base.SetValue(TouchButtonVisibleProperty, value);
            }
        }

        public event RoutedPropertyChangedEventHandler<uint> ValueChanged
        {
            add
            {
                base.AddHandler(ValueChangedEvent, value);
            }
            remove
            {
                base.RemoveHandler(ValueChangedEvent, value);
            }
        }

        /// <summary>
        /// The defaults are set after InitializeComponent as local values. Moving Value from its
        /// registered default of 0 to 50 already fires OnValueChanged during construction.
        /// </summary>
        public ValueSlider()
        {
            InitializeComponent();
            this.Min = 0;
            this.Max = 100;
            this.Value = 50;
            this.Step = 10;
        }

        /// <summary>
        /// Clamps at Max instead of stepping past it. For example, with Value 95, Step 10 and Max
        /// 100, the sum 105 exceeds 100, so Value becomes 100. With Value 50 the result is 60.
        /// </summary>
        private void buttonPlus_Click(object sender, RoutedEventArgs e)
        {
            if (Value + Step > Max) Value = Max;
            else Value += Step;
        }

        /// <summary>
        /// Compares Value against Step + Min instead of subtracting first, because Value - Step on
        /// uint would wrap below zero. For example, with Min 0, Step 10 and Value 5, the test 5
        /// &lt; 10 sets Value to 0. With Value 50 the result is 40.
        /// </summary>
        private void buttonMinus_Click(object sender, RoutedEventArgs e)
        {
            if (Value < Step + Min) Value = Min;
            else Value -= Step;
        }

        /// <summary>
        /// Dependency property callbacks are static, so the instance comes from d. The event is
        /// raised only when the property system sees an actual change, so assigning the same value
        /// fires nothing.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ValueSlider ctrl = (ValueSlider)d;
            // The boxed old and new values are cast back to uint, which is the type registered for
            // ValueProperty.
            var newEventArgs = new RoutedPropertyChangedEventArgs<uint>((uint)e.OldValue, (uint)e.NewValue);
            // Setting RoutedEvent before RaiseEvent is required, because RaiseEvent needs to know
            // which routed event to route.
            newEventArgs.RoutedEvent = ValueSlider.ValueChangedEvent;
            ctrl.RaiseEvent(newEventArgs);
        }
    }
}
