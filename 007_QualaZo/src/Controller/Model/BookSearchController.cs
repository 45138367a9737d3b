/*
 * Routes book search requests and database contact results to whichever stream handler was
 * assigned most recently. Handlers sit on a stack: Assign pushes, Release pops, and NewSearch and
 * contact responses reach only the top one. On construction the controller registers itself as a
 * database records observer through a command, so incoming records arrive through DoOnIDBRecord.
 * While the stack is empty, searches and contact results are dropped.
 */
using System;
using System.Collections.Generic;
using QualaZo.Model.ModelApi;
using QualaZo.Controller.Model.Redirector;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Controller.ViewController.Common;

namespace QualaZo.Controller.Model {
	class BookSearchController : IBookSearchController, IDBRecordsObserver {
		private Stack<IBookStreamHandler> observers = new Stack<IBookStreamHandler>();
		private Commands.CommandFactory cFactory = null;

		public BookSearchController(Commands.CommandFactory cFactory) {
			if (cFactory != null) {
				this.cFactory = cFactory;
				Ctip2ControllerCommands .AddDBResultsObserverCmd cmd = this.cFactory.Ctip2ControllerCommandsFactory.GetAddDBSubsObserverCmd();
				cmd.DBRecordsObserver = this;
				cmd.Execute();
			}
			else {
				throw new ArgumentNullException();
			}
		}

		#region IBookSearchController Members

		public void ServeBookSearchController(BookSearchControllerCommands.IBookSearchControllerCmd cmd) {
			cmd.VisitBookSearchController(this);
		}

		public void Assign(IBookStreamHandler control) {
			observers.Push(control);
		}

		public void Release(IBookStreamHandler control) {
			// Release expects the caller to be the top handler, but the assertions only report a
			// mismatch and the top is popped regardless.
			System.Diagnostics.Trace.Assert(observers.Count > 0);
			if (observers.Count > 0) {
				IBookStreamHandler top = observers.Peek();
				System.Diagnostics.Trace.Assert(control == top,"invalid release object");
				observers.Pop();
			}
		}

		#endregion

		public void NewSearch(BookSearchCriteria criteria){
			if (observers.Count > 0) {
				IBookStreamHandler topStreamer = observers.Peek();
				topStreamer.NewSearch(criteria);
			}
		}

		#region IDBRecordsObserver Members

		/// <summary>
		/// Each record becomes a ContactInfo built from the row's phone number, comment and id,
		/// with two null slots. A null payload is forwarded as null arguments rather than dropped.
		/// </summary>
		public void DoOnIDBRecord(object sender, DataEventArgs<IDBResult> e) {
			if (e.Data != null) {
				ResponseOnAskForContact(sender, new DataEventArgs<IContactInfo>(new ContactInfo(e.Data.RowBook.PhoneNumber, e.Data.RowBook.Comment, null,null,e.Data.RowBook.Id)));
			}
			else {
				ResponseOnAskForContact(sender, null);
			}
		}

		private void ResponseOnAskForContact(object sender, DataEventArgs<IContactInfo> contact){
			if (observers.Count > 0) {
				IBookStreamHandler topStreamer = observers.Peek();
				topStreamer.ResponseOnAskForContact(sender,contact);
			}
		}
		#endregion
	}
}
