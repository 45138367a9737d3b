/*
 * Adds an object-typed Title, flagged AffectsRender, to a Separator. The constructor loads
 * TitledSeparatorStyle.xaml into the control's own resources and applies the style keyed
 * TitledSeparatorStyle.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace PrivaTia.WPF.Awizo
{
    public class TitledSeparator : Separator
    {

        public static readonly DependencyProperty TitleProperty =
          DependencyProperty.Register("Title", typeof(object), typeof(TitledSeparator),
             new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public object Title
        {
            get { return GetValue(TitleProperty) as object; }
            set { SetValue(TitleProperty, value); }
        }

        public TitledSeparator()
        {
            try
            {
                //Define Resource file name        
                this.Resources.Source =
                    new Uri("PrivaTia.WPF;component/Awizo/Themes/TitledSeparatorStyle.xaml",
                    UriKind.RelativeOrAbsolute);

                //and apply style for this control
                this.Style = Resources["TitledSeparatorStyle"] as Style;
            }
            catch (Exception ex)
            {
                // Rethrows any failure from loading the dictionary or setting the style, so the
                // separator is not created.
                throw ex;
            }
        }
    }
}
