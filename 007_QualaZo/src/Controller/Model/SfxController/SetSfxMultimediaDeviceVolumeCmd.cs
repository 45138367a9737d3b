/*
 * Changes the audio volume through a visitor. Execute hands the command to the facade's
 * ServeSfxController, VisitSfxController passes Volume to the controller and sets done, and
 * Execute returns that flag.
 */
using System;

namespace QualaZo.Controller.Model.SfxController
{
    /// <summary>
    /// Command for changing audio volume.
    /// </summary>
    internal class SetSfxMultimediaDeviceVolumeCmd : ISfxCmd
    {
        private IContentFacade facade;
        /// <summary>
        /// Never reset, so after the first visit every later Execute returns true.
        /// </summary>
        private bool done = false;
        private float volume;

        /// <summary>
        /// Volume in scale from 0(0%)-1(100%)
        /// </summary>
        internal float Volume
        {
            get { return volume; }
            set { volume = value; }
        }

        public SetSfxMultimediaDeviceVolumeCmd(IContentFacade cFacade)
        {
            // A null facade is rejected at construction, so Execute can call it without a check.
            if (cFacade != null)
            {
                facade = cFacade;
            }

            else
            {
                throw new ArgumentNullException();
            }
        }

        public void VisitSfxController(ISfxController controller)
        {
            controller.SetAudioVolume(Volume);
            done = true;
        }

        public bool Execute()
        {
            facade.ServeSfxController(this);
            return done;
        }
    }
}
