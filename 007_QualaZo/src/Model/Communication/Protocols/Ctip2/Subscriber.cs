/*
 * Holds one subscriber's state as members that may each be null, meaning "not reported". They are
 * filled one at a time through the Set methods, which is how PSubscriber builds it. ApplyChanges
 * merges another ISubscriber into this one by reflection, copying only non-null values, so a
 * partial update keeps whatever the target already had. Nested objects such as forward rules are
 * merged into the target's existing instances rather than swapped. ApplyChanges_ is a hand-written
 * merge limited to five members.
 */
#region using

using System;
using System.Reflection;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Services;

#endregion using

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    #region Subscriber

    class Subscriber : ISubscriber
    {
        #region Конструкторы

        /// <summary>
        /// Starts with every member null. Id is set later through SetId.
        /// </summary>
        internal Subscriber() { }
        internal Subscriber(IProtocolObjectId id)
        {
            this.Id = id;
        }

        #endregion Конструкторы

        #region Публичные методы
        public void SetId(IProtocolObjectId id)
        {
            this.Id = id;
        }
        public void SetPhoneNumber(string extNo)
        {
            this.PhoneNumber = extNo;
        }

        public void SetComment(string com)
        {
            this.Comment = com;
        }
        
        public void SetState(string state)
        {
            // Enum.IsDefined with a string matches member names case-sensitively. Unknown text, a
            // case mismatch or a numeric string leaves State unchanged instead of throwing. A null
            // argument makes Enum.IsDefined throw ArgumentNullException.
            if (Enum.IsDefined(typeof(ESubscriberState), state))
                this.State = (ESubscriberState)Enum.Parse(typeof(ESubscriberState), state);
        }
        /// <summary>
        /// Same rule as SetState: only an exact member name of EAppState changes AppState.
        /// </summary>
        public void SetAppState(string state)
        {
            if (Enum.IsDefined(typeof(EAppState), state))
                this.AppState = (EAppState)Enum.Parse(typeof(EAppState), state);
        }
        public void SetDescription(string com)
        {
            // Null becomes an empty string, so AppInfo is never null after this call.
            if (com == null)
                com = string.Empty;
            this.AppInfo = com;
        }

        public void SetDnd(IDnd dnd)
        {
            this.Dnd = dnd;
        }

        public void SetFwd(IFwd fwd)
        {
            this.Fwd = fwd;
        }

        
        /// <summary>
        /// Overload resolution picks these internal overloads when the argument's static type is
        /// the concrete class, as in PSubscriber. Both overloads store the same field.
        /// </summary>
        internal void SetFwdAll(FwdAll rFwd)
        {
            this.FwdAll = rFwd;
        }

        internal void SetFwdOnBusy(FwdOnBusy rFwd)
        {
            this.FwdOnBusy = rFwd;
        }

        internal void SetFwdNoAnswer(FwdNoAnswer rFwd)
        {
            this.FwdNoAnswer = rFwd;
        }
        
        public void SetFwdNoAnswer(IFwdNoAnswer fwd)
        {
            this.FwdNoAnswer = fwd;
        }
        public void SetFwdOnBusy(IFwdOnBusy fwd)
        {
            this.FwdOnBusy = fwd;
        }
        public void SetFwdAll(IFwdAll fwd)
        {
            this.FwdAll = fwd;
        }


        public void SetLock(ILock loc)
        {
            this.Lock = loc;
        }

        public void SetAcc(IAcc acc)
        {
            this.Acc = acc;
        }

        /// <summary>
        /// Copies only Comment, Dnd, PhoneNumber, State and AppState. A null in the source is
        /// ignored. Dnd is taken by reference, not copied, and only when the target has none or its
        /// IsOn differs. Forward rules, Lock, Acc, AppInfo and Id are not touched.
        /// </summary>
        public void ApplyChanges_(ISubscriber source)
        {
            if ((source.Comment!=null) && (this.Comment != source.Comment))
            {
                this.Comment = source.Comment;
            }
            if ( (source.Dnd != null) && (this.Dnd == null || this.Dnd.IsOn != source.Dnd.IsOn))
            {
                this.Dnd = source.Dnd;
            }
            if ((source.PhoneNumber!=null) && (this.PhoneNumber != source.PhoneNumber))
            {
                this.PhoneNumber = source.PhoneNumber;
            }
            if ((source.State != null) && (this.State != source.State))
            {
                this.State = source.State;
            }
            if ((source.AppState != null) && (this.AppState != source.AppState))
            {
                this.AppState = source.AppState;
            }
        }

        /// <summary>
        /// A source whose type has the same full name or derives from Subscriber is merged. Any
        /// other ISubscriber implementation is ignored without notice. A null source throws
        /// ArgumentNullException.
        /// </summary>
        public void ApplyChanges(ISubscriber source)
        {
            if (source != null)
            {
                Type srcType = source.GetType();
                Type rezType = this.GetType();
                if (rezType.FullName == srcType.FullName || srcType.IsSubclassOf(rezType))
                    this.PartialCopy(source, this);
            }
            else
                throw new ArgumentNullException("Subscriber.ApplyChanges");
        }

        /// <summary>
        /// Recursively copies every readable and writable public property whose source value is
        /// non-null, so a null in the source never clears the target. Strings and values whose type
        /// has no public properties are assigned directly. Any other value is merged into the target's
        /// existing object in place, so every holder of that instance sees the change. A null
        /// target first gets a new instance of the source's runtime type, which needs a public
        /// parameterless constructor.
        /// </summary>
        private void PartialCopy(object source, object target)
        {
            // Any failure, including one from a nested call, is rethrown as a plain Exception
            // carrying only the message. A failure one level down therefore reads
            // "Subscriber.PartialCopy: Subscriber.PartialCopy: ...", and callers cannot catch by
            // the original exception type.
            try
            {
                Type srcType = source.GetType();
                Type rezType = target.GetType();

                if (rezType.FullName == srcType.FullName || srcType.IsSubclassOf(rezType))
                {
                    // Properties come from the target's type. This works for the source too,
                    // because it is the same type or a subclass.
                    PropertyInfo[] animalPropInfo = rezType.GetProperties();
                    foreach (PropertyInfo pInfo in animalPropInfo)
                    {
                        // CanWrite is true for any set accessor, so Id, with its protected setter,
                        // also takes part.
                        if (pInfo.CanRead && pInfo.CanWrite)
                        {
                            object srcVal = pInfo.GetValue(source, null);
                            if (srcVal != null)
                            {
                                Type srcValType = srcVal.GetType();
                                PropertyInfo[] holdArr2 = srcValType.GetProperties();

                                object rezVal = pInfo.GetValue(target, null);
                                // Strings and values whose type has no public properties, such as
                                // boxed enum values of State or AppState, are assigned directly.
                                if (holdArr2.Length == 0 || srcValType.Equals(typeof(string)))
                                {
                                    // This is a reference comparison on object, so two boxed
                                    // values that are equal still differ here and get reassigned,
                                    // with the same result.
                                    if (srcVal != rezVal)
                                        pInfo.SetValue(target, srcVal, null);
                                    continue;
                                }
                                else
                                {
                                    if (rezVal == null)
                                    {
                                        pInfo.SetValue(target, (srcValType.Equals(typeof(string)))
                                            ? srcVal
                                            : Activator.CreateInstance(srcValType), null);
                                        // Read back so the recursion works on the instance the
                                        // setter actually stored.
                                        rezVal = pInfo.GetValue(target, null);
                                    }
                                    // Example: source Fwd {IsOn true, Number "300"} and target Fwd
                                    // {IsOn false, Number "200"} leave the target's same Fwd
                                    // object with IsOn true and Number "300". If the two nested
                                    // objects are of unrelated types, the recursive call's type
                                    // check fails and nothing is copied.
                                    PartialCopy(srcVal, rezVal);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Subscriber.PartialCopy: " + ex.Message);
            }
        }

        #endregion Публичные методы

        #region ISubscriber public properties
        public IProtocolObjectId Id
        {
            get { return this._id; }
            // Protected, so outside code sets Id only through the constructor, SetId or the
            // reflective merge.
            protected set { _id = value; }
        }
        public string PhoneNumber
        {
            get { return this._phoneNumber; }
            set { _phoneNumber = value; }
        }
        public ESubscriberState? State
        {
            get { return this._state; }
            set { _state = value; }
        }
        public string Comment
        {
            get { return this._comment; }
            set { _comment = value; }
        }
        public IDnd Dnd
        {
            get { return this._dnd; }
            set { _dnd = value; }
        }
        public EAppState? AppState
        {
            get { return this._appState; }
            set { _appState = value; }
        }
        public string AppInfo
        {
            get { return this._appInfo; }
            set { _appInfo = value; }
        }
        /// <summary>
        /// CustomState and AppInfoTime have no Set method, and PSubscriber never fills them. They
        /// change only through these setters or a merge.
        /// </summary>
        public int? CustomState
        {
            get { return this._customState; }
            set { _customState = value; }
        }
        public string AppInfoTime
        {
            get { return this._appInfoTime; }
            set { _appInfoTime = value; }
        }
        public IFwd Fwd
        {
            get { return this._fwd; }
            set { _fwd = value; }
        }
        public IFwdAll FwdAll
        {
            get { return this._fwdAll; }
            set { _fwdAll = value; }
        }
        public IFwdOnBusy FwdOnBusy
        {
            get { return this._fwdOnBusy; }
            set { _fwdOnBusy = value; }
        }
        public IFwdNoAnswer FwdNoAnswer
        {
            get { return this._fwdNoAnswer; }
            set { _fwdNoAnswer = value; }
        }
        public IAcc Acc
        {
            get { return this._acc; }
            set { _acc = value; }
        }
        public ILock Lock
        {
            get { return this._lock; }
            set { _lock = value; }
        }
        #endregion ISubscriber public properties

        #region ISubscriber private members
        /// <summary>
        /// Backing stores for the properties above. Null is the "not reported" state that both
        /// merge methods skip.
        /// </summary>
        private IProtocolObjectId _id;
        private string _phoneNumber;
        private ESubscriberState? _state;
        private string _comment;
        private IDnd _dnd;
        private EAppState? _appState;
        private String _appInfo;
        private int? _customState;
        private String _appInfoTime;
        private IFwd _fwd;
        private IFwdAll _fwdAll;
        private IFwdOnBusy _fwdOnBusy;
        private IFwdNoAnswer _fwdNoAnswer;
        private IAcc _acc;
        private ILock _lock;
        #endregion ISubscriber private members
    }

    #endregion Subscriber
}
