/*
 * Holds an output device number and, when visited by the sfx controller, passes that number to
 * SetAudioDevice. Execute hands the command to the facade and reports whether a visit has
 * happened.
 */
using System;
using log4net;
using QualaZo.Controller.Commands;

namespace QualaZo.Controller.Model.SfxController
{
    class SetSfxMultimediaDeviceCmd : ISfxCmd, IAbstractCommand
    {
        /// <summary>
        /// This must be set before Execute; otherwise the default 0 is passed to SetAudioDevice.
        /// </summary>
        internal int OutputDevice
        {
            get { return outputDevice; }
            set { outputDevice = value; }
        }

        #region Constructors
        public SetSfxMultimediaDeviceCmd(IContentFacade cFacade)
            : base()
        {
            if (cFacade != null) this.facade = cFacade;
            else throw new ArgumentNullException();
        }
        #endregion

        #region ISfxCmd Members

        public void VisitSfxController(ISfxController controller)
        {
            // START CODE
            controller.SetAudioDevice(OutputDevice);

            // done is never cleared, so once one visit has run, every later Execute returns true
            // regardless of what happens in that call.
            this.done = true;
            // END CODE
        }

        #endregion

        #region IAbstractCommand Members

        public Boolean Execute()
        {
            // START CODE
            facade.ServeSfxController(this);

            return done;
            // END CODE
        }

        #endregion

        #region Attributes
        private IContentFacade facade;
        private Boolean done = false;
        private int outputDevice;

        #endregion

    }
}
