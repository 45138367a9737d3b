/*
 * A ToggleButton that opens an assigned ContextMenu directly below itself when clicked. Its
 * IsChecked is bound to the menu's IsOpen, so the button stays checked exactly while the menu is
 * open and unchecks when the menu closes. It also declares dependency properties for corner
 * radius, image size and four image paths (normal, hover, pressed, disabled) for a control
 * template to consume. Changing any image path resolves it as an application pack resource.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    public class ImageDropDownButton : ToggleButton
    {
        /// <summary>
        /// AffectsRender makes a new radius trigger a redraw of the control.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            "CornerRadius", typeof(CornerRadius), typeof(ImageDropDownButton),
            new FrameworkPropertyMetadata(new CornerRadius(0.0), FrameworkPropertyMetadataOptions.AffectsRender));

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public static readonly DependencyProperty DropDownProperty = DependencyProperty.Register(
            "DropDown", typeof(ContextMenu), typeof(ImageDropDownButton), new UIPropertyMetadata(null));

        /// <summary>
        /// OverrideMetadata throws if it is called a second time for the same type, so this static
        /// flag limits the override to the first instance that is constructed.
        /// </summary>
        private static bool isRegisterded = false;

        public ContextMenu DropDown
        {
            get { return (ContextMenu)GetValue(DropDownProperty); }
            set
            {
                SetValue(DropDownProperty, value);
            }
        }

        public ImageDropDownButton()
        {
            if (!isRegisterded)
            {
                isRegisterded = true;
                // Points the default style key at this type, so the theme style keyed by
                // ImageDropDownButton is applied instead of the ToggleButton style.
                DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageDropDownButton), new FrameworkPropertyMetadata(typeof(ImageDropDownButton)));
            }

            // IsChecked binds two-way by default, so the binding also writes toggles back to the
            // menu's IsOpen. While DropDown is null, the path yields no value.
            Binding binding = new Binding("DropDown.IsOpen");
            binding.Source = this;
            SetBinding(ToggleButton.IsCheckedProperty, binding);

        }

        #region Properties

        /// <summary>
        /// Both image dimensions default to 30 and trigger a redraw when changed.
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth",
            typeof(double), typeof(ImageDropDownButton), new FrameworkPropertyMetadata((double)30.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight",
            typeof(double), typeof(ImageDropDownButton), new FrameworkPropertyMetadata((double)30.0, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// All four image paths default to an empty string and run ImageSourceChanged on every
        /// change.
        /// </summary>
        public static readonly DependencyProperty NormalImageProperty = DependencyProperty.Register("NormalImage",
            typeof(string), typeof(ImageDropDownButton), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(ImageSourceChanged)));

        public static readonly DependencyProperty HoverImageProperty = DependencyProperty.Register("HoverImage",
            typeof(string), typeof(ImageDropDownButton), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(ImageSourceChanged)));

        public static readonly DependencyProperty PressedImageProperty = DependencyProperty.Register("PressedImage",
            typeof(string), typeof(ImageDropDownButton), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(ImageSourceChanged)));

        public static readonly DependencyProperty DisabledImageProperty = DependencyProperty.Register("DisabledImage",
            typeof(string), typeof(ImageDropDownButton), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(ImageSourceChanged)));

        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        public string NormalImage
        {
            get { return (string)GetValue(NormalImageProperty); }
            set { SetValue(NormalImageProperty, value); }
        }

        public string HoverImage
        {
            get { return (string)GetValue(HoverImageProperty); }
            set { SetValue(HoverImageProperty, value); }
        }

        public string PressedImage
        {
            get { return (string)GetValue(PressedImageProperty); }
            set { SetValue(PressedImageProperty, value); }
        }

        public string DisabledImage
        {
            get { return (string)GetValue(DisabledImageProperty); }
            set { SetValue(DisabledImageProperty, value); }
        }
        #endregion

        #region Event Handlers
        private static void ImageSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
 

            Application.GetResourceStream(new Uri("pack://application:,,," + (string)e.NewValue));

        }


        #endregion


        /// <summary>
        /// Does not call base.OnClick, so ToggleButton does not toggle itself and no Click event or
        /// Command runs. IsChecked changes only through the IsOpen binding. With no DropDown
        /// assigned, a click does nothing.
        /// </summary>
        protected override void OnClick()
        {
            if (DropDown != null)
            {
                DropDown.PlacementTarget = this;
                DropDown.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                DropDown.IsOpen = true;
            }
        }
    }
}
