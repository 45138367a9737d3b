/*
 * Declares the conference panel as an embeddable control. Callers push a conference in with
 * NewConference, highlight one participant with MarkPart and show or hide the panel. The panel
 * reports each user action back as an event carrying the affected IConference. Actions on a single
 * participant also carry the IConferencePart.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.View.ViewApi.ActionTab
{
    public interface IConferencesControl : IWPFControl
    {
        event EventHandler<DataEventArgs<IConference>> OnRingAll;
        event EventHandler<DataEventArgs<IConference>> OnEnd;
        /// <summary>
        /// OnMuteAll pairs the conference with an ECPAcoustic value instead of a part, so one event
        /// covers the whole conference.
        /// </summary>
        event EventHandler<DataEventMultiArgs<IConference, ECPAcoustic>> OnMuteAll;
        event EventHandler<DataEventArgs<IConference>> OnSave;
        event EventHandler<DataEventArgs<IConference>> OnAdd;
        event EventHandler<DataEventArgs<IConference>> OnAddMe;
        event EventHandler<DataEventMultiArgs<IConference, IConferencePart>> OnMute;
        event EventHandler<DataEventMultiArgs<IConference, IConferencePart>> OnRemove;
        event EventHandler<DataEventArgs<IConference>> OnEnter;
        event EventHandler<DataEventArgs<string>> OnPartsCountChande;

        void NewConference(IConference conf);
        void MarkPart(IConferencePart part);
        void SetVisibility(Boolean isVisible);
    }
}
