/*
 * Callbacks for becoming ready, with an ILogInfo, and for no longer being ready, with plain
 * EventArgs.
 */
using System;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi {
    interface IReadyMadeObserver {
        void DoOnReadyForCooperation(object sender, DataEventArgs<ILogInfo> arg);
        void DoOnNoLongerReadyForCooperation(object sender, EventArgs arg);
    }
}
