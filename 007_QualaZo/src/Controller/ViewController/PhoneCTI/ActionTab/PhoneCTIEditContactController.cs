/*
 * Connects an edit-contact dialog to command objects taken from a CommandFactory. The constructor
 * subscribes to the dialog's result, empty-groups, contact-lookup and visibility events.
 * EditContact and EditContactInfo store a result callback, load the dialog and open it on its
 * first or second tab; when the dialog raises its result event, it is forwarded to that stored
 * callback. A contact lookup from the dialog becomes a find-in-book command wrapping a sub-find
 * command, whose result goes to the searcher the dialog supplied. Showing the dialog registers the
 * controller as a book-stream handler, and hiding it releases that registration.
 */
using System;
using QualaZo.View.ViewApi;
using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;
using QualaZo.Controller.ViewController.Common;
using QualaZo.Controller.Model.Ctip2ControllerCommands.DB;
using QualaZo.Controller.Model.BookSearchControllerCommands;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;

namespace QualaZo.Controller.ViewController.PhoneCTI.ActionTab
{
    class PhoneCTIEditContactController : IEditContactController, QualaZo.Controller.Model.Redirector.IBookStreamHandler 
    {

        /// <summary>
        /// Callback from the latest EditContact or EditContactInfo call; each call overwrites it,
        /// so only the most recent caller receives the dialog's result.
        /// </summary>
        private OnResultHandler handler;

        IEditContactControl control = null;
        CommandFactory cFactory = null;

