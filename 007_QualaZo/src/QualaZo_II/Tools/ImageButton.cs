using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// A button showing an image. It keeps the Button look of the current theme; NormalImage
    /// (a path inside the application pack, starting with '/') becomes its content, sized by
    /// ImageWidth and ImageHeight. The other images are kept for a style to use.
    /// </summary>
    public class ImageButton : Button
    {
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            "CornerRadius", typeof(CornerRadius), typeof(ImageButton),
            new FrameworkPropertyMetadata(new CornerRadius(0.0), FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth",
            typeof(double), typeof(ImageButton), new FrameworkPropertyMetadata((double)30.0, FrameworkPropertyMetadataOptions.AffectsRender, ImageSourceChanged));

        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight",
            typeof(double), typeof(ImageButton), new FrameworkPropertyMetadata((double)30.0, FrameworkPropertyMetadataOptions.AffectsRender, ImageSourceChanged));

        public static readonly DependencyProperty NormalImageProperty = DependencyProperty.Register("NormalImage",
            typeof(string), typeof(ImageButton), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender, ImageSourceChanged));

        public static readonly DependencyProperty HoverImageProperty = DependencyProperty.Register("HoverImage",
            typeof(string), typeof(ImageButton), new FrameworkPropertyMetadata(""));

        public static readonly DependencyProperty PressedImageProperty = DependencyProperty.Register("PressedImage",
            typeof(string), typeof(ImageButton), new FrameworkPropertyMetadata(""));

        public static readonly DependencyProperty DisabledImageProperty = DependencyProperty.Register("DisabledImage",
            typeof(string), typeof(ImageButton), new FrameworkPropertyMetadata(""));

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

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

        private static void ImageSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ImageButton button = (ImageButton)sender;
            if (!String.IsNullOrEmpty(button.NormalImage))
            {
                button.Content = new Image
                {
                    Source = new BitmapImage(new Uri("pack://application:,,," + button.NormalImage)),
                    Width = button.ImageWidth,
                    Height = button.ImageHeight
                };
            }
        }
    }
}
