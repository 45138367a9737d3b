/*
 * A WPF user control that wraps an inner date picker, PART_DatePicker, and exposes its styling and
 * data as dependency properties. Subscribing to its SelectedDateChanged event subscribes straight
 * to the inner picker. When a calendar reports a new selection, the control closes the picker's
 * drop-down and copies the date into the picker. When the picker loads, its template button gets a
 * replacement template and a tooltip binding.
 */
using Microsoft.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SeldaRix.Data;

namespace PrivaTia.WPF
{
	/// <summary>
	/// Interaction logic for GalroliaDatePicker.xaml
	/// </summary>
	[Serializable]
	public partial class GalroliaDatePicker : UserControl
	{
		Microsoft.Windows.Controls.Calendar calendar;
		/// <summary>
		/// The default image comes from a pack URI resource. It is built once, when the type
		/// initializes, and every instance uses that same BitmapImage as its default.
		/// </summary>
		public static DependencyProperty ButtonImageSourceProperty = DependencyProperty.Register("ButtonImageSource", typeof(ImageSource), 
			typeof(GalroliaDatePicker),new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/PrivaTia.WPF;component/GalroliaDatePicker/timespan.png"))));

		/// <summary>
		/// Defaults to true when no value is set.
		/// </summary>
		public static DependencyProperty IsFutureEnabledProperty = DependencyProperty.Register("IsFutureEnabled", typeof(bool), 
			typeof(GalroliaDatePicker),new PropertyMetadata(true));

		/// <summary>
		/// Registered without metadata, so the default is null and the getter returns null.
		/// </summary>
		public static DependencyProperty SelectedDateProperty = DependencyProperty.Register("SelectedDate", typeof(Nullable<DateTime>), typeof(GalroliaDatePicker));
		public static DependencyProperty TaskDayBackgroundProperty = DependencyProperty.Register("TaskDayBackground", typeof(Brush), typeof(GalroliaDatePicker));
		public static DependencyProperty TextBoxBackgroundProperty = DependencyProperty.Register("TextBoxBackground", typeof(Brush), typeof(GalroliaDatePicker));
		public static DependencyProperty TextBoxContextMenuProperty = DependencyProperty.Register("TextBoxContextMenu", typeof(ContextMenu), typeof(GalroliaDatePicker));
		public static DependencyProperty TaskDayBorderBrushProperty = DependencyProperty.Register("TaskDayBorderBrush", typeof(Brush), typeof(GalroliaDatePicker));
		public static DependencyProperty NoDateTextProperty = DependencyProperty.Register("NoDateText", typeof(string), typeof(GalroliaDatePicker));
		public static DependencyProperty CalendarButtonToolTipProperty = DependencyProperty.Register("CalendarButtonToolTip", typeof(string), typeof(GalroliaDatePicker));
		public static DependencyProperty TaskDaysProperty = DependencyProperty.Register("TaskDays", typeof(ObservableCollection<TaskDayItem>), typeof(GalroliaDatePicker));
		
		
		/// <summary>
		/// InitializeComponent loads the XAML, which creates PART_DatePicker; the event accessors
		/// below depend on it.
		/// </summary>
		public GalroliaDatePicker()
		{
			InitializeComponent();
		}
	

		#region Events

		/// <summary>
		/// The add and remove accessors store handlers on PART_DatePicker, not on this control, so
		/// those handlers run whenever the inner picker raises the event.
		/// </summary>
		public event EventHandler<SelectionChangedEventArgs> SelectedDateChanged
		{
			add
			{
				PART_DatePicker.SelectedDateChanged += value;
			}
			remove
			{
				PART_DatePicker.SelectedDateChanged -= value;
			}
		} 
		#endregion
		
		#region Properies

		public ImageSource ButtonImageSource
		{
			get { return (ImageSource)GetValue(ButtonImageSourceProperty); }
			set { SetValue(ButtonImageSourceProperty, value); }
		}

		public bool IsFutureEnabled
		{
			// Object.Equals with a boxed true yields false for any stored value other than true,
			// including null.
			get { return Object.Equals(GetValue(IsFutureEnabledProperty), true); }
			set { SetValue(IsFutureEnabledProperty, value); }
		}

		public DateTime? SelectedDate
		{
			get { return GetValue(SelectedDateProperty) as DateTime?; }
			set { SetValue(SelectedDateProperty, value); }
		}


		

		public Brush TaskDayBackground
		{
			get { return GetValue(TaskDayBackgroundProperty) as Brush; }
			set { SetValue(TaskDayBackgroundProperty, value); }
		}

		public Brush TextBoxBackground
		{
			get { return GetValue(TextBoxBackgroundProperty) as Brush; }
			set { SetValue(TextBoxBackgroundProperty, value); }
		}

		public ContextMenu TextBoxContextMenu
		{
			get { return GetValue(TextBoxContextMenuProperty) as ContextMenu; }
			set { SetValue(TextBoxContextMenuProperty, value); }
		}
		
		public Brush TaskDayBorderBrush
		{
			get { return GetValue(TaskDayBorderBrushProperty) as Brush; }
			set { SetValue(TaskDayBorderBrushProperty, value); }
		}

		public string NoDateText
		{
			get { return GetValue(NoDateTextProperty) as string; }
			set { SetValue(NoDateTextProperty, value); }
		}

		public string CalendarButtonToolTip
		{
			get { return GetValue(CalendarButtonToolTipProperty) as string; }
			set { SetValue(CalendarButtonToolTipProperty, value); }
		}

		public ObservableCollection<TaskDayItem> TaskDays
		{
			get { return GetValue(TaskDaysProperty) as ObservableCollection<TaskDayItem>; }
			set { SetValue(TaskDaysProperty, value); }
		}

		/// <summary>
		/// Because the field is static, one dictionary is shared by every GalroliaDatePicker
		/// instance.
		/// </summary>
		public static Dictionary<DateTime, string> dict = new Dictionary<DateTime, string>();


		#endregion

		#region Event Handlers

		/// <summary>
		/// The drop-down is closed before the date is copied. Setting PART_DatePicker.SelectedDate
		/// then raises the inner event, and with it the handlers added through SelectedDateChanged.
		/// </summary>
		private void Calendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
		{
			var caller = sender as Microsoft.Windows.Controls.Calendar;
			PART_DatePicker.IsDropDownOpen = false;
			PART_DatePicker.SelectedDate = caller.SelectedDate;


		}
	
		/// <summary>
		/// Keeps a reference to the calendar that raised Loaded in the calendar field.
		/// </summary>
		private void Calendar_Loaded(object sender, RoutedEventArgs e)
		{
			calendar = sender as Microsoft.Windows.Controls.Calendar;
		}

		private void PART_DatePicker_Loaded(object sender, RoutedEventArgs e)
		{
			// FindName looks for the element inside the picker's applied template and returns null
			// when no element has that name, which is why the null check follows.
			Button btn = (Button)PART_DatePicker.Template.FindName("PART_Button", PART_DatePicker);
			Binding tooltipToBinding = new Binding();
			if (btn != null)
			{
				// The source is the tooltip string's value at this moment, and the binding has no
				// path. Later changes to CalendarButtonToolTip therefore do not reach the button.
				tooltipToBinding.Source = CalendarButtonToolTip;
				// FindResource throws if no resource named myTemplate is found up the resource
				// tree.
				btn.Template = (ControlTemplate)FindResource("myTemplate");
				btn.SetBinding(Button.ToolTipProperty, tooltipToBinding);
			}
		}
		#endregion
	}
}
