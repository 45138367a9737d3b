/*
 * AskForVersion returns nothing, so the version arrives as a list of IServerInfoPart through
 * OnVersionReceived.
 */
using System;
using System.Collections.Generic;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2 {
    interface IStream : IBase {
        void AskForVersion();
        event EventHandler<DataEventArgs<List<IServerInfoPart>>> OnVersionReceived;
    }
}
