/*
 * Handles the conference and contact actions of the phone CTI display window. Ringing out a
 * conference sends a group-create request. A result that is positive, NO_ERROR or ObjectBusy leads
 * to a group-dial request, but only when the window is in conference mode with contacts and a
 * group id. Removing a contact asks for confirmation, then either asks the server to delete the
 * member or removes it locally and resets the conference. Results and timeouts of several command
 * types are passed along to shared handlers by building new event args with null command data.
 * Most other handlers pass window events on as controller events or run app commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaZo.Controller.Commands;
using Galrolia.Localization;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Conf;
using SeldaRix.Data;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Calls;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
    partial class PhoneCTIDisplayWindowController : WpfGuiController, IDisplayWindowController , QualaZo.Controller.ViewController.Commands.IKeyPressObserver , QualaZo.Model.ModelApi.IReadyMadeObserver , QualaZo.Model.ModelApi.IHookOffObserver
    {
        /// <summary>
        /// Reacts to a group-add-member result. It goes on only when the result is not a
        /// CmdNegativeResult, or is one with code NO_ERROR, and the request carried a contact. For
        /// example, a positive result object fails the cast, cmd is null, and the contact is
        /// called.
        /// </summary>
        private void cmd_OnResult2(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<Controller.Model.Ctip2ControllerCommands.Conf.GroupAddMemberREQCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> e)
        {
            var cmd = e.Data2 as QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results.CmdNegativeResult;

            if ((cmd == null || (cmd != null && cmd.Code == QualaZo.Model.ModelApi.Communication.NACode.NO_ERROR)) && e.Data1.Param.Contact!=null)
            {
                // CallOrTransfer runs on a new thread, so this result handler returns without
                // waiting for the call window command to finish.
                var th = new System.Threading.Thread(
                   new System.Threading.ThreadStart(() =>
                       {
                           CallOrTransfer(e.Data1.Param.Contact);
                       }
                        

                   ));
                th.Start();
                
            }
        }


        /// <summary>
        /// PhoneCTIDisplayWindowController_OnRingOutConference detaches itself when raised, so each
        /// subscription runs RingOutConference at most once.
        /// </summary>
        private event EventHandler OnRingOutConference;


        
        /// <summary>
        /// Does nothing when AppUser is null, and ignores the bool in e. onEndCollectingConference
        /// is raised before the group-create request is built and sent.
        /// </summary>
        void control_OnConferenceRingOut(object sender, QualaZo_II.Tools.DataEventArgs<bool> e)
        {
            if (AppUser != null)
            {
                if (onEndCollectingConference != null)
                {
                    onEndCollectingConference(this, EventArgs.Empty);
                }

                // The group is created as a Conference type for the current user, with ForceBusy
                // false.
                GroupCreateREQCmd cmd = factory.Ctip2ControllerCommandsFactory.GetGroupCreateREQCmd();
                cmd.Param = new QualaZo.Model.Communication.Protocols.Ctip2.Params.GroupCreateREQParam();
                cmd.Param.ForceBusy = false;
                cmd.Param.Id = AppUser.Id.ToString();
                cmd.Param.Type = QualaZo.Model.Communication.Protocols.Ctip2.Params.ETypeOfGroup.Conference;

                // A timeout shows the generic retry warning. A result is checked by OnResultRing,
                // which may go on to dial the group.
                cmd.OnTimeOut += new EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<GroupCreateREQCmd>>(OnTimeOut);
                cmd.OnResult += new EventHandler<QualaZo.QualaZo_II.Tools.DataEventMultiArgs<GroupCreateREQCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>>(OnResultRing);
                

                // Any earlier ConferenceData is replaced with a new object that holds this
                // command. This is set before Execute, so the result handler reads the new
                // conference.
                control.ConferenceData = new QualaZo.Model.Communication.Protocols.Ctip2.Conference();
                control.ConferenceData.SetCommand(cmd);

                cmd.Execute();

            }

            
        }
        
        /// <summary>
        /// Only a CmdNegativeResult whose code is neither NO_ERROR nor ObjectBusy stops the
        /// ring-out and shows the access warning. A positive result, NO_ERROR or ObjectBusy all go
        /// on to RingOutConference.
        /// </summary>
        private void OnResultRing(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<GroupCreateREQCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> e)
        {

            var cmd = e.Data2 as QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results.CmdNegativeResult;

            if (cmd != null && cmd.Code != QualaZo.Model.ModelApi.Communication.NACode.NO_ERROR && cmd.Code != QualaZo.Model.ModelApi.Communication.NACode.ObjectBusy)
            {
                WarningDialogCmd dialogcmd = factory.GetWarrningDialogCmd();
                dialogcmd.Message = I18N._("You do not have sufficient access to perform this operation");
                dialogcmd.Execute();
            }
            else
            {
                RingOutConference();
            }
           
        }

        /// <summary>
        /// Unsubscribes first, so raising OnRingOutConference again does not dial the conference a
        /// second time through this handler.
        /// </summary>
        private void PhoneCTIDisplayWindowController_OnRingOutConference(object sender, EventArgs e)
        {
            OnRingOutConference -= PhoneCTIDisplayWindowController_OnRingOutConference;
            RingOutConference();
        }
        

        /// <summary>
        /// Starts from false and turns true only when ConfState is non-empty. A null contact
        /// returns false.
        /// </summary>
        private bool IsRingAvailable(SeldaRix.Data.Contact  con)
        {
            bool res = false;
            if (con != null)
            {
                var Conf_State = con.ConfState;
                var next_state = con.State;
                var deff = con.DefaultPhoneId;
                    if (!string.IsNullOrEmpty(Conf_State))
                    {
                        res = true;
                    }

                    // When State is set and there is no usable default phone (null or 0), only
                    // FREE or SLEEP keeps the result. OFF, OUTOFORDER and any other state clear
                    // it. With a non-zero DefaultPhoneId the state is not checked. For example,
                    // State BUSY with DefaultPhoneId null gives false, but with DefaultPhoneId 5
                    // the result stays true.
                    if (!string.IsNullOrEmpty(next_state))
                    {
                        if (!deff.HasValue || (deff.HasValue && deff.Value == 0))
                        {
                            if (next_state == "OFF" || next_state == "OUTOFORDER")
                            {
                                res = false;
                            }
                            else if (next_state != "FREE" && next_state != "SLEEP")
                            {
                                res = false;
                            }
                        }
                    }

                    // Even a contact that passes the earlier checks is rejected when it has no
                    // ConfID.
                    if (res && string.IsNullOrEmpty(con.ConfID))
                    {
                        res = false;
                    }
            }

            return res;
        }

        /// <summary>
        /// Dials the conference group only when the window is in conference mode, has at least one
        /// conference contact, and ConferenceData has a non-empty Group_Id. Otherwise it returns
        /// without doing anything or reporting anything.
        /// </summary>
        private void RingOutConference()
        {
            if ((control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).IsConference)
            {
                if ((control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).ConferenceContacts != null &&
                    (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).ConferenceContacts.Any())
                {
                    if (control.ConferenceData != null && !string.IsNullOrEmpty(control.ConferenceData.Group_Id))
                    {
                        // Subscribers are told before ResendConferenceParts runs and the error
                        // status is cleared, both of which come before the dial request.
                        if (onSendConference != null)
                        {
                            onSendConference(this, EventArgs.Empty);
                        }


                        ResendConferenceParts();

                        (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).ErrorStatus = string.Empty;


                        // The dial request uses the stored group id, and the conference comment is
                        // passed as the display text.
                        GroupDialREQCmd cmd = factory.Ctip2ControllerCommandsFactory.GetGroupDialREQCmd();
                        cmd.Param = new QualaZo.Model.Communication.Protocols.Ctip2.Params.GroupDialREQParam();
                        cmd.Param.Id = AppUser.Id.ToString();
                        cmd.Param.Group_Id = control.ConferenceData.Group_Id;
                        cmd.Param.Display = control.ConferenceData.Comment;
                        cmd.OnResult += new EventHandler<QualaZo.QualaZo_II.Tools.DataEventMultiArgs<GroupDialREQCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>>(cmd_OnResult);
                        cmd.OnTimeOut += new EventHandler<QualaZo_II.Tools.DataEventArgs<GroupDialREQCmd>>(cmd_OnTimeOut);

                        cmd.Execute();
                    }
                }
            }
        }

        /// <summary>
        /// Reuses the GroupAddMemberREQCmd timeout overload, chosen by the type of the args, and
        /// passes args whose data is null.
        /// </summary>
        private void cmd_OnTimeOut(object sender, QualaZo_II.Tools.DataEventArgs<GroupDialREQCmd> e)
        {
            cmd_OnTimeOut(sender, new QualaZo_II.Tools.DataEventArgs<GroupAddMemberREQCmd>(null));
        }

        /// <summary>
        /// Any result that is not a CmdNegativeResult marks the conference as open. Every result,
        /// negative or not, is then passed to the GroupAddMemberREQCmd result overload with a null
        /// command.
        /// </summary>
        private void cmd_OnResult(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<GroupDialREQCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> e)
        {
            if(!(e.Data2 is QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results.CmdNegativeResult))
            {
                (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).OpenConference = true;
            }
            cmd_OnResult(sender, new QualaZo.QualaZo_II.Tools.DataEventMultiArgs<GroupAddMemberREQCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>(null, e.Data2));
        }


        /// <summary>
        /// Asks the server to dial one member id within the current conference. ConferenceData and
        /// its ConfId must already be set. Only the timeout is handled here, not the result.
        /// </summary>
        private void DialConferencePart(string id)
        {
            var cmd = factory.Ctip2ControllerCommandsFactory.GetDialConfElementCmd();
            cmd.Param = new QualaZo.Model.Communication.Protocols.Ctip2.Params.ConfDialParam();
            cmd.Param.ConfId = control.ConferenceData.ConfId.Id;
            cmd.Param.MId = id;

            cmd.OnTimeOut += new EventHandler<QualaZo_II.Tools.DataEventArgs<DialConfElementCmd>>(cmd_OnTimeOut);

            cmd.Execute();
        }

        /// <summary>
        /// Passes null args to OnTimeOut, which ignores them and shows the retry warning.
        /// </summary>
        private void cmd_OnTimeOut(object sender, QualaZo_II.Tools.DataEventArgs<DialConfElementCmd> e)
        {
            OnTimeOut(sender, null);
        }

        void control_OnConferenceBegin(object sender, EventArgs e)
        {
            RenewConference();
        }

       

        private void RenewConference(bool broadcast=false)
        {
        }

        /// <summary>
        /// Shows the same warning for any timeout, whatever the command. This is why other handlers
        /// can forward here with null or mismatched args.
        /// </summary>
        private void OnTimeOut(object sender, QualaZo_II.Tools.DataEventArgs<GroupCreateREQCmd> e)
        {
            var cmd = factory.GetWarrningDialogCmd();
            cmd.Message = I18N._("Sorry, but your operation was not processed by the server\nTry again");
            cmd.Execute();
        }

        /// <summary>
        /// Uses the same rejection test as OnResultRing, but does nothing further when the result
        /// is acceptable.
        /// </summary>
        void OnResult(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<GroupCreateREQCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> e)
        {
            var cmd = e.Data2 as QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results.CmdNegativeResult;

            if (cmd != null && cmd.Code != QualaZo.Model.ModelApi.Communication.NACode.NO_ERROR  && cmd.Code != QualaZo.Model.ModelApi.Communication.NACode.ObjectBusy)
            {
                WarningDialogCmd dialogcmd = factory.GetWarrningDialogCmd();
                dialogcmd.Message = I18N._("You do not have sufficient access to perform this operation");
                dialogcmd.Execute();
            }
           
        }


        /// <summary>
        /// Handles removal only when an item is given. The prompt asks about leaving the conference
        /// when the item's number equals the user's own number, and about removing the contact
        /// otherwise.
        /// </summary>
        void PhoneCTIDisplayWindowController_OnContactRemoveFromConference(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.ContactsListItem,bool> e)
        {
            if (e.Data1 != null)
            {
                IDialogControl dlg = factory.GuiDialog.GetDialogControl();
                dlg.Type = DialogType.DIALOG_YESNO;
                dlg.Icon = DialogIcon.ICON_WARNING;

                var res = false;
                if (AppUser != null && e.Data1.Contact.HasNumber && e.Data1.Contact.Number == AppUser.Number)
                {
                    res = dlg.ShowModal(I18N._("Do you really want to abandon this conference?"), string.Empty);
                }
                else
                {
                    res = dlg.ShowModal(I18N._("Do you really want to remove this contact from the conference?"), string.Empty);
                }

                if (res)
                {
                    // Only when the conference state is Create_ST does the removal go to the
                    // server: Data2 true deletes the member by channel, false uses
                    // RemoveContactFromConf. In any other state the item is removed from the
                    // window and the conference is reset.
                    if (control.ConferenceData != null && control.ConferenceData.State.HasValue &&control.ConferenceData.State.Value== EGroupState.Create_ST)
                    {
                        if (e.Data2)
                        {
                            DeleteMemeberFromConference(e.Data1);
                        }
                        else
                        {
                            RemoveContactFromConf(e.Data1);
                        }
                    }
                    else
                    {
                        (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).RemoveFromConference(e.Data1);
                        ResetConference(false);
                    }
                    // If users remove themselves, the window's closing handler is called with null
                    // arguments after the removal.
                    if (AppUser != null && e.Data1.Contact.HasNumber && e.Data1.Contact.Number == AppUser.Number)
                    {
                        (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).DisplayWindow_Closing(null, null);
                    }
                }

            }





        }

        /// <summary>
        /// The item is removed from the window before the request is sent, so the window updates
        /// even if the server later fails or times out.
        /// </summary>
        private void DeleteMemeberFromConference(QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.ContactsListItem cont)
        {
            (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).RemoveFromConference(cont);
            var cmd = factory.Ctip2ControllerCommandsFactory.GetGroupDelMemberREQCmd();
            cmd.Param = new QualaZo.Model.Communication.Protocols.Ctip2.Params.GroupDelMemberREQParam();
            cmd.Param.Channel = new List<string>();
            // The delete request names just one channel, the contact's ConfChannel.
            cmd.Param.Channel.Add(cont.Contact.ConfChannel);
            cmd.Param.Id = AppUser.Id.ToString();
            cmd.Param.Group_Id = control.ConferenceData.Group_Id;

            cmd.OnTimeOut += new EventHandler<QualaZo_II.Tools.DataEventArgs<GroupDelMemberREQCmd>>(cmd_OnTimeOut);
            cmd.OnResult += new EventHandler<QualaZo.QualaZo_II.Tools.DataEventMultiArgs<GroupDelMemberREQCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>>(cmd_OnResult);

            cmd.Execute();

            // A contact whose Id is not positive, such as 0, gets its state set to FREE locally
            // after the request is sent.
            if (!(cont.Contact.Id > 0))
            {
                cont.Contact.State = "FREE";
            }
        }

        /// <summary>
        /// Passes delete-member results to the add-member result handler with a null command, so
        /// both kinds of result are handled in one place.
        /// </summary>
        private void cmd_OnResult(object sender, QualaZo_II.Tools.DataEventMultiArgs<GroupDelMemberREQCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> e)
        {
            cmd_OnResult(sender, new QualaZo.QualaZo_II.Tools.DataEventMultiArgs<GroupAddMemberREQCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>(null, e.Data2));
        }

        /// <summary>
        /// Goes through the DialConfElementCmd timeout and then OnTimeOut, so a delete timeout also
        /// shows the retry warning.
        /// </summary>
        private void cmd_OnTimeOut(object sender, QualaZo_II.Tools.DataEventArgs<GroupDelMemberREQCmd> e)
        {
            cmd_OnTimeOut(sender, new QualaZo_II.Tools.DataEventArgs<DialConfElementCmd>(null));
        }
        
       
        /// <summary>
        /// Works out a phone string from DefaultNumber before choosing an action. A Phone gives its
        /// Number and also copies its CLIR onto the contact. A string is used as it is. Any other
        /// value leaves the phone empty.
        /// </summary>
        void PhoneCTIDisplayWindowController_OnContactClicking(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<System.Nullable<DoubleClickAction>, Contact> e)
        {
            DoubleClickAction? action = e.Data1;

            SeldaRix.Data.Contact contact = e.Data2;

            var cmd = factory.AppCommandFactory.GetServeCallRequestCmd();

            var msgPhaseCmd = factory.AppCommandFactory.GetHandleCmd();

            var tmpPhone ="";

            msgPhaseCmd.ClearSearchCriteria = true;
            if (contact!=null)
            {
                if(contact.DefaultNumber is Phone)
                {
                    tmpPhone =(contact.DefaultNumber as Phone).Number;
                    contact.CLIR = (contact.DefaultNumber as Phone).CLIR;
                }
                else if (contact.DefaultNumber is string)
                {
                    tmpPhone = contact.DefaultNumber.ToString();
                }
                contact.LastUsed = DateTime.Now;
            }
            

            // A null action skips the switch and passes the clicked contact straight to
            // CallOrTransfer.
            if (action.HasValue)
            {
                switch (e.Data1.Value)
                {
                    // Opens the call window for the contact, and the computed phone, even an empty
                    // one, becomes its SelectedNumber.
                    case DoubleClickAction.ShowCallWnd:
                        cmd.CallRequest = QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.CallRequest.ShowCallWindow;
                        cmd.Contact = contact;
                        if (contact != null)
                            contact.SelectedNumber = tmpPhone;
                        cmd.Execute();
                        break;
                    // Opens the message window. The request type is Msg when DefaultNumber is a
                    // Phone and Call otherwise.
                    case DoubleClickAction.ShowMsgWnd:
                        if (contact == null)
                            break;
                        msgPhaseCmd.Contact = contact;
                        msgPhaseCmd.IsSelected = true;
                        msgPhaseCmd.Phone = contact.DefaultNumber;
                        msgPhaseCmd.RequestType = contact.DefaultNumber is Phone ? EMsgWndRequestType.Msg : EMsgWndRequestType.Call;
                        msgPhaseCmd.Execute();
                        break;
                    // Prefers the phone from DefaultNumber and falls back to the contact's
                    // SelectedNumber. If both are empty, nothing happens. A new contact carrying
                    // only the number and comment is passed on, so the clicked contact's
                    // SelectedNumber is left unchanged.
                    case DoubleClickAction.MakeCall:
                        if (contact != null)
                        {
                            if (!tmpPhone.IsEmpty())
                            {
                                CallOrTransfer(new SeldaRix.Data.Contact() { SelectedNumber = tmpPhone,Comment=contact.Comment});
                            }
                            else if (!string.IsNullOrEmpty(contact.SelectedNumber))
                            {
                                CallOrTransfer(new SeldaRix.Data.Contact() { SelectedNumber = contact.SelectedNumber,Comment=contact.Comment });
                            }
                        }
                        break;
                }
            }
            else
            {
                CallOrTransfer(contact);                               
            }

        }

        /// <summary>
        /// Acts only on a contact with a non-empty SelectedNumber. The request is CallTo when the
        /// UseDBClickInContacts setting is on, and null otherwise. The display-window command runs
        /// either way. It can be called from a background thread by the add-member result handler.
        /// </summary>
        public void CallOrTransfer(SeldaRix.Data.Contact contact)
        {
            CallRequest? request = null;

            var cmd = factory.AppCommandFactory.GetShowDisplayWindowCmd();

            var question = factory.GetQueryDialogCmd();

            bool send = false;

            if (contact != null && !string.IsNullOrEmpty(contact.SelectedNumber))
            {
                send = true;

                if (QualaZo.Properties.GalroliaSettings.Default.UseDBClickInContacts)
                {
                    request = CallRequest.CallTo;
                }

                if (send)
                {
                    cmd.CallRequest = request;
                    cmd.Contact = contact;
                    cmd.Execute();
                }

            }                        
        }

        /// <summary>
        /// Passes the selected items on unchanged when someone is subscribed.
        /// </summary>
        void control_OnAddToConference(object sender, QualaZo_II.Tools.DataEventArgs<System.Collections.ObjectModel.ObservableCollection<ContactsListItem>> e)
        {
            if (OnAddToConference != null)
            {
                OnAddToConference(this, new QualaZo_II.Tools.DataEventArgs<System.Collections.ObjectModel.ObservableCollection<ContactsListItem>>(e.Data));
            }
        }



        /// <summary>
        /// Builds a group from each item's Contact, in the order they were selected. The group is
        /// built even when nobody subscribes to OnAddAsAGroup.
        /// </summary>
        void control_OnCreateGroup(object sender, QualaZo_II.Tools.DataEventArgs<System.Collections.ObjectModel.ObservableCollection<ContactsListItem>> e)
        {
            Group group = new Group();
            
            foreach (var item in e.Data)
            {
                group.Contacts.Add(item.Contact);
            }
           
            
            if (this.OnAddAsAGroup != null)
            {
                this.OnAddAsAGroup(this, new QualaZo_II.Tools.DataEventArgs<Group>(group));
            }
        }

        /// <summary>
        /// Saves the contacts to the database before the book refresh command runs.
        /// </summary>
        void control_OnUpdateDatabaseContactsRequest(object sender, EventArgs e)
        {
            UpdateDatabaseCmd cmd = factory.AppCommandFactory.GetUpdateDatabaseCmd();
            cmd.Param = UpdateDatabaseCmd.EDataBaseUpdateType.SaveContacts;
            
            cmd.Execute();

            RefreshBookCmd cmd2 = factory.AppCommandFactory.GetRefreshBookCmd();
            cmd2.Execute();
        }



        /// <summary>
        /// Forwards the contact and its flag as a new event from this controller.
        /// </summary>
        void PhoneCTIDisplayWindowController_OnEditContact(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<SeldaRix.Data.Contact, bool> e)
        {
            if (OnEditContact != null)
            {
                OnEditContact(this, new QualaZo_II.Tools.DataEventMultiArgs<Contact,bool>(e.Data1,e.Data2));
            }
        }

        void PhoneCTIDisplayWindowController_OnDisplayWindowClose(object sender, EventArgs e)
        {
            if (onDisplayWindowClose != null)
            {
                onDisplayWindowClose(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Parks only a ChannelItem. Its index is sent as the channel string and its ParentId as
        /// the line id. The window's Line is then cleared, without waiting for the park result.
        /// </summary>
        void control_OnParkCall(object sender, QualaZo_II.Tools.DataEventArgs<object> e)
        {
            if(e.Data !=null && e.Data is  ChannelItem)
            {
                var chan= e.Data as ChannelItem;
                var cmd = factory.Ctip2ControllerCommandsFactory.GetCallParkCmd();
                cmd.Param = new QualaZo.Model.Communication.Protocols.Ctip2.Params.ParkParam(){CR = chan.ActualCR,Channel = chan.Index.ToString(),Line_Id = chan.ParentId};
                cmd.Execute();
                if (control != null)
                    control.Line = null;
            }
        }

        /// <summary>
        /// Passes the window's visibility flag on to subscribers.
        /// </summary>
        void control_OnSetVisibility(object sender, QualaZo_II.Tools.DataEventArgs<bool> e)
        {
            if (onDisplayWindowVisibilityChanged != null)
            {
                onDisplayWindowVisibilityChanged(this, new QualaZo_II.Tools.DataEventArgs<bool>(e.Data));
            }
        }

        /// <summary>
        /// Looks up the user's own contact by number and comment, and falls back to the contact
        /// passed in when none is found. Unlike a contact click, this does not clear the search
        /// criteria.
        /// </summary>
        void control_OnShwoMoreRequest(object sender, QualaZo_II.Tools.DataEventArgs<Contact> e)
        {
            HandleCmd cmd = factory.AppCommandFactory.GetHandleCmd();

            Contact contact = null;

            if (e.Data != null)
            {
                contact = AppUser.FindContactByNumberAndName(e.Data.Number, e.Data.Comment);
            }

            cmd.RequestType = EMsgWndRequestType.Call;
            if (contact != null)
            {
                cmd.Contact = contact;
            }
            else
            {
                cmd.Contact = e.Data;
            }
            cmd.ClearSearchCriteria = false;
            cmd.Execute();
        }

        /// <summary>
        /// Each call-state change is reported together with the window's route state, and then the
        /// app state item is updated. The window is restyled for every property except
        /// IsTransferEnabled.
        /// </summary>
        void CallState_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (onCallStateChangeEvent != null)
            {
                onCallStateChangeEvent(this, new QualaZo_II.Tools.DataEventMultiArgs<CallState, IRouteState>(CallState, control.RouteState));
            }
            appStateItem.AppState = CallState.State;
            UpdateAppStateItem();



            if (e.PropertyName != "IsTransferEnabled")
            {
                (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.DisplayWindow).SetWindowStyle(CallState);
            }
        }
    }
}
