/*
 * Relays client info to listeners: OnIdArrive wraps the given info in a DataEventArgs and raises
 * InfoArrive, and does nothing when no one has subscribed.
 */
using System;
using QualaZo.Controller.Model;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi
{
    class WaitingForInfo: IWaitingForInfo
    {
        public event EventHandler<DataEventArgs<IClientInfo>> InfoArrive;
        public void OnIdArrive(IClientInfo info)
        {
            if (InfoArrive != null) {
                InfoArrive(this, new DataEventArgs<IClientInfo>(info));
            }
        }
    }
}
