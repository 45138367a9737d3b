/*
 * Carries the title, size and recordings for a playback window and shows it by double dispatch.
 * Execute hands the command to the facade, and the facade is meant to call
 * VisitRecordPlaybackController with a controller. The visit shows the window, and Execute reports
 * whether that happened.
 */
using System;
using QualaZo.Controller.Commands;
using QualaZo.Model.Actions;

namespace QualaZo.Controller.ViewController.Commands.RecordPlaybackControllerCommands
{
    public class RecordPlaybackWindowCmd : IRecordPlaybackWindowCtrlCmd
    {
        #region Private Fields
        /// <summary>
        /// Only the visit sets this to true. Execute clears it first, so each run reports its own
        /// result.
        /// </summary>
        private bool isDone = false;
        private IRecordPlaybackWindowControllerElement cFacade = null;

        private string windowTitle;
        private int windowWidth;
        private int windowHeight;
        private QualaZo.Model.Actions.RecordingsCollection mediaRecs;

        #endregion
        #region Constructors
        /// <summary>
        /// A null facade throws here, so Execute can call cFacade without a null check.
        /// </summary>
        public RecordPlaybackWindowCmd(IRecordPlaybackWindowControllerElement cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }
        #endregion
        #region IRecordPlaybackWindowCtrlCmd implementation

        #region IRecordPlaybackWindowCtrlCmd interface implementation
        public string Title
        {
            get
            {
                return windowTitle;
            }

            set
            {
                windowTitle = value;
            }
        }

        public int Width
        {
            get
            {
                return windowWidth;
            }

            set
            {
                windowWidth = value;
            }
        }

        public int Height
        {
            get
            {
                return windowHeight;
            }

            set
            {
                windowHeight = value;
            }
        }

        public QualaZo.Model.Actions.RecordingsCollection Recordings
        {
            get { return mediaRecs; }
            set { mediaRecs = value; }
        }

        /// <summary>
        /// Title, size and recordings are read now, not when set. If ShowPlaybackWindow throws,
        /// isDone stays false.
        /// </summary>
        public void VisitRecordPlaybackController(IRecordPlaybackWindowController controller)
        {
            controller.ShowPlaybackWindow(Title, Width, Height, Recordings);
            isDone = true;
        }

        public bool Execute()
        {
            // If the facade never calls the visit method, Execute returns false.
            isDone = false;
            cFacade.ServeRecordPlaybackController(this);
            return isDone;
        }

        #endregion




        #endregion
    }
}
