/*
 * Controller for the multimedia WPF control. It passes visibility, speaker volume, microphone
 * volume and audio device set requests from the rest of the application on to the control, and
 * returns that control as its user control. As a multimedia controller element, it is the target
 * of ServeMultimediaController, which hands each command back through the command's
 * VisitMultimediaController. The constructor subscribes to the control's two volume change events.
 */
using System;

namespace QualaZo.Controller.ViewController.Voip
{
    using QualaZo.Controller.Commands;
    using QualaZo.Controller.ViewController.Commands;
    using QualaZo.View.ViewApi;
    using QualaZo.QualaZo_II.Tools;
    internal class MultimediaController : WpfGuiController, IMultimediaController, IUIController, IMultimediaControllerElement, QualaZo.Controller.Model.VoIP.IVoIPObserver
    {
        private CommandFactory factory;
        private IMultimediaControl control;

        #region Ctor
        /// <summary>
        /// myControl is subscribed to at once, so it must not be null; cmdFactory is only stored.
        /// </summary>
        public MultimediaController(IMultimediaControl myControl, CommandFactory cmdFactory)
            : base()
        {
            control = myControl;
            factory = cmdFactory;
            control.OnSpeakerVolumeChanged += new EventHandler<DataEventMultiArgs<uint, int>>(control_OnSpeakerVolumeChanged);
            control.OnMicrophoneVolChanged += new EventHandler<DataEventMultiArgs<uint, int>>(control_OnMicrophoneVolChanged);
        }
        #endregion



        public void SetMultimediaVisible(bool enabled)
        {
            control.SetVisible(enabled);
        }

        /// <summary>
        /// Calls the control with true as the second argument, as the microphone setter below does
        /// too.
        /// </summary>
        public void SetSpeakerVolume(int audioSetId)
        {
            control.SetSpeakerVolume(audioSetId, true);
        }

        public void SetMicrophoneVolume(int audioSetId)
        {
            control.SetMicrophoneVolume(audioSetId, true);
        }

        public void SetAudioDevicesSet(int audioSetId)
        {
            control.SetAudioDevicesSet(audioSetId);
        }






        public void RestoreState()
        {
            throw new NotImplementedException();
        }

        internal override IWPFControl GetUserControl()
        {
            return this.control;
        }

        /// <summary>
        /// Double dispatch: the command chooses what to do by calling its own multimedia visit
        /// method with this controller.
        /// </summary>
        public void ServeMultimediaController(AppCommand command)
        {
            command.VisitMultimediaController(this);
        }


        /// <summary>
        /// Mikrofon hangerő állításából bizonyosan nem fogunk a 
        /// fogjuk a view felé továbbítani. Ezzel az a bajunk, hogy
        /// azt sem engedi a view, hogy állítsam, és nem látszik a 
        /// csúszka többé...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void control_OnMicrophoneVolChanged(object sender, DataEventMultiArgs<uint, int> e)
        {
            
        }

        void control_OnSpeakerVolumeChanged(object sender, DataEventMultiArgs<uint, int> e)
        {
           
        }
    }
}