        public PhoneCTIEditContactController(IEditContactControl control, CommandFactory cFactory)
        {
            // Both arguments are required: if either is null, nothing is subscribed and
            // ArgumentNullException is thrown.
            if ((control != null) && (cFactory != null)) 
            {
                this.control = control;
                // The empty-groups subscription that follows casts the control to
                // EditContactDialog, so any other IEditContactControl implementation fails here
                // with InvalidCastException.
                this.control.OnResult += new EventHandler<DataEventMultiArgs<Group,string,Contact>>(control_OnResult);
                ((EditContactDialog)this.control).OnEmptyGroupsList += new EventHandler<DataEventArgs<string>>(PhoneCTIEditContactController_OnEmptyGroupsList);
                this.control.OnAskForContact += new EventHandler<DataEventMultiArgs<IBookSearcher,BookSearchCriteria>>(control_OnAskForContact);
                this.control.IsVisibleCh += new EventHandler<DataEventArgs<bool>>(control_IsVisibleCh);
                this.cFactory = cFactory;
            }
            else 
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Shows the message carried by the dialog's empty-groups event in a warning dialog, using
        /// the same steps as ShowWarningDialog.
        /// </summary>
        void PhoneCTIEditContactController_OnEmptyGroupsList(object sender, DataEventArgs<string> e)
        {
            WarningDialogCmd cmd = this.cFactory.GetWarrningDialogCmd();
            cmd.Message = e.Data;
            cmd.Execute();
        }
        #region IEditContactController 

        /// <summary>
        /// Visitor entry point: the command calls back into this controller to do its work.
        /// </summary>
        public void ServeEditContactController(QualaZo.Controller.ViewController.Commands.EditContactControllerCommands.IEditContactControllerCmd cmd)
        {
            cmd.VisitEditContactController(this);
        }

        public void ShowWarningDialog(string text)
        {
            WarningDialogCmd cmd = cFactory.GetWarrningDialogCmd();
            cmd.Message = text;
            cmd.Execute();
        }

        public void RestoreState()
        {
            control.RestoreState();
        }
        #endregion

        #region IEditContactControlerElement

        /// <summary>
        /// Returns false on every call; the real result arrives later through the stored handler
        /// when the dialog raises OnResult. After Edit loads the data, the cast to
        /// EditContactDialog selects tab index 0 before the window is shown.
        /// </summary>
        public bool EditContact(string sTitle, Contact cButton, Group contactParent, object groups, OnResultHandler handler)
        {
            bool b = false;
            this.handler = handler;
            control.Edit(sTitle, cButton, contactParent, groups);
            ((EditContactDialog)control).PART_TabControl.SelectedIndex = 0;
            control.ShowWindow(false);
            return b;
        }

        /// <summary>
        /// Same steps as EditContact, except that the dialog opens on tab index 1.
        /// </summary>
        public bool EditContactInfo(string sTitle, Contact cButton, Group contactParent, object groups, OnResultHandler handler)
        {
            bool b = false;
            this.handler = handler;
            control.Edit(sTitle, cButton, contactParent, groups);
            ((EditContactDialog)control).PART_TabControl.SelectedIndex = 1;
            control.ShowWindow(false);
            return b;
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Passes the dialog's group, string and contact result to the stored callback, with this
        /// controller as the sender; if no edit was started yet, the result is dropped.
        /// </summary>
        private void control_OnResult(object sender, DataEventMultiArgs<Group, string, Contact> e)
        {
            if (this.handler != null)
            {
                this.handler(this, e);
            }
        }

        /// <summary>
        /// The criteria in e.Data2 fill both levels of the search: the book command gets them
        /// whole, and the inner find gets Position as Index, Size, Source and a filter built from
        /// Filter.Value and Mask. The searcher in e.Data1 is subscribed to the inner command's
        /// result, so the answer goes straight back to whoever asked.
        /// </summary>
        private void control_OnAskForContact(object sender, DataEventMultiArgs<IBookSearcher, BookSearchCriteria> e)
        {
            FindInBookCmd cmd = this.cFactory.BookSearchCmdFactory.GetFindInBookCmd();
            cmd.Criteria = e.Data2;
            QualaZo.Model.Communication.Protocols.Ctip2.Params.DBInerParams.FilterParam filter = new QualaZo.Model.Communication.Protocols.Ctip2.Params.DBInerParams.FilterParam
            {
                Field = e.Data2.Filter.Value,
                Mask = e.Data2.Mask
            };
            FindSubCmd fcmd = this.cFactory.Ctip2ControllerCommandsFactory.GetFindSubCmd();
            fcmd.Param = new QualaZo.Model.Communication.Protocols.Ctip2.Params.DBFindParam
            {
                Index = e.Data2.Position,
                Size = e.Data2.Size,
                Source = (QualaZo.QualaZo_II.General.NullableField<QualaZo.Model.ModelApi.Communication.Ctip2.EDBFindSource>)e.Data2.Source,
                Filter = filter
            };
            // The subscription is made before Execute, so a result raised during execution already
            // has a listener.
            fcmd.OnResult += new EventHandler<DataEventMultiArgs<IFindSubCmd, ICmdResult>>(e.Data1.AskForContactResult);
            cmd.FindCmd = fcmd;
            cmd.Execute();
        }

        /// <summary>
        /// Visibility drives registration: true registers this controller as a book-stream handler,
        /// and false releases it.
        /// </summary>
        void control_IsVisibleCh(object sender, DataEventArgs<bool> e)
        {
            this.AddMeToBookDataSink(e.Data);
        }

        void AddMeToBookDataSink(bool add)
        {
            if (add)
            {
                AssignHandlerCmd cmd = this.cFactory.BookSearchCmdFactory.GetAssignHandlerCmd();
                cmd.Handler = this;
                cmd.Execute();
            }
            else
            {
                ReleaseHandlerCmd cmd = this.cFactory.BookSearchCmdFactory.GetReleaseHandlerCmd();
                cmd.Handler = this;
                cmd.Execute();
            }
        }
        #endregion 

        #region IBookStreamHandler Members

        /// <summary>
        /// Responses that arrive while the dialog is hidden are dropped instead of being passed to
        /// the control.
        /// </summary>
        public void ResponseOnAskForContact(object sender, DataEventArgs<QualaZo.Model.ModelApi.Communication.IContactInfo> contact)
        {
            if (this.control.Visible)
            {
                this.control.ResponseOnAskForContact(sender, contact);
            }
        }

        /// <summary>
        /// Required by IBookStreamHandler; a new search needs no action in this controller.
        /// </summary>
        public void NewSearch(BookSearchCriteria criteria)
        {

        }

        #endregion
    }
}
