/*
 * Carries a LockParam for the LOCK frame. DrawOut passes it to the handler's DoOnLockServise
 * method, so the handler, not the caller, chooses the code that runs for this service type.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Services
{
    /// <summary>
    /// Obsługa ramki LOCK.
    /// </summary>
    class ServiceLock : ModelApi.Communication.Ctip2.IService
    {
        #region Fields
        private LockParam lockParam;
        #endregion

        #region Methods
        public void DrawOut(IServiceHandler handler)
        {
            // handler must not be null. Lock is passed as it stands, which means it is null if it
            // was never set.
            handler.DoOnLockServise(Lock);
        }
        #endregion

        #region Properties
        public LockParam Lock
        {
            get { return lockParam; }
            set { lockParam = value; }
        }
        #endregion
    }
}
