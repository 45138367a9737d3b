namespace QualaZo.Controller.Model.VoIP
{
    ///Controler imports

    using QualaZo.Controller.Model;

    /// <summary>
    /// Klasa opisująca komendę ustawienia zestawu urządzeń multimedialnych używanych przez SIPhone.
    /// </summary>
    class SetMultimediaDeviceCmd : VoIPCmd
    {
        /// <summary>
        /// Identyfikator wejściowego urządzenia multimedialnego.
        /// </summary>
        private int inputDevice;

        /// <summary>
        /// Ustawia identyfikator wejściowego urządzenia multimedialnego.
        /// </summary>
        internal int InputDevice
        {
            get
            {
                return inputDevice;
            }
            set
            {
                inputDevice = value;
            }
        }

        /// <summary>
        /// Identyfikator wyjściowego urządzenia multimedialnego.
        /// </summary>
        private int outputDevice;

        /// <summary>
        /// Ustawia identyfikator wyjściowego urządzenia multimedialnego.
        /// </summary>
        internal int OutputDevice
        {
            get
            {
                return outputDevice;
            }
            set
            {
                outputDevice = value;
            }
        }

        /// <summary>
        /// Tworzy instancję komendy ustawienia zestawu urządzeń multimedialnych używanych przez SIPhone.
        /// </summary>
        /// <param name="cfacade">Fasada właściwa tej klasie.</param>
        internal SetMultimediaDeviceCmd(IContentFacade cfacade)
            : base(cfacade)
        {
            // Both identifiers default to 0, so a command executed without setting them selects
            // device 0 for input and output.
            InputDevice = 0;
            OutputDevice = 0;
        }

        /// <summary>
        /// Ustawia w kontrolerze VoIP przypisanie do obsługiwanych urządzeń multimedialnych.
        /// </summary>
        /// <param name="controller">Kontroler VoIP.</param>
        public override void VisitVoIPController(IVoIPController controller)
        {
            controller.SetAudioDevice(InputDevice, OutputDevice);
            done = true;
        }
    }
}
