using System;
using System.Collections.Generic;
using QualaZo.Model.Actions;
using QualaZo.Properties;
using QualaZo.Model.ModelApi;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Main;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;

namespace QualaZo.Controller.Model
{
    ///Controller imports

    using QualaZo.Controller.Model.Ctip2ControllerCommands;
    using QualaZo.Controller.Model.Conferences.Commands;

    /// <summary>
    /// Opisuje menedżer akcji CTIP2.
    /// </summary>
    class Ctip2CommandsController : ICtip2CommandsController
    {
        /// <summary>
        /// Słownik przechowujący relację identyfikatorów komend i metod do wykonania w momencie zadziałania timeout.
        /// </summary>
        private Dictionary<UInt16, CIdTimeOut> dCIdCommandRelation = null;

        /// <summary>
        /// Obiekt opisujący serwis dostarczający komendy CTI-II.
        /// </summary>
        private CommandTimeOutMenager commandsTimeOut = null;

        /// <summary>
        /// Obiekt dostarczający indentyfkatory komend.
        /// </summary>
        private ICIdGenerator cidGenerator = null;

        /// <summary>
        /// Tworzy instancję klasy Ctip2CommandsController.
        /// </summary>
        /// <param name="cidGenerator">Instancja typu ICIdGeneratora.</param>
        public Ctip2CommandsController(ICIdGenerator cidGenerator)
        {
            // The generator is required because every CId is drawn from it and given back to it.
            if (cidGenerator != null)
            {
                this.cidGenerator = cidGenerator;
                InitCIdCommandRelation();
            } else
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Przypisuje wolny CId do adresu metody określającej zachowania w przypadku zgłoszenia timeouta.
        /// </summary>
        /// <param name="timeoutCallback">Metoda typu delegate, która zostanie wywołana w przypadku zgłoszenia timeouta przez CID.</param>
        /// <returns>Zwracany typ zarezerwowanego całkowitoliczbowego identyfkatora komendy.</returns>
        public UInt16? GetCId(CIdTimeOut timeoutCallback)
        {
            // A CId is only handed out together with a timeout callback, so every reserved
            // identifier has an entry to clean up on timeout.
            if (timeoutCallback != null)
            {
                return CreateRelationFor(timeoutCallback);
            }
            throw new ArgumentNullException();
        }

        /// <summary>
        /// Zdejmuje przyporządkowanie metody callback do zajętego CId i zwalnia CId ponownie do użytku w managerze.
        /// </summary>
        /// <param name="cid">CId do zdjęcia przypisania od wyzwalacza timeout.</param>
        public void ReleaseCId(UInt16 cid)
        {
            // Stops the timer, drops the callback and frees the CId in one step, so a reply that
            // arrives in time prevents the timeout callback.
            RemoveRelation(cid);
        }

        /// <summary>
        /// Metoda sprawdzająca obecny czy istnieje wolny CId.
        /// </summary>
        /// <returns>Zwracany jest wolny CId jeżeli taki istnieje</returns>
        public ushort? FreeCid
        {
            get { return cidGenerator.ShowFreeCid(); }
        }

        /// <summary>
        /// Metoda czyszcząca dane managera akcji.
        /// </summary>
        public void Reset()
        {
            // Only the timers are stopped and disposed here; callbacks stored in the dictionary
            // are dropped without being called.
            cidGenerator.Reset();
            commandsTimeOut.Reset();
            dCIdCommandRelation.Clear();  
        }

        #region Timeout relations

        /// <summary>
        /// Metoda inicjalizująca relacje dla CId i komend i wywołującą destruktora komend.
        /// </summary>
        private void InitCIdCommandRelation()
        {
            dCIdCommandRelation = new Dictionary<UInt16, CIdTimeOut>();
            // One shared timeout value, in milliseconds, read from settings, applies to every
            // command.
            commandsTimeOut = new CommandTimeOutMenager(Properties.GalroliaSettings.Default.CommandTimeout);
            commandsTimeOut.OnCommandTimeout +=
                new EventHandler<DataEventArgs<ushort>>(commandsTimeOut_OnCommandTimeout);
        }

        /// <summary>
        /// Metoda wywołująca odpowiednią metodę wykonywaną w celu opanawania zaistnienia timeout. 
        /// </summary>
        /// <param name="sender">Obiekt wywołujący zdarzenie.</param>
        /// <param name="e">Parametry zdarzenia.</param>
        void commandsTimeOut_OnCommandTimeout(object sender, DataEventArgs<UInt16> e)
        {
            // A timer that fires after its relation was already removed finds no callback and is
            // ignored.
            CIdTimeOut callback = GetRelatetTo(e.Data);
            if (callback != null)
            {
                // The relation is removed and the CId freed before the callback runs, so the
                // callback may reserve a new CId, possibly the same number, without clashing.
                RemoveRelation(e.Data);
                callback(e.Data);
            }
        }

        /// <summary>
        /// Metoda tworząca powiązanie wolnego CId oraz metody odpowiedzialnej za opanowanie sytuacji w przypadku timeout w CID.
        /// </summary>
        /// <param name="cmdT">Metoda typu delegate, która zostanie wywołana w przypadku zgłoszenia timeouta przez CId i jego dalszego zwalniania.</param>
        /// <returns>Zarezerwowany CID.</returns>
        private UInt16? CreateRelationFor(CIdTimeOut cmdT)
        {
            // A null CId means the generator has none free, which is reported as an exception
            // instead of a null return.
            UInt16? cId = cidGenerator.GetCid();
            
            if (cId != null)
            {
                // Errors from a duplicate key or a timer already running are swallowed, so the CId
                // is still returned even if no timeout was armed for it.
                try
                {
                    dCIdCommandRelation.Add(cId.Value, cmdT);
                    // When App.WdEnabled is false no timer is created, so the callback for this
                    // CId never fires and the CId stays taken until ReleaseCId or Reset.
                    commandsTimeOut.Run(cId.Value);
                }
                catch
                {
                }
            }
            else
            {
                throw new Exception("Ctip2CommandsController.CreateRelationFor");
            }

            return cId;
        }

        /// <summary>
        /// Metoda zwracająca metodę do wykonania w celu opanowania sytuacji w przypadku zgłoszenia timeout na wskazanym CId.
        /// </summary>
        /// <param name="cid">CId identfikujący metodę do wykonania.</param>
        /// <returns>Zwracana metoda typu delegate do wykonania w przypadku zgłoszenia timeout.</returns>
        private CIdTimeOut GetRelatetTo(UInt16 cid)
        {
            CIdTimeOut callback = null;
            if (dCIdCommandRelation.ContainsKey(cid))
            {
                callback = dCIdCommandRelation[cid];
            }

            return callback;
        }

        /// <summary>
        /// Metoda usuwająca powiązanie CId z callbackiem opanowującym timeout od danego CId i inicjalizująca zwolnienie zajętości wyznaczonego identyfikatora.
        /// </summary>
        /// <param name="cid">CId identyfikujący powiązanie do zdjęcia.</param>
        private void RemoveRelation(UInt16 cid)
        {
            // The timer is stopped before the relation is removed so that it cannot fire for a CId
            // that is about to be reused.
            commandsTimeOut.Stop(cid);
            if (dCIdCommandRelation.ContainsKey(cid))
            {
                dCIdCommandRelation.Remove(cid);
            }
            // The CId is freed even when no relation existed, so a second release hands it back to
            // the generator again.
            cidGenerator.FreeCid(cid);
        }
        #endregion

        #region Nested types
        /// <summary>
        /// Opisuje mechanizm zarządzający kolekcją z informacją o tym, które komendy spowodowały timeout.
        /// </summary>
        private class CommandTimeOutMenager
        {
            /// <summary>
            /// Opisuje obiekt zgłaszający timeout.
            /// </summary>
            private class CommandTimeOut:IDisposable
            {
                /// <summary>
                /// Odpowiedzialna za zgłoszenie wystąpienia timeout
                /// </summary>
                public event EventHandler<DataEventArgs<UInt16>> OnCommandTimeout;

                /// <summary>
                /// CId wywołujące timeout.
                /// </summary>
                public UInt16 CId { get; private set; }

                /// <summary>
                /// Oczyszczanie pamięci.
                /// </summary>
                private bool disposed = false;

                /// <summary>
                /// Obiekt odpowiedzialny za generowanie timeout.
                /// </summary>
                private TimeoutTimer timer = null;

                /// <summary>
                /// Tworzy instancję klasy CommandTimeOut.
                /// </summary>
                /// <param name="timeout">Czas timeout [ms].</param>
                /// <param name="cid">CId wywołujący timeout.</param>
                public CommandTimeOut(UInt32 timeout, UInt16 cid)
                {
                    CId = cid;
                    timer = new TimeoutTimer(timeout);
                    timer.OnTimeoutElapsed += new TimeoutElapsed(timer_OnTimeoutElapsed);
                }

                /// <summary>
                /// Oczyszcza pamiec.
                /// </summary>
                ~CommandTimeOut()
                {
                    CleanUp(false);
                }

                /// <summary>
                /// Oczyszcza pamięć.
                /// </summary>
                public void Dispose()
                {
                    CleanUp(true);
                    GC.SuppressFinalize(this);
                }

                /// <summary>
                /// Oczyszcza pamięć.
                /// </summary>
                /// <param name="disposing">Określa czy zmienione zostały zasoby.</param>
                private void CleanUp(bool disposing)
                {
                    // The timer is disposed only on an explicit Dispose; the finalizer path leaves
                    // the timer to its own finalization.
                    if (!disposed)
                    {
                        if (disposing)
                        {
                            if (timer != null)
                            {
                                timer.Dispose();
                                timer = null;
                            }
                        }
                    }
                    disposed = true;
                }

                /// <summary>
                /// Zgłasza wystąpnienie timeout.
                /// </summary>
                private void timer_OnTimeoutElapsed()
                {
                    // App.WdEnabled is checked again when the timer fires, so switching it off
                    // while a timer is running suppresses the event.
                    if (App.WdEnabled)
                    {
                        if (OnCommandTimeout != null)
                        {
                            OnCommandTimeout(this, new DataEventArgs<UInt16>(CId));
                        }
                    }
                }

                /// <summary>
                /// Odpala odliczanie poprawnie rozpoczętego odliczania timer.
                /// </summary>
                public void Run()
                {
                    // Restart suggests the countdown starts over from the full timeout each time
                    // Run is called.
                    timer.Restart();
                }

                /// <summary>
                /// Zatrzymuje wykonywanie timeout dla poprawnie rozpoczętego odliczania timer.
                /// </summary>
                public void Stop()
                {
                    timer.Off();
                }
            }
            #region Nested types end

            /// <summary>
            /// Odpowiedzialne za zgłoszanie CId powodującego timeout.
            /// </summary>
            public event EventHandler<DataEventArgs<UInt16>> OnCommandTimeout;

            /// <summary>
            /// Słownik odpowiedzialny za przechowywanie ID komend i timeout zgłaszanych na tym komendach.
            /// </summary>
            private Dictionary<UInt16, CommandTimeOut> dCommandTimeout = null;


            /// <summary>
            /// Czas timeout [ms].
            /// </summary>
            private UInt32 timeout = 1000;

            /// <summary>
            /// Tworzy instancję klasy CommandTimeOutMenager.
            /// </summary>
            /// <param name="timeout">Czas timeout [ms].</param>
            public CommandTimeOutMenager(UInt32 timeout)
            {
                this.timeout = timeout;
                // The initial capacity of 10 is only a sizing hint; more entries can still be
                // added.
                dCommandTimeout = new Dictionary<UInt16, CommandTimeOut>(10);
            }

            /// <summary>
            /// Uruchamia initimeout dla danego CId.
            /// </summary>
            /// <param name="cid">CId dla którego należy uruchomić timeout.</param>
            public void Run(UInt16 cid)
            {
                if (App.WdEnabled)
                {
                    // A second Run for a CId that is already timing throws, so each CId must be
                    // stopped before it is run again.
                    if (!dCommandTimeout.ContainsKey(cid))
                    {
                        dCommandTimeout.Add(cid, new CommandTimeOut(timeout, cid));
                        // The handler is attached after the entry is stored and before the
                        // countdown starts, so an early expiry still finds a subscriber.
                        dCommandTimeout[cid].OnCommandTimeout +=
                            new EventHandler<DataEventArgs<ushort>>(CommandTimeOutMenager_OnCommandTimeout);
                        dCommandTimeout[cid].Run();
                    }
                    else
                    {
                        throw new Exception("CommandTimeOutMenager.Run");
                    }
                }
            }

            /// <summary>
            /// Zatrzymuje odliczanie utworzonego wcześniej timeout.
            /// </summary>
            /// <param name="cid">CId content timeout.</param>
            public void Stop(UInt16 cid)
            {
                if (dCommandTimeout.ContainsKey(cid))
                {
                    // The timer is stopped and disposed before its entry is removed, so no stopped
                    // entry stays in the dictionary.
                    CommandTimeOut tmp = dCommandTimeout[cid];
                    tmp.Stop();
                    tmp.Dispose();
                    dCommandTimeout.Remove(cid);
                }
            }

            /// <summary>
            /// Resetuje ITimeoutManger.
            /// </summary>
            public void Reset()
            {
                // The dictionary is only read inside the loop and cleared afterwards, because
                // removing entries while enumerating would throw.
                foreach (var pair in dCommandTimeout)
                {
                    CommandTimeOut tmp = dCommandTimeout[pair.Key];
                    tmp.Stop();
                    tmp.Dispose();
                }
                dCommandTimeout.Clear();
            }

            /// <summary>
            /// Zgłasza dalej informację od CTimeOut odnośnie wystąpienia timeout.
            /// </summary>
            /// <param name="sender">Nadawca zdarzenia.</param>
            /// <param name="e">Dane zdarzenia.</param>
            private void CommandTimeOutMenager_OnCommandTimeout(object sender, DataEventArgs<UInt16> e)
            {
                if (OnCommandTimeout != null)
                {
                    OnCommandTimeout(this, e);
                }
            }
        }
        #endregion

        #endregion
    }
}
