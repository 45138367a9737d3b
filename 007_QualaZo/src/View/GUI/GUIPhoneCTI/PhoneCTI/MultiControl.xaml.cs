/*
 * WPF control for confirming a multi-contact selection held in a shared singleton collection. The
 * constructor binds ObjectsCollection1 to the shared BindingList from
 * Global.MultiSelectShared<Contact>, so changes made to that list elsewhere are seen here. OK
 * turns the current selection into a single result object, stores it on the same shared instance,
 * and then raises OnCancel. The RemoveContactFromMulti command deletes a contact from the shared
 * list. Several interface members do nothing.
 */
using Galrolia.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.ViewController;
using QualaZo.QualaZo_II.Tools.UI;
using Global = QualaZo.QualaZo_II.Tools.UI.Global;
using QualaZo.View.ViewApi;
using SeldaRix.Data;
using System.ComponentModel;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    /// <summary>
    /// Interaction logic for MultiControl.xaml
    /// </summary>
    public partial class MultiControl : UserControl, IMultiControl
    {
     
        /// <summary>
        /// Registered without metadata, so Comment defaults to null.
        /// </summary>
        public static DependencyProperty CommentProperty = DependencyProperty.Register("Comment", typeof(string), typeof(MultiControl));

        #region vars
        public static readonly DependencyProperty ObjectsCollectionProperty = DependencyProperty.Register(
            "ObjectsCollection",
            typeof(ObservableCollection<IMultiElement>), typeof(MultiControl));
        /// <summary>
        /// Holds the contact list the control works on; the constructor sets it to the shared
        /// collection rather than to a private copy.
        /// </summary>
        public static readonly DependencyProperty ObjectsCollection1Property = DependencyProperty.Register(
            "ObjectsCollection1",
            typeof(BindingList<Contact>), typeof(MultiControl));
        #endregion

        #region ctor
        public MultiControl()
        {
            InitializeComponent();
            ObjectsCollection1 = Global.MultiSelectShared<Contact>.Instance().SharedCollection;
            InitCommandsHook();
        }
        #endregion

        #region events
        /// <summary>
        /// Backing field for OnCancel; both DoOnCancel and DoOnOK raise it.
        /// </summary>
        private event EventHandler ondOnCancel;
        #endregion

        #region public
        public string Comment
        {
            set { this.SetValue(CommentProperty, value); }
            get { return (string)this.GetValue(CommentProperty); }
        }
        public ObservableCollection<IMultiElement> ObjectsCollection
        {
            get { return (ObservableCollection<IMultiElement>)GetValue(ObjectsCollectionProperty); }
            set { this.SetValue(ObjectsCollectionProperty, value); }
        }
        public BindingList<Contact> ObjectsCollection1
        {
            get { return (BindingList<Contact>)GetValue(ObjectsCollection1Property); }
            set { this.SetValue(ObjectsCollection1Property, value); }
        }
        #endregion
        #region IMultiControl Members

        /// <summary>
        /// Always returns null and ignores assignments.
        /// </summary>
        public IMultiElement SelectedItem
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Add and remove do nothing, so OnConfirm, OnRemove and OnSetVisibility never call any
        /// handler; completion is signalled only through OnCancel.
        /// </summary>
        public event EventHandler OnConfirm
        {
            add { }
            remove { }
        }
        public event EventHandler OnCancel
        {
            add { ondOnCancel+=value; }
            remove { ondOnCancel-=value; }
        }
        public event EventHandler<DataEventArgs<IMultiElement>> OnRemove
        {
            add { }
            remove { }
        }
        #endregion
        #region IWPFControl Members

        public Control GetHandle()
        {
            return this;
        }

        public event EventHandler<DataEventArgs<bool>> OnSetVisibility
        {
            add { }
            remove { }
        }

        public void RestoreState()
        {
        }

        public void LockState(bool block)
        {
        }

        #endregion
        #region private
        private void DoOnCancel(object sender, RoutedEventArgs e)
        {
            if (ondOnCancel != null)
                ondOnCancel(this, EventArgs.Empty);
        }
        /// <summary>
        /// With one contact, the result is that contact itself. With two or more, it is a new Group
        /// whose comment is the localized "Conference" and which holds clones, skipping null
        /// entries. With none, or a null list, the result is null, which still overwrites
        /// MutliSelectObject. For example, three contacts produce a Group of three copies.
        /// </summary>
        private void DoOnOK(object sender, RoutedEventArgs e)
        {
            var mutlObject = ObjectsCollection1;
            object result = null;
            if (mutlObject != null)
            {
                if (mutlObject.Count == 1)
                {
                    result = mutlObject[0];
                }
                else if (mutlObject.Count > 1)
                {
                    Group group = new Group();
                    group.Comment = I18N.@_("Conference");
                    foreach (Contact contact in mutlObject)
                    {
                        if (contact != null)
                        {
                            // Cloning means the group does not share contact objects with the
                            // shared list.
                            Contact cont = (Contact)contact.Clone();
                            group.AddContact(cont);
                        }
                    }
                    result = group;
                }
            }
            Global.MultiSelectShared<Contact>.Instance().MutliSelectObject = result;
            // The result is stored before OnCancel fires, so handlers of that event can already
            // read it.
            DoOnCancel(sender, e);
        }

        #endregion

        #region Commands
        #region vars
        public static readonly RoutedCommand RemoveContactFromMulti = new RoutedCommand("RemoveContactFromMulti", typeof(MultiControl));
        #endregion


        /// <summary>
        /// Called from the constructor; binds RemoveContactFromMulti to DoOnRemoveExecuted on this
        /// control's CommandBindings, so the command is handled when it is routed through this
        /// control.
        /// </summary>
        private void InitCommandsHook()
        {
            CommandBindings.Add(new CommandBinding(RemoveContactFromMulti, DoOnRemoveExecuted));
        }

        /// <summary>
        /// Parameters that are not a Contact are ignored, as are contacts absent from the shared
        /// list.
        /// </summary>
        private void DoOnRemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is Contact)
            {
                var shareContact = e.Parameter as Contact;
                if (shareContact != null)
                {
                    if (Global.MultiSelectShared<Contact>.Instance().SharedCollection.Contains(shareContact))
                    {
                        Global.MultiSelectShared<Contact>.Instance().SharedCollection.Remove(shareContact);
                    }
                }
            }
        }
        #endregion
     }
}
