/*
 * Keeps the on/off state and settings of contact service buttons in line with the service state
 * reported for one observed object. On construction it registers itself through the command
 * factory as a contact add/remove observer. ContactServices then adds a group's service buttons
 * and registers it as a services observer. Each snapshot arriving in DoOnServices is stored and
 * applied to every tracked button, and buttons added later get the last stored snapshot.
 * DbCentServicesAdapter gives switch-side services and database buttons one set of string
 * properties so they can be compared by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using System.Reflection;
using SetInerParams = QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;

namespace QualaZo.Controller.Model.PhoneCTI
{
    class PhoneCTIContactServiceSupervisor : IContactServiceSupervisor, QualaZo.Model.ModelApi.IServicesObserver, ICBAddAndRemoveObserver
    {
        private IProtocolObjectId observedObjectId;
        private CommandFactory cFactory = null;
        /// <summary>
        /// Last snapshot accepted for the observed id; null until the first DoOnServices, and while
        /// it is null newly added buttons are tracked but not updated.
        /// </summary>
        private IServicesCollection subscriberServicesState = null;
        /// <summary>
        /// Tracked service buttons; every entry is a ContactService because ContactServiceAdded
        /// rejects anything else, and Contains keeps duplicates out.
        /// </summary>
        private List<Contact> lContactServics = null;

        public PhoneCTIContactServiceSupervisor(IProtocolObjectId id, CommandFactory cFactory)
        {
            // A null cFactory raises ArgumentNullException; id is stored as given.
            if (cFactory != null && cFactory != null)
            {
                ObservedObjectId = id;
                this.cFactory = cFactory;
                lContactServics = new List<Contact>();
                // Registering here means add/remove notifications can arrive as soon as the
                // supervisor is built.
                InitObservation();
            }
            else throw new ArgumentNullException("ContactServiceSupervisor");
        }

        /// <summary>
        /// Buttons are applied before the services observer is registered; a non-service contact
        /// throws partway through, leaving earlier buttons tracked and the observer not registered.
        /// </summary>
        public void ContactServices(Group services)
        {
            foreach (Contact cb in services.Contacts)
                ContactServiceAdded(cb);

            var cmd = cFactory.GetAddServicesObserverCmd();
            cmd.Observer = this;
            cmd.Execute();
        }

        public void ContactServiceAdded(Contact cb)
        {
            if (cb is ContactService)
            {
                // A button already tracked is ignored, so a repeated add neither duplicates it nor
                // reapplies the snapshot.
                if (!lContactServics.Contains(cb))
                {
                    lContactServics.Add(cb);
                    var cService = cb as ContactService;
                    ModifyServiceState(subscriberServicesState, cService);
                }
            }
            else
                throw new Exception("ContactServiceSupervisor.ContactServiceAdded");

        }

        public void ContactServiceRemoved(Contact cb)
        {
            if (cb is ContactService)
            {
                if (lContactServics.Contains(cb))
                {
                    lContactServics.Remove(cb);
                }
            }
            else
                throw new Exception("ContactServiceSupervisor.ContactServiceRemoved");
        }

        /// <summary>
        /// Handlers attached here are discarded and the event is never raised, so subscribing has
        /// no effect.
        /// </summary>
        public event EventHandler<DataEventArgs<Contact>> OnUpdateService
        {
            add { }
            remove { }
        }

        public void DoOnServices(object sender, DataEventArgs<IServicesCollection> e)
        {
            // A snapshot for a different object id throws instead of being ignored; e.Data must be
            // non-null.
            if (e.Data.Id.Equals(ObservedObjectId))
            {
                ModifyServicesState(e.Data);
            }
            else
                throw new Exception("ContactServiceSupervisor.DoOnServices");
        }

        public IProtocolObjectId ObservedObjectId
        {
            get { return observedObjectId; }
            private set { observedObjectId = value; }
        }
        public void Dispose()
        {
            // Undoes the services observer registration made in ContactServices.
            var cmd = cFactory.GetRemoveServicesObserverCmd();
            cmd.Observer = this;
            cmd.Execute();
        }

        private void InitObservation()
        {
            var cmd = cFactory.GetAddCBAddRemObserverCmd(); ;
            cmd.Observer = this;
            cmd.Execute();
        }

        private void ModifyServicesState(IServicesCollection sub)
        {
            if (sub.Id.Equals(ObservedObjectId))
            {
                // The snapshot is kept so that buttons added later can be brought up to date from
                // it.
                subscriberServicesState = sub;
                foreach (Contact lcb in lContactServics)
                {
                    ContactService cbService = lcb as ContactService;
                    ModifyServiceState(sub, cbService);
                }

            }
        }
        /// <summary>
        /// A section of the snapshot is applied only when the section and its OnOff are both
        /// present and the button is of the matching subtype; for example, a ContactLock changes
        /// only through Lock, whatever Dnd or Fwd report.
        /// </summary>
        private static void ModifyServiceState(IServicesCollection sub, ContactService cbService)
        {
            if (sub != null && cbService != null)
            {
                if (sub.Dnd != null)
                {
                    if (sub.Dnd.OnOff != null)
                    {
                        if (cbService is ContactDnd)
                        {
                            // IsOn becomes true only for EOnOff.On; any other value switches the
                            // button off.
                            cbService.IsOn = sub.Dnd.OnOff.Value.Equals(SetInerParams.EOnOff.On) ? true : false;
                        }
                    }
                }
                if (sub.Acc != null)
                {
                    if (sub.Acc.OnOff != null)
                    {
                        var t = cbService as ContactAcc;
                        if (t != null)
                        {
                            // A missing or empty Acc number keeps the button's previous number,
                            // unlike the forwarding sections, which copy Number even when it is
                            // null.
                            if (sub.Acc.Number != null && !sub.Acc.Number.Equals(string.Empty))
                                t.Number = sub.Acc.Number;
                            cbService.IsOn = sub.Acc.OnOff.Value.Equals(SetInerParams.EOnOff.On) ? true : false;
                        }
                    }
                }
                if (sub.Fwd != null)
                {
                    if (sub.Fwd.OnOff != null)
                    {
                        var t = cbService as ContactFwd;
                        if (t != null)
                        {
                            t.Number = sub.Fwd.Number;
                            // A missing RingCount, FwdStatus or FwdType keeps the button's value.
                            if (sub.Fwd.RingCount != null) t.RingCount = (int)sub.Fwd.RingCount.Value;
                            if (sub.Fwd.FwdStatus != null) t.Status = sub.Fwd.FwdStatus.Value.ToString();
                            if (sub.Fwd.FwdType != null) t.Type = sub.Fwd.FwdType.Value.ToString();
                            cbService.IsOn = sub.Fwd.OnOff.Value.Equals(SetInerParams.EOnOff.On) ? true : false;
                        }
                    }
                }
                if (sub.FwdAll != null)
                {
                    if (sub.FwdAll.OnOff != null)
                    {
                        var t = cbService as ContactFwdAll;
                        if (t != null)
                        {
                            t.Number = sub.FwdAll.Number;
                            cbService.IsOn = sub.FwdAll.OnOff.Value.Equals(SetInerParams.EOnOff.On) ? true : false;
                        }
                    }
                }
                if (sub.FwdNoAnswer != null)
                {
                    if (sub.FwdNoAnswer.OnOff != null)
                    {
                        var t = cbService as ContactFwdNoAnswer;
                        if (t != null)
                        {
                            t.Number = sub.FwdNoAnswer.Number;
                            // A missing RingTime resets the button's ring time to 0 instead of
                            // keeping the old value.
                            t.RingTime = sub.FwdNoAnswer.RingTime == null ? 0 : sub.FwdNoAnswer.RingTime.Value;
                            cbService.IsOn = sub.FwdNoAnswer.OnOff.Value.Equals(SetInerParams.EOnOff.On) ? true : false;
                        }
                    }
                }
                if (sub.FwdOnBusy != null)
                {
                    if (sub.FwdOnBusy.OnOff != null)
                    {
                        var t = cbService as ContactFwdOnBusy;
                        if (t != null)
                        {
                            t.Number = sub.FwdOnBusy.Number;
                            cbService.IsOn = sub.FwdOnBusy.OnOff.Value.Equals(SetInerParams.EOnOff.On) ? true : false;
                        }
                    }
                }
                if (sub.Lock != null)
                {
                    if (sub.Lock.OnOff != null)
                    {
                        if (cbService is ContactLock)
                        {
                            cbService.IsOn = sub.Lock.OnOff.Value.Equals(SetInerParams.EOnOff.On) ? true : false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wraps both sides in DbCentServicesAdapter and compares every adapter property by value;
        /// both adapters are the same type, so one PropertyInfo list serves both.
        /// </summary>
        private bool IsTheSameConfiguration(QualaZo.Model.Communication.Protocols.Ctip2.Services.IBaseService serviceCent, ContactService serviceDB)
        {
            bool isTheSame = true;
            try
            {
                DbCentServicesAdapter dbCentServicesAdapter = new DbCentServicesAdapter(serviceCent);
                DbCentServicesAdapter dbCentServicesAdapter1 = new DbCentServicesAdapter(serviceDB);

                var type = dbCentServicesAdapter.GetType();
                var type1 = dbCentServicesAdapter1.GetType();

                PropertyInfo[] pi = type.GetProperties();
                foreach (var pitem in pi)
                {
                    var prop = pitem.GetValue(dbCentServicesAdapter, null);
                    var prop1 = pitem.GetValue(dbCentServicesAdapter1, null);
                    // A null on the switch side counts as a difference even when the database side
                    // is also null, so two forwarding services with no Number compare as not the
                    // same.
                    if (prop == null || !prop.Equals(prop1))
                        isTheSame = false;
                }

            }
            catch (Exception er)
            {
                // Any reflection or adapter error is rethrown as a plain Exception carrying only
                // the inner message.
                throw new Exception("ContactServiceSupervisor.IsTheSameConfiguration: " + er.Message);
            }
            return isTheSame;
        }

        /// <summary>
        /// Add notifications are accepted but ignored; buttons are tracked only through
        /// ContactServiceAdded and ContactServiceRemoved.
        /// </summary>
        public void DoOnContactButtonAdded(Group parent, Contact cb)
        {
        }

        public void DoOnContactButtonRemoved(Group parent, Contact cb)
        {
        }
    }
    /// <summary>
    /// Gives a switch-side service and a database button the same string properties. Each property
    /// is read by reflection from the wrapped object by name and is null when the property is
    /// absent or its value is null, otherwise the value's ToString().
    /// </summary>
    class DbCentServicesAdapter
    {
        public DbCentServicesAdapter(QualaZo.Model.Communication.Protocols.Ctip2.Services.IBaseService serv)
        {
            if (serv != null)
            {
                boxContent = serv;
                boxContentType = serv.GetType();
            }
            else
                throw new ArgumentNullException();
        }
        public DbCentServicesAdapter(ContactService serv)
        {
            if (serv != null)
            {
                boxContent = serv;
                boxContentType = serv.GetType();
            }
            else
                throw new ArgumentNullException();
        }

        /// <summary>
        /// Set once by a constructor and never null afterwards, since both constructors throw on
        /// null input.
        /// </summary>
        private object boxContent = null;
        private Type boxContentType = null;

        public string Number
        {
            get
            {
                string toret = null;
                PropertyInfo propInfo = boxContentType.GetProperty("Number");
                if (propInfo != null)
                {
                    var val = propInfo.GetValue(boxContent, null);
                    toret = val == null ? null : val.ToString();
                }
                return toret;
            }
        }
        public string Password
        {
            get
            {
                string toret = null;
                PropertyInfo propInfo = boxContentType.GetProperty("Password");
                if (propInfo == null)
                    propInfo = boxContentType.GetProperty("Pass");
                if (propInfo != null)
                {
                    var val = propInfo.GetValue(boxContent, null);
                    toret = val == null ? null : val.ToString();
                }
                return toret;
            }
        }
        public string RingCount
        {
            get
            {
                string toret = null;
                PropertyInfo propInfo = boxContentType.GetProperty("RingCount");
                if (propInfo != null)
                {
                    var val = propInfo.GetValue(boxContent, null);
                    // The value is compared as text, so 3 held as int on one side and as another
                    // numeric type on the other both give "3" and match.
                    toret = val == null ? null : val.ToString();
                }
                return toret;
            }
        }
        public string FType
        {
            get
            {
                string toret = null;
                PropertyInfo propInfo = boxContentType.GetProperty("FwdType");
                // FwdType is tried first, then Type, so an object exposing Type, such as
                // ContactFwd, still yields its forwarding type.
                if (propInfo == null)
                    propInfo = boxContentType.GetProperty("Type");
                if (propInfo != null)
                {
                    var val = propInfo.GetValue(boxContent, null);
                    toret = val == null ? null : val.ToString();
                }
                return toret;
            }
        }
        public string FStatus
        {
            get
            {
                string toret = null;
                PropertyInfo propInfo = boxContentType.GetProperty("FwdStatus");
                // FwdStatus is tried first, then Status, matching the Status property that
                // ContactFwd buttons use.
                if (propInfo == null)
                    propInfo = boxContentType.GetProperty("Status");
                if (propInfo != null)
                {
                    var val = propInfo.GetValue(boxContent, null);
                    toret = val == null ? null : val.ToString();
                }
                return toret;
            }
        }
    }
}
