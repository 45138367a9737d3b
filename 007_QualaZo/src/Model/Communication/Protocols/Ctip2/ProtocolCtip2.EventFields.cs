using System;
using SeldaRix.Data.History;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    /// <summary>
    /// Backing delegates of the events with add/remove accessors in the other parts, and the sync
    /// events only this class raises.
    /// </summary>
    internal partial class ProtocolCtip2
    {
        private EventHandler<DataEventArgs<ISyncReqResult>> als;
        private EventHandler alt, alu, alv;
        private static EventHandler<DataEventArgs<ISyncReqResult>> alw;
        private static EventHandler<DataEventArgs<bool>> alx, aly;
        private EventHandler<DataEventArgs<ICmdResult>> alz, ama, amc, amd, ame;
        private EventHandler<DataEventArgs<object>> amb, anp, anq;
        private EventHandler<DataEventArgs<IRoute>> anr;
        private EventHandler<DataEventArgs<EHookOff?>> ans;
        private EventHandler<DataEventArgs<IRegisterInfo>> ant;
        private EventHandler<DataEventArgs<RecordEVResult>> anu;
        private EventHandler<DataEventArgs<ILineList>> anv;
        private EventHandler<DataEventArgs<ICmdResult>> anw, anx, any, anz;

        private event EventHandler IsSyncInDelAllMode;
        private event EventHandler OnSyncChanged;
        private event EventHandler OnSyncReadyToDeleteAllBook;
    }
}
