using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms;
using PrivaTia.WPF;
using SeldaRix.Data;
using Galrolia.Localization;
using QualaZo.Controller.ViewController.Commands;
using log4net;

namespace QualaZo.Controller.ViewController.PhoneCTI.ActionTab
{
    partial class PhoneCTIContactsController : WpfGuiController, IBookBoardControllerPhone, IContactsControllerPhone, IContactsController,
                                       QualaZo.Controller.ViewController.Commands.IKeyPressObserver
    {
        /// <summary>
        /// Files the contact under one negative-Id group: -3 for private contacts, -2 for public
        /// ones without IdInPBX, and -1 for non-private ones with an IdInPBX. A missing group is
        /// created and added to AppUser, and whenever the contact is added it is taken out of the
        /// other two.
        /// </summary>
        private void AddToBogusGroup(Contact item)
        {
            Group localBogusGroup = null;
            Group publicBogusGroup = null;
            Group privateBogusGroup = null;

            // Only negative Ids qualify, so real groups are never picked up. Ids other than -1, -2
            // and -3 match no case, and if two groups share an Id the later one in the list is
            // used.
            IList<Group> listBogusGroups = AppUser.Groups.Where((g) => g.Id < 0).ToList();
            if (listBogusGroups.Count > 0)
            {
                foreach (Group tempGroup in listBogusGroups)
                {
                    switch (tempGroup.Id)
                    {
                        case -3:
                            privateBogusGroup = tempGroup;
                            break;
                        case -2:
                            publicBogusGroup = tempGroup;
                            break;
                        case -1:
                            localBogusGroup = tempGroup;
                            break;
                    }
                }
            }

            // The three branches exclude each other: Private decides the first, and an empty or
            // set IdInPBX decides between the other two.
            if (item.Private)
            {
                if (privateBogusGroup != null)
                {
                    // Membership is tested by Id. When the contact is already present nothing is
                    // done, so any copy in the other groups stays where it is.
                    if (privateBogusGroup.Contacts.Where(c => c.Id == item.Id).Count() == 0)
                    {
                        privateBogusGroup.AddContact(item);
                        if (localBogusGroup != null && localBogusGroup.Contacts.Where(c => c.Id == item.Id).Count() > 0)
                        {
                            localBogusGroup.RemoveContact(item);
                        }
                        if (publicBogusGroup != null && publicBogusGroup.Contacts.Where(c => c.Id == item.Id).Count() > 0)
                        {
                            publicBogusGroup.RemoveContact(item);
                        }
                    }
                }
                else
                {
                    // Given Id -3 so the switch above finds it on the next call.
                    privateBogusGroup = new Group
                    {
                        Id = -3,
                        Comment = I18N._("Private contacts"),
                        IsFavourite = false,
                        Private = true
                    };

                    AppUser.Add(privateBogusGroup);
                    privateBogusGroup.AddContact(item);
                    if (localBogusGroup != null && localBogusGroup.Contacts.Where(c => c.Id == item.Id).Count() > 0)
                    {
                        localBogusGroup.RemoveContact(item);
                    }
                    if (publicBogusGroup != null && publicBogusGroup.Contacts.Where(c => c.Id == item.Id).Count() > 0)
                    {
                        publicBogusGroup.RemoveContact(item);
                    }
                }
            }

            // When public book access is NoAccess, a non-private contact without IdInPBX is filed
            // nowhere and is not taken out of any group.
            if (string.IsNullOrEmpty(item.IdInPBX) && item.Private == false && AppUser.PublicBookPermission != TypeOfPermission.NoAccess)
            {
                if (publicBogusGroup != null)
                {
                    if (publicBogusGroup.Contacts.Where(c => c.Id == item.Id && string.IsNullOrEmpty(c.IdInPBX)).Count() == 0)
                    {
                        publicBogusGroup.AddContact(item);
                        if (localBogusGroup != null && localBogusGroup.Contacts.Where(c => c.Id == item.Id && string.IsNullOrEmpty(c.IdInPBX)).Count() > 0)
                        {
                            if (string.IsNullOrEmpty(item.IdInPBX))
                            {
                                localBogusGroup.RemoveContact(item);
                            }
                        }

                        if (privateBogusGroup != null && privateBogusGroup.Contacts.Where(c => c.Id == item.Id).Count() > 0)
                        {
                            privateBogusGroup.RemoveContact(item);
                        }
                    }
                }
                else
                {
                    publicBogusGroup = new Group
                    {
                        Id = -2,
                        Comment = I18N._("Public contacts"),
                        IsFavourite = false,
                        Private = false
                    };

                    AppUser.Add(publicBogusGroup);
                    publicBogusGroup.AddContact(item);
                    if (localBogusGroup != null && localBogusGroup.Contacts.Where(c => c.Id == item.Id && string.IsNullOrEmpty(c.IdInPBX)).Count() > 0)
                    {
                        if (string.IsNullOrEmpty(item.IdInPBX))
                        {
                            localBogusGroup.RemoveContact(item);
                        }
                    }

                    if (privateBogusGroup != null && privateBogusGroup.Contacts.Where(c => c.Id == item.Id).Count() > 0)
                    {
                        privateBogusGroup.RemoveContact(item);
                    }
                }
            }

            // An IdInPBX puts the contact in the internal numbers group and takes it out of the
            // public and private ones.
            if (!string.IsNullOrEmpty(item.IdInPBX) && item.Private==false)
            {
                if (localBogusGroup != null)
                {
                    if(localBogusGroup.Contacts.Where(c => c.Id==item.Id).Count()==0)
                    {
                        localBogusGroup.AddContact(item);
                        if (publicBogusGroup != null && publicBogusGroup.Contacts.Where(c => c.Id == item.Id).Count() > 0)
                        {
                            publicBogusGroup.RemoveContact(item);
                        }

                        if (privateBogusGroup != null && privateBogusGroup.Contacts.Where(c => c.Id == item.Id).Count() > 0)
                        {
                            privateBogusGroup.RemoveContact(item);
                        }
                    }
                }
                else
                {
                    localBogusGroup = new Group 
                    { 
                    Id = -1, 
                    Comment = I18N._("Internal numbers"), 
                    IsFavourite = false,
                    Private = false
                    };

                    AppUser.Add(localBogusGroup);
                    localBogusGroup.AddContact(item);
                    if (publicBogusGroup != null && publicBogusGroup.Contacts.Where(c => c.Id == item.Id).Count() > 0)
                    {
                        publicBogusGroup.RemoveContact(item);
                    }

                    if (privateBogusGroup != null && privateBogusGroup.Contacts.Where(c => c.Id == item.Id).Count() > 0)
                    {
                        privateBogusGroup.RemoveContact(item);
                    }
                }
            }
            // Runs on every call, so a group the removals above left without contacts is dropped
            // before returning.
            RemoveEmptyBogusGroups();
        }

        /// <summary>
        /// Removes at most one contact or group whose Id equals the row's id. A row of neither
        /// kind, or one that matches nothing, only triggers the cleanup.
        /// </summary>
        void DeleteItem(QualaZo.Model.Communication.Protocols.Ctip2.Row item)
        {
            if (item.ContactOrGroup == QualaZo.Model.Communication.Protocols.Ctip2.EContactOrGroupRow.ItsAContact)
            {
                foreach (Contact c in AppUser.Contacts.Where(cont => cont.Id == item.Contact.ContactId))
                {
                    if (c != null)
                    {
                        AppUser.Remove(c);
                        // Breaking right after Remove stops the lazy Where from enumerating the
                        // collection it just changed.
                        break;
                    }
                }
            }
            else if (item.ContactOrGroup == QualaZo.Model.Communication.Protocols.Ctip2.EContactOrGroupRow.ItsAGroup)
            {
                foreach (Group g in AppUser.Groups.Where(gr => gr.Id == item.Group.GroupId))
                {
                    if (g != null)
                    {
                        AppUser.Remove(g);
                        break;
                    }
                }
            }
            // Removing a contact can leave a bogus group empty, so the cleanup follows.
            RemoveEmptyBogusGroups();
        }        

        /// <summary>
        /// For a contact row, each listed phone id is removed from every contact in AppUser, not
        /// only from the row's contact. With no phones listed, the contact is taken out of each
        /// listed group instead. Group rows are ignored, and no empty-group cleanup runs here.
        /// </summary>
        void DelField(QualaZo.Model.Communication.Protocols.Ctip2.Row item)
        {
            if (item.ContactOrGroup == QualaZo.Model.Communication.Protocols.Ctip2.EContactOrGroupRow.ItsAContact)
            {
                if (item.Contact.Phone != null && item.Contact.Phone.Count > 0)
                {
                    foreach (QualaZo.Model.Communication.Protocols.Ctip2.RowPhone ph in item.Contact.Phone)
                    {
                        foreach (Contact c in AppUser.Contacts)
                        {
                            if (c.Phones != null && c.Phones.Count() > 0)
                            {
                                foreach (Phone p in c.Phones.Where(phn => phn.Id == ph.PhoneId))
                                {
                                    // Only the first phone with this id is removed from each
                                    // contact; the break also ends the enumeration over the list
                                    // just modified.
                                    c.Phones.Remove(p);
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (item.Contact.GroupId != null && item.Contact.GroupId.Count > 0)
                {
                    foreach (uint gid in item.Contact.GroupId)
                    {
                        foreach (Group g in AppUser.Groups.Where(gi => gi.Id == gid))
                        {
                            foreach (Contact c in g.Contacts.Where(ci => ci.Id == item.Contact.ContactId))
                            {
                                // Same single removal and break as for phones.
                                g.RemoveContact(c);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For a contact row, each listed phone is appended to the contact with the row's
        /// ContactId. With no phones listed, that contact is added to each listed group instead.
        /// Group rows are ignored.
        /// </summary>
        void AddField(QualaZo.Model.Communication.Protocols.Ctip2.Row item)
        {
            if (item.ContactOrGroup == QualaZo.Model.Communication.Protocols.Ctip2.EContactOrGroupRow.ItsAContact)
            {
                if (item.Contact.Phone != null && item.Contact.Phone.Count > 0)
                {
                    foreach(QualaZo.Model.Communication.Protocols.Ctip2.RowPhone ph in item.Contact.Phone)
                    {
                        foreach(Contact c in AppUser.Contacts.Where(cont=>cont.Id == item.Contact.ContactId))
                        {
                            // Appended without looking for an existing phone with the same Id. A
                            // missing CmtType becomes an empty string, and missing Default,
                            // MobilePhone and CLIR flags become false.
                            c.Phones.Add(new Phone
                            {
                                Id = (int)ph.PhoneId,
                                Number = ph.Number,
                                Comment = ph.Comment,
                                ServiceId = ph.ServiceId,
                                CmtType = ph.CmtType ==  null ? string.Empty : ph.CmtType.Value.ToString(),
                                Default = ph.DefaultNo==null ? false : ph.DefaultNo.Value,
                                MobilePhone = ph.MobilePhone ==null ? false : ph.MobilePhone.Value,
                                CLIR = ph.CLIR==null ? false : ph.CLIR.Value                                                
                            });
                        }
                    }
                }
                else
                {
                    foreach (Contact c in AppUser.Contacts.Where(cont => cont.Id == item.Contact.ContactId))
                    {
                        foreach(uint gid in item.Contact.GroupId)
                        {
                            foreach (Group g in AppUser.Groups.Where(gi => gi.Id == gid))
                            {
                                // No membership check is made before AddContact.
                                g.AddContact(c);
                            }
                        }
                    }
                }
            }
        }
    }
}
