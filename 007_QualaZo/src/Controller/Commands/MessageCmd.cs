/*
 * Abstract base for commands that carry a message, an optional link and a modal flag, plus a
 * dialog interface that subclasses use to show them. The constructor sets the defaults, and the
 * properties simply read and write their backing fields.
 */
using QualaZo.View.ViewApi;

namespace QualaZo.Controller.Commands
{
    /// <summary>
    /// Class representing show text dialog command
    /// </summary>
    abstract class MessageCmd : BaseCmd
    {
        /// <summary>
        /// Not set by the constructor, so it stays null until a caller assigns Message.
        /// </summary>
        string message;
        string link;
        bool modal;
        /// <summary>
        /// Supplied once through the constructor and exposed only to subclasses through the
        /// protected IGUIDialog property.
        /// </summary>
        IGUIDialog iguiDialog;

        /// <summary>
        /// create instance
        /// </summary>
        protected MessageCmd(IContentFacade fcd, IGUIDialog guiDialog)
            : base(fcd)
        {
            // Defaults make a new command modal with an empty, non-null link.
            IGUIDialog = guiDialog;
            Modal = true;
            Link = string.Empty;
        }


        /// <summary>
        /// Return Message 
        /// </summary>
        public string Message
        {
            get
            {
                return message;
            }

            set
            {
                message = value;
            }
        }

        /// <summary>
        /// Return Link 
        /// </summary>
        public string Link
        {
            get
            {
                return link;
            }

            set
            {
                link = value;
            }
        }
        /// <summary>
        /// Return Modal 
        /// </summary>
        public bool Modal
        {
            get
            {
                return modal;
            }

            set
            {
                modal = value;
            }
        }

        /// <summary>
        /// Return IGUIDialog 
        /// </summary>
        protected IGUIDialog IGUIDialog
        {
            get
            {
                return iguiDialog;
            }

            // Setter has no null check, so subclasses can replace the dialog at any time.
            set
            {
                iguiDialog = value;
            }
        }


    }
}
