/*
 * Conference holds the state of one Ctip2 conference: conference fields that raise PropertyChanged
 * for data binding, group fields filled in from group-creation feedback, and a bindable list of
 * participants. SetCommand attaches a group-create request command, and each feedback event from
 * that command either copies the reported group data into this object or marks the group as
 * Free_ST. CopyNoNullContant merges an incoming conference update. It copies every readable
 * non-null property except Parts by reflection, then merges the participants by MId or Number,
 * deleting, updating or adding each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using System.ComponentModel;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Conf;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    class Conference : IConference, INotifyPropertyChanged
    {
        private IConferenceId confId = null;
        private string number = null;
        /// <summary>
        /// The default comment is the localized text for "Conference", so a new conference has a
        /// label before any update sets one.
        /// </summary>
        private string comment = Galrolia.Localization.I18N._("Conference");
        private EConfState? cState = null;
        private EConfType? cType = null;

        /// <summary>
        /// Kept so this object stays subscribed to the command's OnGroupEventFeedback events.
        /// </summary>
        private GroupCreateREQCmd command;

        public event PropertyChangedEventHandler PropertyChanged;

        private BindingList<IConferencePart> parts;
        private string src_id;
        private string dst_id;
        private string group_id;
        private EGroupState? state;
        private EGroupType? type;

        /// <summary>
        /// Parts starts as an empty list, so ProccesParts can search and add to it without a null
        /// check.
        /// </summary>
        public Conference()
        {
            Parts = new BindingList<IConferencePart>();
        }

        /// <summary>
        /// Get/Set conference id
        /// </summary>
        public IConferenceId ConfId
        {
            get
            {
                return confId;
            }
            set
            {
                confId = value;
                RisePropertyChanged("ConfId");
            }
        }

        /// <summary>
        /// Get/Set conference number
        /// </summary>
        public string Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
                RisePropertyChanged("Number");
            }
        }

        /// <summary>
        /// Get/Set conference comment
        /// </summary>
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
                RisePropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Get/Set conference CState
        /// </summary>
        public EConfState? CState
        {
            get
            {
                return cState;
            }
            set
            {
                cState = value;
                RisePropertyChanged("CState");
            }
        }

        /// <summary>
        /// Get/Set conference CType
        /// </summary>
        public EConfType? CType
        {
            get
            {
                return cType;
            }
            set
            {
                cType = value;
                RisePropertyChanged("CType");
            }
        }

        /// <summary>
        /// Called when property is changed
        /// </summary>
        /// <param name="property"></param>
        private void RisePropertyChanged(string property)
        {
            // With no subscribers the event is null, so the check avoids a NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// Get list of conference participants
        /// </summary>
        public BindingList<IConferencePart> Parts
        {
            get { return parts; }
            // The cast keeps the list a BindingList, so participant changes stay observable.
            set { parts = (BindingList<IConferencePart>)value; }
        }

        /// <summary>
        /// Get/Set source id number
        /// </summary>
        public string Src_Id
        {
            // Unlike the conference properties above, this group property and the ones below raise
            // no PropertyChanged.
            get { return src_id; }
            set { src_id = value; }
        }

        /// <summary>
        /// Get/Set destination id number
        /// </summary>
        public string Dst_Id
        {
            get { return dst_id; }
            set { dst_id = value; }
        }

        /// <summary>
        /// Get/Set group id number
        /// </summary>
        public string Group_Id
        {
            get { return group_id; }
            set { group_id = value; }
        }

        /// <summary>
        /// Get/Set conference state
        /// </summary>
        public EGroupState? State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// Group type
        /// </summary>
        public EGroupType? Type
        {
            get { return type; }
            set { type = value; }
        }



        /// <summary>
        /// A null value leaves the current command and its subscription unchanged, and a non-null
        /// value subscribes the feedback handler.
        /// </summary>
        private GroupCreateREQCmd Command
        {
            get { return command; }
            set
            {
                if (value != null)
                {
                    command = (GroupCreateREQCmd)value;
                    command.OnGroupEventFeedback += new EventHandler<DataEventArgs<CallsGroupEvent>>(command_OnGroupEventFeedback);
                }
            }
        }

        /// <summary>
        /// Only a Create_ST event copies data, and it copies only non-empty strings and non-null
        /// enums, so missing fields keep their old values. For example, an event with Src_Id "12"
        /// and an empty Dst_Id updates Src_Id only. Any other event, including one with no data or
        /// no state, resets State to Free_ST.
        /// </summary>
        void command_OnGroupEventFeedback(object sender, DataEventArgs<CallsGroupEvent> e)
        {
            if(e.Data != null && e.Data.State !=null && e.Data.State.Value == EGroupState.Create_ST)
            {
                if(!string.IsNullOrEmpty(e.Data.Src_Id))
                {
                    Src_Id = e.Data.Src_Id;
                }
                if(!string.IsNullOrEmpty(e.Data.Dst_Id))
                {
                    Dst_Id = e.Data.Dst_Id;
                }
                if (!string.IsNullOrEmpty(e.Data.GroupId))
                {
                    Group_Id = e.Data.GroupId;
                }
                if (e.Data.State != null )
                {
                    State = e.Data.State;
                }
                if (e.Data.Type != null)
                {
                    Type = e.Data.Type;
                }
            }
            else
            {
                State = EGroupState.Free_ST;
            }
        }

        /// <summary>
        /// A cmd that is not a GroupCreateREQCmd becomes null through "as", and the Command setter
        /// then ignores it.
        /// </summary>
        void QualaZo.Model.ModelApi.Communication.Ctip2.IConference.SetCommand(object cmd)
        {
            Command = cmd as GroupCreateREQCmd;
        }

        /// <summary>
        /// Properties are read from the source's runtime type and written through the setters, so
        /// conference properties raise PropertyChanged as they change. Null values are skipped, so
        /// a partial update never clears a field. Parts is excluded because it is merged item by
        /// item below.
        /// </summary>
        public void CopyNoNullContant(IConference source)
        {
            Type configTable = source.GetType();
            System.Reflection.PropertyInfo[] properties = configTable.GetProperties();
            foreach (System.Reflection.PropertyInfo property in properties)
            {
                if (property.CanRead && !property.Name.Equals("Parts"))
                {
                    object value = property.GetValue(source, null);
                    if (value != null)
                    {
                        property.SetValue(this, value, null);
                    }
                }
            }

            // Copy parts
            ProccesParts(source.Parts);
        }


        /// <summary>
        /// Each source participant is matched against the current list and is then removed, updated
        /// in place, or appended.
        /// </summary>
        private void ProccesParts(BindingList<IConferencePart> sourceParts)
        {
            foreach (IConferencePart sPart in sourceParts)
            {
                IConferencePart dPart = null;
                try
                {
                    // First throws when nothing matches, and the catch turns that into "not
                    // found".
                    dPart = Parts.First((c) =>
                    {
                        bool isFound = false;
                        // MId is compared when both sides have one. Otherwise Number is compared
                        // when both sides have one. For example, a stored part with MId "5" and a
                        // source part with no MId are matched by Number. If neither pair is
                        // complete, the parts do not match.
                        if (c.MId != null && sPart.MId != null)
                        {
                            isFound = c.MId.Equals(sPart.MId);
                        }
                        else if (c.Number != null && sPart.Number != null)
                        {
                            isFound = c.Number.Equals(sPart.Number);
                        }
                        return isFound;
                    });
                }
                catch (Exception)
                {
                    dPart = null;
                }

                // Any non-null PDelete marks the participant for removal, whatever its value. A
                // deletion for an unknown participant does nothing.
                if (sPart.PDelete != null)
                {
                    if (dPart != null)
                    {
                        // Remove participant section
                        Parts.Remove(dPart);
                    }
                }
                else
                {
                    // A found participant takes the source's non-null values. Otherwise the source
                    // object itself is appended, so the list holds that same instance.
                    if (dPart != null)
                    {
                        // Replace participant section
                        dPart.CopyNoNullContant(sPart);
                    }
                    else
                    {
                        // Create new participant section
                        Parts.Add(sPart);
                    }
                }
            }
        }
    }
}
