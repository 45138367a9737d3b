/*
 * History controller contract. It exposes HistoryItems and supports fetch, add, update, single or
 * bulk remove, filtering and removal by a time border. Changes are signalled through
 * HistoryModifiedEvent, a plain EventHandler with no payload.
 */
using System;
using System.Collections.Generic;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using log4net;

using SeldaRix.Data.History;

namespace QualaZo.Controller.Model
{
    public interface IHistoryController
    {
        ICollection<HistoryItem> HistoryItems { get; }

        void FetchHistoryItems();
        void Add(HistoryItem obj);
        void Remove(HistoryItem obj);
        /// <summary>
        /// This overload removes a whole list of HistoryItem objects in one call.
        /// </summary>
        void Remove(List<HistoryItem> obj);

        void Update(HistoryItem obj);

        void HistoryMakeFilter(IFilterHistoryCriteria Filter);
        /// <summary>
        /// HistoryRemoveOld takes a DateTime border, and the implementation decides which items
        /// count as older.
        /// </summary>
        void HistoryRemoveOld(DateTime borderTime);

        event EventHandler HistoryModifiedEvent;
    }
}
