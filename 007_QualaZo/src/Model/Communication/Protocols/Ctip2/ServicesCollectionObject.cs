/*
 * Holds the latest parameter for each service kind of one protocol object. A service's DrawOut
 * calls the matching DoOn method here, which overwrites one property. The setters are protected,
 * so outside code changes values only through these handler methods. Each property stays null
 * until its method is called.
 */
using System;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    class ServicesCollectionObject : IServicesCollectionObject
    {
        public ServicesCollectionObject(IProtocolObjectId id)
        {
            // An id is required; a null id throws ArgumentNullException and no object is created.
            if (id == null)
            {
                throw new ArgumentNullException();
            }
            else
            {
                Id = id;
            }
        }      

        public AccParam Acc
        {
            get;
            protected set;
        }
        public DndParam Dnd
        {
            get;
            protected set;
        }
        public LockParam Lock
        {
            get;
            protected set;
        }
        public FwdParam Fwd
        {
            get;
            protected set;
        }
        public FwdAllParam FwdAll
        {
            get;
            protected set;
        }
        public FwdOnBusyParam FwdOnBusy
        {
            get;
            protected set;
        }
        public FwdNoAnswerParam FwdNoAnswer
        {
            get;
            protected set;
        }

        public IProtocolObjectId Id
        {
            get;
            protected set;
        }

        #region IServiceHandler Functions
        /// <summary>
        /// Each call replaces the previous value, and passing null clears that service.
        /// </summary>
        public void DoOnAccServise(AccParam acc)
        {
            Acc = acc;
        }
        public void DoOnDndServise(DndParam acc)
        {
            Dnd = acc;
        }
        public void DoOnLockServise(LockParam acc)
        {
            Lock = acc;
        }
        public void DoOnFwdServise(FwdParam acc)
        {
            Fwd = acc;
        }
        /// <summary>
        /// This method and DoFwdOnBusyServise lack the DoOn prefix used by the others but work the
        /// same way, each filling one slot.
        /// </summary>
        public void DoFwdAllServise(FwdAllParam acc)
        {
            FwdAll = acc;
        }
        public void DoFwdOnBusyServise(FwdOnBusyParam acc)
        {
            FwdOnBusy = acc;
        }
        public void DoOnFwdNoAnswerServise(FwdNoAnswerParam acc)
        {
            FwdNoAnswer = acc;
        }
        #endregion
    }
}
