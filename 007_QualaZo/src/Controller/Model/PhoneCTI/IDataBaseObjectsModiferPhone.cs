/*
 * Changes Contact buttons: refreshes them from an ISubscriber, copies fields between two of them,
 * or sets a phone state, each in a single and a list form; ContactEvent hands a Contact to
 * listeners.
 */
using System;
using System.Collections.Generic;

using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;

namespace QualaZo.Controller.Model.PhoneCTI
{
    internal interface IDataBaseObjectsModiferPhone
    {
        event EventHandler<DataEventArgs<Contact>> ContactEvent;

        void UpdateContactButton(ISubscriber subscriber, Contact contactButton);
        void UpdateContactButtons(ISubscriber subscriber, List<Contact> contactButtons);
        /// <summary>
        /// Argument order is source first, then target, so swapping them copies in the other
        /// direction.
        /// </summary>
        void CopyFields(Contact source, Contact target);
        /// <summary>
        /// customState is a nullable int, so a caller may pass null beside the ESubscriberState,
        /// bDndOn flag, EAppState and description.
        /// </summary>
        void SetPhoneState(Contact button, ESubscriberState newState, bool bDndOn, EAppState appstate, string description, int? customState);
        void SetPhoneState(List<Contact> buttons, ESubscriberState newState, bool bDndOn, EAppState appstate, string description, int? customState);
    }
}
