using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.DisplayableData;
using Galrolia.Localization;
using System;
using System.Collections.Generic;

namespace QualaZo.Controller.Model.PhoneStateController.States
{
    /// <summary>
    /// Stan rozmowy z istotnego punktu widzenia majacy mozliwosc podpowiedzi uzytkownikowi
    /// </summary>
    class EchoState : BaseState
    {
        #region Singleton

        /// <summary>
        /// Jedyna instancja tego obiektu
        /// </summary>
        private static EchoState instance = null;

        /// <summary>
        /// Tworzenie jedynej istancji tego obiektu jesli wczesniej nie istniala
        /// </summary>
        public static void CreateInstance()
        {
            if ( instance == null )             //Jesli nie utworzony
                instance = new EchoState();
        }
        /// <summary>
        /// zwrocenie referencji do jedynej istancji
        /// </summary>
        /// <param name="phoneStateChange"> odwolanie do kontrolera </param>
        /// <returns></returns>
        public static EchoState GetInstance( IPhoneStateChange phoneStateChange )
        {
            // Each fetch of the shared instance also refreshes the display for the caller's
            // controller.
            CreateInstance();
            instance.SendTodisp( phoneStateChange );
            return instance;
        }

        #endregion

        /// <summary>
        /// konstruktor fabryki
        /// </summary>
        protected EchoState()
        {
            ;
        }


        /// <summary>
        /// Reakcja na odlozenie slichawki
        /// </summary>
        protected override void MakeCleanUp()
        {
        }

        /// <summary>
        /// Metoda wywolywana po zmianie sie jakies wlasciwosci na ktora chce reagowac
        /// </summary>
        /// <param name="phoneStateChange"></param>
        /// <param name="property">zmieniona właściwość</param>
        protected override void DoOnOwnRouteStatePropChanged( IPhoneStateChange phoneStateChange, string property )
        {
            SendTodisp( phoneStateChange );
        }

        /// <summary>
        /// Wyslanie do ekranu danych które sa poprzednia wybranym numerem telefonu lub informacja ztym związaną
        /// </summary>
        private void SendTodisp( IPhoneStateChange phoneStateChange )
        {
            // A fresh DisplayData per call, so fields not set below keep their defaults.
            DisplayData displayData = new DisplayData();

            try
            {
                //validacja numeru
                if ( RouteState.Destination != null && RouteState.Destination.Number != null )
                {
                    // HighlightProperty names a DisplayData property as a string, so it must match
                    // SupportInfo exactly.
                    displayData.SupportInfo = instance.RouteState.Destination.Number;
                    displayData.HighlightProperty = "SupportInfo";
                }
                else
                {
                    displayData.BaseInfo = I18N._( "Unknown number" );
                }

                displayData.MinorInfo = I18N._( "Make call" );
            }
            finally
            {
                // In finally so something is still put on display even if reading the route state
                // throws.
                phoneStateChange.PutOnDisplay( displayData );
            }

        }

        /// <summary>
        /// Zwrocenie listy dozwolonych w tym stanie akcji
        /// </summary>
        /// <returns>lista typow wszystkich akcji dozwolonych w danym stanie</returns>
        protected override IList<Type> GeneratePhoneCTIAllowedServices()
        {

            // An empty list means no actions are allowed while in this state.
            List<Type> allowed = new List<Type>();
            return allowed;
        }
    }
}
