/*
 * Defines a Button that shows one contact and carries its data as dependency properties, so the
 * XAML style loaded in the constructor can bind to them. Construction loads
 * ContactControlStyle.xaml into the control's own resources and applies the style keyed
 * ContactControlStyle. It then creates a SelectableControl decorator for the button with a light
 * green border. Selection state is not stored in this class: IsSelectedControl reads and writes it
 * through that decorator. Most properties are flagged AffectsRender, so setting them makes WPF
 * re-render the control.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace PrivaTia.WPF.Awizo
{
    public class ContactControl : Button, PrivaTia.WPF.Tools.Decorators.ISelectableControl
    {

        /// <summary>
        /// Defaults to false; AffectsRender makes each change invalidate the control's rendering.
        /// </summary>
        public static readonly DependencyProperty IsInCutStateProperty =
          DependencyProperty.Register("IsInCutState", typeof(bool), typeof(ContactControl),
             new FrameworkPropertyMetadata(false,FrameworkPropertyMetadataOptions.AffectsRender));

        public bool IsInCutState
        {
            // Convert.ToBoolean unboxes the stored value, which is always a bool because the
            // property is registered as bool with a false default.
            get { return Convert.ToBoolean(GetValue(IsInCutStateProperty)); }
            set { SetValue(IsInCutStateProperty, value); }
        }
        //-----------------------------------------------------------------
        public static readonly DependencyProperty CommentProperty =
          DependencyProperty.Register("Comment", typeof(string), typeof(ContactControl),
             new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public string Comment
        {
            // The as cast returns null instead of throwing, and null is also the default when
            // Comment was never set.
            get { return GetValue(CommentProperty) as string; }
            set { SetValue(CommentProperty, value); }
        }
        //-----------------------------------------------------------------
        public static readonly DependencyProperty NumberProperty =
          DependencyProperty.Register("Number", typeof(string), typeof(ContactControl),
             new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public string Number
        {
            get { return GetValue(NumberProperty) as string; }
            set { SetValue(NumberProperty, value); }
        }
        //-----------------------------------------------------------------
        public static readonly DependencyProperty CNameProperty =
          DependencyProperty.Register("CName", typeof(string), typeof(ContactControl),
             new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public string CName
        {
            get { return GetValue(CNameProperty) as string; }
            set { SetValue(CNameProperty, value); }
        }
        //-----------------------------------------------------------------
        public static readonly DependencyProperty CTIStatProperty =
          DependencyProperty.Register("CTIStat", typeof(object), typeof(ContactControl),
             new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Typed as object, so any value can be stored, and the getter returns it unconverted.
        /// </summary>
        public object CTIStat
        {
            get { return GetValue(CTIStatProperty) as object; }
            set { SetValue(CTIStatProperty, value); }
        }

        //-----------------------------------------------------------------
        public static readonly DependencyProperty PhoneStateImageProperty =
          DependencyProperty.Register("PhoneStateImage", typeof(ImageSource), typeof(ContactControl));

        /// <summary>
        /// Registered without metadata, so the default is null and changes carry no AffectsRender
        /// flag, unlike the text properties.
        /// </summary>
        public ImageSource PhoneStateImage
        {
            get { return (ImageSource)GetValue(PhoneStateImageProperty); }
            set { SetValue(PhoneStateImageProperty, value); }
        }

        //-----------------------------------------------------------------
        public static readonly DependencyProperty DndStateImageProperty =
          DependencyProperty.Register("DndStateImage", typeof(ImageSource), typeof(ContactControl));

        public ImageSource DndStateImage
        {
            get { return (ImageSource)GetValue(DndStateImageProperty); }
            set { SetValue(DndStateImageProperty, value); }
        }
        //-----------------------------------------------------------------
        public static readonly DependencyProperty IsConnectedProperty =
          DependencyProperty.Register("IsConnected", typeof(bool), typeof(ContactControl),
             new UIPropertyMetadata(false));

        /// <summary>
        /// Uses UIPropertyMetadata with a false default and no AffectsRender flag, unlike
        /// IsInCutState.
        /// </summary>
        public bool IsConnected
        {
            get { return (bool)GetValue(IsConnectedProperty); }
            set { SetValue(IsConnectedProperty, value); }
        }

        //-----------------------------------------------------------------
        public static readonly DependencyProperty ChangedPointProperty =
          DependencyProperty.Register("ChangedPoint", typeof(string), typeof(ContactControl),
             new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public string ChangedPoint
        {
            get { return (string)GetValue(ChangedPointProperty); }
            set { SetValue(ChangedPointProperty, value); }
        }

        public ContactControl()
        {

            // Source must be set before the lookup below, because the indexer searches the
            // dictionary that Source has just filled; a missing key gives null through the as
            // cast, and Style is set to null.
            try
            {
                 //Define Resource file name        
                 this.Resources.Source = 
                     new Uri("PrivaTia.WPF;component/Awizo/Themes/ContactControlStyle.xaml", 
                     UriKind.RelativeOrAbsolute);

                 //and apply style for this button
                 this.Style = Resources["ContactControlStyle"] as Style;

                // The decorator receives this button, a new Border (LightGreen brush, corner
                // radius 2, thickness 5) and false; this is the only place sc is assigned.
                sc = new PrivaTia.WPF.Tools.Decorators.SelectableControl(this as FrameworkElement, 
                    new Border { BorderBrush = Brushes.LightGreen, CornerRadius = new CornerRadius(2d), BorderThickness = new Thickness(5d) }, 
                    false);

            }
            catch (Exception ex)
            {
                // Rethrows whatever the resource load, the style lookup or the decorator
                // construction raised, so the control is not created.
                throw ex;
            }
        }

        /// <summary>
        /// Declared through ISelectableControlDecorator and set in the constructor, so
        /// IsSelectedControl can rely on it once construction succeeds.
        /// </summary>
        PrivaTia.WPF.Tools.Decorators.ISelectableControlDecorator sc = null;
        /// <summary>
        /// Both accessors delegate to sc, so reading returns the state the decorator keeps and
        /// writing leaves any selection handling to it.
        /// </summary>
        public bool IsSelectedControl
        {
            get { return sc.IsSelectedControl; }
            set { sc.IsSelectedControl = value; }
        }

    }
}
