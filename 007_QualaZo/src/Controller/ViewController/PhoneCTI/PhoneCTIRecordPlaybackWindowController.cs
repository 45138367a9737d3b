using System;
using QualaZo.Controller.ViewController.Commands.RecordPlaybackControllerCommands;
using QualaZo.View.ViewApi;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.Controller.Commands;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using QualaZo.Controller.Model;
using QualaZo.Model.Actions;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
    /// <summary>
    /// Implementacja <see cref="IRecordPlaybackWindowController"/>
    /// </summary>
    internal class PhoneCTIRecordPlaybackWindowController : IRecordPlaybackWindowController
    {
        /// <summary>
        /// Zmienna przechowujaca informacje o statusie polaczenia z serwerem
        /// </summary>
        bool IsConnectedToServer = false;

        /// <summary>
        /// Interfejs do podlaczenia do okna do sluchania nagranych polaczen
        /// </summary>
        IRecordPlaybackWindow ctrl = null;

        /// <summary>
        /// Referencja do fabryki komend pomocniczych
        /// </summary>
        CommandFactory cFactory = null;

        /// <summary>
        /// Konstruktor implementacji <see cref="IRecordPlaybackWindowController"/>
        /// </summary>
        /// <param name="ctrl">referencja do okna do sluchania nagranych polaczen</param>
        /// <param name="fctr">Referencja do fabryki komend pomocnicznych</param>
        public PhoneCTIRecordPlaybackWindowController(IRecordPlaybackWindow ctrl, CommandFactory fctr)
        {
            // Both the window and the command factory are required; if either is null, an
            // ArgumentNullException with no parameter name is thrown.
            if (ctrl != null && fctr != null)
            {
                this.cFactory = fctr;

                this.ctrl = ctrl;
                // Handlers are hooked only after both fields are assigned, because they use ctrl
                // and cFactory.
                InitEvents();
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Metoda podpinajaca zdarzenia okna do sluchania nagranych polaczen
        /// </summary>
        private void InitEvents()
        {
            ctrl.OnPlayRecord += new EventHandler<DataEventArgs<string>>(ctrl_OnPlayRecord);
            // This subscribes to a static event, so the static event keeps this controller alive.
            CTIController.OnConnectedChange += new EventHandler<DataEventArgs<bool>>(CTIController_OnConnectedChange);
        }
        /// <summary>
        /// Metoda informujaca o punktualnym statusie polaczenia z serwerem.
        /// </summary>
        /// <param name="sender">Obiekt, ktory haja zdarzenie</param>
        /// <param name="e">Parametry wywolania, status polaczenia</param>
        void CTIController_OnConnectedChange(object sender, DataEventArgs<bool> e)
        {
            //Ustalanie statusu polaczenia do serwera
            ((ctrl as RecordPlaybackWindow)).Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                // The flag is written on the window's dispatcher thread, so it stays in step with
                // the reads in ctrl_OnPlayRecord.
                IsConnectedToServer = e.Data;
            }));
        }
        /// <summary>
        /// Metoda wywolania sluchania nagrania
        /// </summary>
        /// <param name="sender">Obiekt dla ktorego wywolano zdarzenie</param>
        /// <param name="e">Argument zdarzenia - Sciezka pliku</param>
        void ctrl_OnPlayRecord(object sender, DataEventArgs<string> e)
        {
            // Until the first connection change arrives, the flag stays false and playback only
            // shows the warning.
            if (IsConnectedToServer == true)
            {
                //Update na dispatcher pod sluchanie pliku
                ((ctrl as RecordPlaybackWindow)).Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                {
                    // Any error from PlayPath is swallowed, so a failed playback shows the user
                    // nothing.
                    try
                    {
                        ctrl.PlayPath(e.Data);
                    }
                    catch { }
                }));
            }
            else
            {
                //Wyswietlanie informacji o braku mozliwosci wykonywania tej czynnosci      
                this.NotConnectedWarning();
            }
        }
        /// <summary>
        /// Metoda oznajmiajaca ze nie jestes polaczony do serwera
        /// </summary>
        public void NotConnectedWarning()
        {
            // Called both from the play handler and from outside; the text is localized through
            // I18N.
            WarningDialogCmd warningCmd = cFactory.GetWarrningDialogCmd();
            warningCmd.Message = Galrolia.Localization.I18N._("You have to be connected to perform this operation.");
            warningCmd.Execute();
        }

        #region IRecordPlaybackWindowController Members

        /// <summary>
        /// Metoda przywracajaca stan okna
        /// </summary>
        public void RestoreState()
        {
           
        }


        #endregion

        /// <summary>
        /// Metoda wyswietlajaca okno do sluchania nagranych polaczen
        /// </summary>
        /// <param name="title">Tytul okna</param>
        /// <param name="width">Szerokosc okna</param>
        /// <param name="height">Wysokosc okna</param>
        /// <param name="recordings">Przekazane nagrania do sluchania</param>
        public void ShowPlaybackWindow(string title, int width, int height, RecordingsCollection recordings)
        {
            ctrl.ShowPlaybackWindow(title, width, height, recordings);
        }

        /// <summary>
        /// Serwis obsluzenia controllera komend do okna z sluchaniem nagranych wiadomosci
        /// </summary>
        /// <param name="cmd">komenda</param>
        public void ServeRecordPlaybackController(IRecordPlaybackWindowCtrlCmd cmd)
        {
            // Visitor dispatch: the command runs its own action against this controller.
            cmd.VisitRecordPlaybackController(this);
        }
    }
}
