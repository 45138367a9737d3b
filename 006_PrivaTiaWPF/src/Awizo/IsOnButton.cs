/*
 * Provides a Button with a boolean IsOn state that reports each change as a bubbling IsOnChanged
 * routed event carrying the old and new values. The constructor loads IsOnButtonStyle.xaml into
 * the button's own resources and applies the style keyed IsOnButtonStyle. CornersRadius defaults
 * to 2 and is flagged AffectsRender.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace PrivaTia.WPF.Awizo
{
    public class IsOnButton : Button
    {
       /// <summary>
       /// There is no CLR event wrapper, so listeners subscribe with AddHandler using
       /// IsOnButton.IsOnChanged, on this button or on an ancestor.
       /// </summary>
       public static readonly RoutedEvent IsOnChanged = EventManager.RegisterRoutedEvent(
            "IsOnChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>),
            typeof(IsOnButton));

       public static readonly DependencyProperty IsOnProperty =
         DependencyProperty.Register("IsOn", typeof(bool), typeof(IsOnButton),
            new FrameworkPropertyMetadata(false,new PropertyChangedCallback(IsOnPropertyChanged)));

        public bool IsOn
        {
            get { return (bool)GetValue(IsOnProperty); }
            set { SetValue(IsOnProperty, value); }
        }

        public static readonly DependencyProperty CornersRadiusProperty =
          DependencyProperty.Register("CornersRadius", typeof(CornerRadius), typeof(IsOnButton),
             new FrameworkPropertyMetadata(new CornerRadius(2d), FrameworkPropertyMetadataOptions.AffectsRender));

        public CornerRadius CornersRadius
        {
            get { return (CornerRadius)GetValue(CornersRadiusProperty); }
            set { SetValue(CornersRadiusProperty, value); }
        }

        public IsOnButton()
        {
            try
            {
                //Define Resource file name        
                this.Resources.Source =
                    new Uri("PrivaTia.WPF;component/Awizo/Themes/IsOnButtonStyle.xaml",
                    UriKind.RelativeOrAbsolute);

                //and apply style for this button
                this.Style = Resources["IsOnButtonStyle"] as Style;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// WPF calls this only when the effective value of IsOn actually changes, so setting true
        /// twice raises one event; for example, going from false to true yields OldValue false and
        /// NewValue true.
        /// </summary>
        private static void IsOnPropertyChanged(DependencyObject sender,DependencyPropertyChangedEventArgs e)
        {
            IsOnButton ctrl = sender as IsOnButton;
            if (ctrl != null)
            {
                RoutedPropertyChangedEventArgs<bool> args = new RoutedPropertyChangedEventArgs<bool>
                    ((bool)e.OldValue, (bool)e.NewValue, IsOnChanged);
                ctrl.RaiseEvent(args);
            }
        }
    }
}
