/*
 * Declares the state bar. The holder pushes IDisplayData through PutData. The control raises
 * settings, service and notification events with no payload, and state change and avatar events
 * with a flag.
 */
using System;
using System.Windows.Controls;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.DisplayableData;

namespace QualaZo.View.ViewApi
{
    public interface IStateControl : IWPFControl
    {
        event EventHandler OnSettingsEvent;
        event EventHandler<DataEventArgs<bool>> OnChangeState;
        event EventHandler OnService;
        event EventHandler OnNotification;
        event EventHandler<DataEventArgs<bool>> OnChangeAvatarEvent;

        void PutData (IDisplayData data);
    }
}
