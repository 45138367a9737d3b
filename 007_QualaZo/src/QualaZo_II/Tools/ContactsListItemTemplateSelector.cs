/*
 * Chooses the WPF template for each row of a contacts list. Plain contacts get ContactTemplate, or
 * ContactAwizoTemplate when the IsPeldavexStyle setting is on. Group rows get GroupTemplate when
 * the group Id is zero or more, and OtherContactsGroupTemplate when it is negative;
 * OTHER_CONTACTS_GROUP rows also get OtherContactsGroupTemplate. All four templates come from the
 * settable properties, and any that is left unset is returned as null.
 */
using QualaZo;
using QualaZo.Properties;
using QualaZo.View.GUI;
using System.Windows;
using System.Windows.Controls;
using QualaZo.View.GUI.GUIPhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using SeldaRix.Data;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;

namespace QualaZo.QualaZo_II.Tools
{
    public class ContactsListItemTemplateSelector : DataTemplateSelector
    {
        private DataTemplate _contactTemplate;
        private DataTemplate _contactAwizoTemplate;
        private DataTemplate _groupTemplate;
        private DataTemplate _otherContactsGroupTemplate;

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // ContactTemplate is the default. The Peldavex setting below replaces it for plain
            // contacts, but group rows always override both.
            DataTemplate selectedTemplate = ContactTemplate;

            // An item that is not a ContactsListItem skips the switch and keeps the contact
            // template chosen above.
            ContactsListItem item2 = item as ContactsListItem;

            // The setting is read on every call, so a change affects only rows that are templated
            // afterwards.
            if (QualaZo.Properties.GalroliaSettings.Default.IsPeldavexStyle)
                selectedTemplate = ContactAwizoTemplate;

            if (item2 != null)
            {
                // Item types that have no case here keep the contact template.
                switch (item2.ItemType)
                {
                    case ContactsListItemType.GROUP:
                        // For example, Id 0 gets GroupTemplate, while Id -1 is treated the same as
                        // an OTHER_CONTACTS_GROUP row.
                        if (item2.Group.Id >= 0)
                        {
                            selectedTemplate = GroupTemplate;
                        }
                        else
                        {
                            //other contacts group
                            selectedTemplate = OtherContactsGroupTemplate;
                        }
                        break;
                    case ContactsListItemType.OTHER_CONTACTS_GROUP:
                        //other contacts group
                        selectedTemplate = OtherContactsGroupTemplate;
                        break;
                }
            }

            return selectedTemplate;
        }

        public DataTemplate ContactTemplate   
        {  
            get { return _contactTemplate; }  
            set { _contactTemplate = value; }  
        }


        public DataTemplate ContactAwizoTemplate
        {
            get { return _contactAwizoTemplate; }
            set { _contactAwizoTemplate = value; }
        } 

        public DataTemplate GroupTemplate   
        {  
            get { return _groupTemplate; }  
            set { _groupTemplate = value; }  
        }

        public DataTemplate OtherContactsGroupTemplate
        {
            get { return _otherContactsGroupTemplate; }
            set { _otherContactsGroupTemplate = value; }
        }
    }
}
