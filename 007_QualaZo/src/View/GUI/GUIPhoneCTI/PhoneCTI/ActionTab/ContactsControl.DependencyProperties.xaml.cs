/*
 * Declares the WPF dependency properties and routed commands of ContactsControl, with their
 * defaults, for use in bindings and command handling. A private enum names four contact filters.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Threading;
using QualaZo.Model.ModelApi;
using System.Windows.Input;
using System.Linq;
using Galrolia.Localization;
using System.Net.Sockets;
using PrivaTia.WPF;
using QualaZo.Model;
using QualaZo.Properties;
using SeldaRix.Data;
using QualaZo.View.ViewApi;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    public partial class ContactsControl : UserControl, IContactsControlPhone, IWPFControl, IUIControl, INotifyPropertyChanged
    {
        #region DependencyProperty delcarations

        public static readonly DependencyProperty ApplicationIconsProperty =
            DependencyProperty.Register("ApplicationIcons", typeof(int), typeof(ContactsControl), new PropertyMetadata(0));

        /// <summary>
        /// Each default is the double literal 0.0 because WPF rejects, at registration, a default
        /// value whose type differs from the registered type, and an int 0 would fail for a double
        /// property.
        /// </summary>
        public static readonly DependencyProperty CommentWidth2Property =
            DependencyProperty.Register("CommentWidth2", typeof(double), typeof(ContactsControl), new PropertyMetadata(0.0));

        public static readonly DependencyProperty CommentWidth3Property =
            DependencyProperty.Register("CommentWidth3", typeof(double), typeof(ContactsControl), new PropertyMetadata(0.0));

        public static readonly DependencyProperty CommentWidth4Property =
            DependencyProperty.Register("CommentWidth4", typeof(double), typeof(ContactsControl), new PropertyMetadata(0.0));

        public static readonly DependencyProperty CommentWidth5Property =
            DependencyProperty.Register("CommentWidth5", typeof(double), typeof(ContactsControl), new PropertyMetadata(0.0));

        public static readonly DependencyProperty CommentWidthProperty =
            DependencyProperty.Register("CommentWidth", typeof(double), typeof(ContactsControl), new PropertyMetadata(0.0));

        /// <summary>
        /// The default is false, as it is for IsConference below.
        /// </summary>
        public static readonly DependencyProperty IsAwizoStyleProperty =
            DependencyProperty.Register("IsAwizoStyle", typeof(Boolean), typeof(ContactsControl), new PropertyMetadata((Boolean)false));

        public static readonly DependencyProperty IsConferenceProperty =
            DependencyProperty.Register("IsConference", typeof(Boolean), typeof(ContactsControl), new PropertyMetadata((Boolean)false));

        public static readonly DependencyProperty ConferenceContactsProperty =
            DependencyProperty.Register("ConferenceContacts", typeof(ObservableCollection<ContactsListItem>), typeof(ContactsControl), new PropertyMetadata(null));

        /// <summary>
        /// Unlike the other Boolean properties here, ShowInfo defaults to true.
        /// </summary>
        public static readonly DependencyProperty ShowInfoProperty =
            DependencyProperty.Register("ShowInfo", typeof(Boolean), typeof(ContactsControl),
                                        new PropertyMetadata((Boolean)true));

        /// <summary>
        /// Bindings and XAML use the registered name "ContactsInMultiSelect", not the field name.
        /// The default is null, so no list exists until one is assigned.
        /// </summary>
        public static readonly DependencyProperty ContactsInMultiSelectPeroperty =
            DependencyProperty.Register("ContactsInMultiSelect", typeof(BindingList<Contact>), typeof(ContactsControl), new PropertyMetadata(null));

        public static readonly DependencyProperty ContactParentProperty =
            DependencyProperty.Register("ContactParent", typeof(Group), typeof(ContactsControl), new PropertyMetadata(null));

        /// <summary>
        /// Controls start in EAppMode.NORMAL unless a value is set or bound.
        /// </summary>
        public static readonly DependencyProperty AppModePeroperty =
            DependencyProperty.Register("AppMode", typeof(EAppMode), typeof(ContactsControl), new PropertyMetadata(EAppMode.NORMAL));
        #endregion

        #region Commands
        /// <summary>
        /// Each command's name is the localized text returned by I18N._, and ContactsControl is
        /// registered as the owner type.
        /// </summary>
        public static readonly RoutedCommand MarkUnMarkFavorite = new System.Windows.Input.RoutedCommand(Galrolia.Localization.I18N._("Add/Remove contact from favorites"),typeof(ContactsControl));
        public static readonly RoutedCommand PeldavexAddDeleteGroupToToolbar = new System.Windows.Input.RoutedCommand(Galrolia.Localization.I18N._("Add/Remove group from toolbar in TouchCTI style"), typeof(ContactsControl));
        #endregion

        /// <summary>
        /// The explicit numbering fixes the conversion between integers and members, so
        /// (ComboFilter)2 is MOBILE and (int)ComboFilter.ALL is 3.
        /// </summary>
        private enum ComboFilter
        {
            INTERNAL = 0,
            LANDLINE = 1,
            MOBILE = 2,
            ALL = 3
        }
    }
}
