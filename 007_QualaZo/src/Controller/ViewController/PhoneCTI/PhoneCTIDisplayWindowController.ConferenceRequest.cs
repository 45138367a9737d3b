using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.ViewApi.PhoneCTI;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
    partial class PhoneCTIDisplayWindowController : WpfGuiController, IDisplayWindowController, IController, IDisplayWindowControllerElement, IUIController, QualaZo.Controller.ViewController.Commands.IKeyPressObserver, QualaZo.Model.ModelApi.IReadyMadeObserver, QualaZo.Model.ModelApi.IHookOffObserver
    {
        public void ServeCallRequest(CallRequest? callRequest, object cont, QualaZo.Model.ModelApi.CallsState.IRouteState routeState, string errorText, bool modyf)
        {
            // Any other payload skips the list update and goes straight to serving the call
            // request.
            if (cont != null && cont is ObservableCollection<ContactsListItem>)
            {
                (control as DisplayWindow).IsConference = true;
                // The list is created on first use, so later drops add to the same conference
                // list.
                if ((control as DisplayWindow).ConferenceContacts == null)
                {
                    (control as DisplayWindow).ConferenceContacts = new ObservableCollection<ContactsListItem>();
                }
                foreach (var con in cont as ObservableCollection<ContactsListItem>)
                {
                    if (con.Contact.Id > 0)
                    {
                        // Contacts with a positive Id count as duplicates when the Id is already
                        // listed. A duplicate is skipped entirely, so its State and InConference
                        // flags are left as they were.
                        if ((control as DisplayWindow).ConferenceContacts.Where(cit => cit.Contact.Id == con.Contact.Id).Count() == 0)
                        {
                            (control as DisplayWindow).ConferenceContacts.Add(con);
                            con.Contact.InConference = true;
                            if (string.IsNullOrEmpty(con.Contact.State))
                            {
                                // An existing State is kept, and only a missing or empty one
                                // defaults to FREE.
                                con.Contact.State = "FREE";
                            }
                            // New participants are joined directly only while the conference is
                            // still in Create_ST. In any other state the conference is reset
                            // instead, once per contact added.
                            if (control.ConferenceData != null && control.ConferenceData.State.HasValue && control.ConferenceData.State.Value == EGroupState.Create_ST)
                            {
                                AddContactToConf(con);
                            }
                            else
                            {
                                ResetConference(false);
                            }
                        }

                    }
                    else
                    {
                        // A contact without a positive Id has no identity to compare, so
                        // duplicates are found by the text of the first number. An entry only
                        // matches when both first numbers are non-empty and equal.
                        var selectedCon = (control as DisplayWindow).ConferenceContacts.Where(ec => (ec.Contact.Phones.FirstOrDefault() != null && !string.IsNullOrEmpty(ec.Contact.Phones.FirstOrDefault().Number) && !string.IsNullOrEmpty(con.Contact.Phones.FirstOrDefault()?.Number) && ec.Contact.Phones.FirstOrDefault().Number == con.Contact.Phones.FirstOrDefault().Number));
                        if (!selectedCon.Any())
                        {
                            (control as DisplayWindow).ConferenceContacts.Add(con);
                            con.Contact.InConference = true;
                            if (string.IsNullOrEmpty(con.Contact.State))
                            {
                                con.Contact.State = "FREE";
                            }
                            // Only number-matched entries get their conference part state set to
                            // Normal here.
                            con.Contact.ConfState = EPartState.Normal.ToString();
                            if (control.ConferenceData != null && control.ConferenceData.State.HasValue && control.ConferenceData.State.Value == EGroupState.Create_ST)
                            {
                                AddContactToConf(con);
                            }
                            else
                            {
                                ResetConference(false);
                            }
                        }
                    }
                    
                    
                }
                
            }
            // This runs whether or not cont was a contact collection, and it passes the whole
            // conference list rather than only the dropped contacts. Everyone already listed is
            // served again.
            ServeCallRequest(callRequest, (control as DisplayWindow).ConferenceContacts, null, null);
        }
        
    }
}
