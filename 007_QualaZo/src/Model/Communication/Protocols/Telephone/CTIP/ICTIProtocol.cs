using System;
using QualaZo.Model.Logs;
using QualaZo.Model.ModelApi.Communication.Conference;
using QualaZo.Model.ModelApi.Communication.Telephone;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP {

    /// <summary>
    /// Raised when a command waits too long for an answer.
    /// </summary>
    internal delegate void TimeoutElapsed();
    /// <summary>
    /// Receives the numeric code of an error or not-available reply.
    /// </summary>
    public delegate void ResultHandler(int code);
    public delegate void DoneHandler();

    /// <summary>
    /// Receives the reply's parameters as split strings.
    /// </summary>
    public delegate void CommandEventHandler(string[] parameters);


    /// <summary>
    /// Low-level phone command protocol; each command method sends one command and replies arrive
    /// through the events.
    /// </summary>
    interface ICTIProtocol{
        /// <summary>
        /// Reply to a successfully accepted command.
        /// </summary>
        event CommandEventHandler OnOK;
        /// <summary>
        /// Error reply carrying a numeric code.
        /// </summary>
        event ResultHandler OnERROR;
        /// <summary>
        /// Not-available reply carrying a numeric code.
        /// </summary>
        event ResultHandler OnNA;
        /// <summary>
        /// Events for unsolicited phone notifications such as ringing, connection and release.
        /// </summary>
        event EventHandler<TelephoneRingEventArgs> OnRING;
        event EventHandler<TelephoneServiceStatEventArgs> OnSTAT;
        event EventHandler<TelephoneEchoEventArgs> OnECHO;
        event EventHandler<TelephoneCwEventArgs> OnCW;
        event EventHandler<TelephoneConnEventArgs> OnCONN;
        event EventHandler<TelephoneRelEventArgs> OnREL;
        event EventHandler<TelephoneDrdyEventArgs> OnDRDY;
        event EventHandler<TelephoneAocEventArgs> OnAOC;
        event EventHandler<DataEventArgs<ILogItem>> OnLogEvent;
            
        /// <summary>
        /// Wysyłanie polecenia rejestracji użytkownika w telefonie
        /// </summary>
        /// <param name="number"></param>
        /// <param name="password"></param>
        void LOGI(string number, string password);

        /// <summary>
        /// Wysyłanie przesłanego z CTIPII numeru licencji
        /// </summary>
        /// <param name="sRandCode">Numer licencji z CTIPII</param>
        void LIC(string sRandCode);
        /// <summary>
        /// Wysyłanie polecenai wylogowania note z telefonu
        /// </summary>
        void LOGO();

        /// <summary>
        /// Wysyłanie polecenia rejestracji note w telefonie
        /// </summary>
        /// <param name="accessKey"></param>
        void LOGA(string accessKey);

        /// <summary>
        /// Wysyłanie polecenia podniesenia/opuszczenia słuchawki
        /// </summary>
        void PICK();

        /// <summary>
        /// Wysyłanie polecenia połączenia
        /// </summary>
        void RQST();

        /// <summary>
        /// Wysyłanie polecenia odłożenia słuchawki
        /// </summary>
        void HANG();

        /// <summary>
        /// Wysłąnie polecenaia DIALn
        /// </summary>
        /// <param name="sNumber"></param>
        void DIAL(string sNumber);

        /// <summary>
        /// Wysłąnie polecenaia REJn
        /// </summary>
        /// <param name="sNumber"></param>
        void REJ(string sNumber);

        /// <summary>
        /// Wysyłanie polecenia FWD
        /// </summary>
        /// <param name="sFWDType">Enum typu polecenia przekierowująego typu FWDType</param>
        /// <param name="sFWDSort">Enum typu polecenia przekierowująego typu FWDType</param>
        /// <param name="sRingsCount">A - nieużywane</param>
        /// <param name="sNumber">Numer na który ma być kierowane</param>
        void FWD(string sFWDType, string sFWDSort, string sRingsCount, string sNumber);

        /// <summary>
        /// Wysłanienie polecenia MCID
        /// </summary>
        void MCID();

        /// <summary>
        /// Wysłanie polecenia ACC
        /// </summary>
        /// <param name="bOnOff">Czy włączyć lub wyłączyć</param>
        /// <param name="sNumber"></param>
        /// <param name="sAccessKey">Wymagane jest przesłanie hasła typu note</param>
        void ACC(bool bOnOff, string sNumber, string sAccessKey);
        /// <summary>
        /// Wysłanie polecenia LOCK
        /// </summary>
        /// <param name="bOnOff">Czy włączyć lub wyłączyć</param>
        /// <param name="sAccessKey">Wymagane jest przesłanie hasła typu note</param>
        void LOCK(bool bOnOff, string sAccessKey);

        /// <summary>
        /// Wysłanie polecenia DND
        /// </summary>
        /// <param name="bOnOff"></param>
        void DND(bool bOnOff);

        /// <summary>
        /// Conference state, participant state and participant removal notifications.
        /// </summary>
        event EventHandler<ConferenceEventArgs> OnCWST;
        event EventHandler<ConferenceElemBaseEventArgs> OnCPST;
        event EventHandler<ConferenceElemRemove> OnCPRM;

        /// <summary>
        /// Conference commands address a participant by conference id and element id.
        /// </summary>
        void CRMV(uint confId, uint elemId);
        /// <summary>
        /// Adds a participant to the conference by phone number.
        /// </summary>
        void  CADD(uint confId, string phoneNo);
        void CDIAL(uint confId, uint elemId);
        void  CMUT(uint confId, uint elemId, bool muted);
        /// <summary>
        /// Makes a single participant private within the conference.
        /// </summary>
        void CPRI(uint confId, uint elemId);
        /// <summary>
        /// Starts a conference with the given number.
        /// </summary>
        void CBEG(string number);
    }
}
