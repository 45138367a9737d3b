/*
 * Turns raw frames from a CTI link into typed telephone and conference events, and builds the text
 * commands sent back. The reader's callback decodes each frame, splits it on single spaces and
 * looks up the first token in a table of handlers; each handler checks the field count, converts
 * the fields and raises its event. Outgoing commands go through Send, which logs them, restarts
 * the keep-alive timer and passes them to the frame writer. Most commands carry the extension
 * stored by LOGI, so LOGI is expected to run before them; before that, the extension is null and
 * the command holds an empty field in its place. Every received frame and every sent command is
 * also raised as a log item.
 */
using System;
using System.Collections.Generic;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication.Telephone;
using QualaZo.Model.Logs;
using QualaZo.Model.Logs.Communications;
using QualaZo.Model.ModelApi.Communication.Conference;
using QualaZo.Model.Communication.Protocols.Factories;

using QualaZo.QualaZo_II.Tools;
using QualaZo.QualaZo_II.log4net;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP
{
    /// <summary>
    /// Each public event forwards add and remove to a private backing event, and the DoOn handlers
    /// raise only those backing events.
    /// </summary>
    internal class CTIProtocol : ICTIProtocol
    {
        /// <summary>
        /// define timeoute for connection kepp alive
        /// define as 15 [s]
        /// </summary>
        private const uint TIMEOUT_PERIOD = 1000 * 15;

        private event CommandEventHandler onOK;
        private event ResultHandler onError;
        private event ResultHandler onNA;

        private event EventHandler<TelephoneRingEventArgs> onRING;
        private event EventHandler<TelephoneServiceStatEventArgs> onSTAT;
        private event EventHandler<TelephoneEchoEventArgs> onECHO;
        private event EventHandler<TelephoneCwEventArgs> onCW;
        private event EventHandler<TelephoneConnEventArgs> onCONN;
        private event EventHandler<TelephoneRelEventArgs> onREL;
        private event EventHandler<TelephoneDrdyEventArgs> onDRDY;
        private event EventHandler<TelephoneAocEventArgs> onAOC;
        /// <summary>
        /// event on CWST
        /// </summary>
        private event EventHandler<ConferenceEventArgs> onCwSt;
        /// <summary>
        /// event on CPST
        /// </summary>
        private event EventHandler<ConferenceElemBaseEventArgs> onCpSt;
        /// <summary>
        /// CPRM basse event
        /// </summary>
        private event EventHandler<ConferenceElemRemove> onCpRm;

        /// <summary>
        /// zdarzenie logowania ramek
        /// </summary>
        private event EventHandler<DataEventArgs<ILogItem>> onLogEvent;


        /// <summary>
        /// Receives every outgoing command; Send skips writing when this is null but still logs
        /// nothing and only restarts the timer.
        /// </summary>
        private FrameWriter frameWriter;
        /// <summary>
        /// Holds the most recently decoded incoming frame; it is overwritten on every read
        /// callback.
        /// </summary>
        private string frameBuff;

        /// <summary>
        /// Maps the first token of a frame to its handler. The default string comparer matches
        /// exactly and is case-sensitive, so "ok" or "Ring" find no entry and the frame is dropped
        /// after being logged.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, CommandMethodHandler> listCommands;


        /// <summary>
        /// Restarted both by incoming non-empty frames and by every Send, so it only runs out after
        /// a full period with no traffic in either direction.
        /// </summary>
        private TimeoutTimer connectionTimer;

        /// <summary>
        /// Extension already padded by ToFullNumber; it stays null until the ExtNo setter first
        /// runs in LOGI.
        /// </summary>
        private string extNo;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public CTIProtocol(IFrameReader iFrameReader, FrameWriter writer)
        {
            connectionTimer = new TimeoutTimer(TIMEOUT_PERIOD);
            connectionTimer.OnTimeoutElapsed += new TimeoutElapsed(DoOnTimeout);

            // The table must exist before the reader subscription below, because the read callback
            // indexes it as soon as a frame arrives.
            InitListCommandAndMethod();

            iFrameReader.onReadFrame += new ReadHandler(frameReader_onReadFrame);
            this.frameWriter = writer;
        }

        private void InitListCommandAndMethod()
        {
            // Dictionary.Add throws on a repeated key, so each command name can be registered only
            // once.
            listCommands = new Dictionary<string, CommandMethodHandler>();
            listCommands.Add("OK", DoOnOK);
            listCommands.Add("ERROR", DoOnERROR);
            listCommands.Add("NA", DoOnNA);
            listCommands.Add("RING", DoOnRING);
            listCommands.Add("STAT", DoOnSTAT);
            listCommands.Add("ECHO", DoOnECHO);
            listCommands.Add("CW", DoOnCW);
            listCommands.Add("CONN", DoOnCONN);
            listCommands.Add("REL", DoOnREL);
            listCommands.Add("DRDY", DoOnDRDY);
            listCommands.Add("AOC", DoOnAOC);
            listCommands.Add("CWST", DoOnCWST);
            listCommands.Add("CPST", DoOnCPST);
            listCommands.Add("CPRM", DoOnCPRM);
        }

        #region Events

        public event CommandEventHandler OnOK
        {
            add { onOK += value; }
            remove { onOK -= value; }
        }
        public event ResultHandler OnERROR
        {
            add { onError += value; }
            remove { onError -= value; }
        }

        public event ResultHandler OnNA
        {
            add { onNA += value; }
            remove { onNA -= value; }
        }

        public event EventHandler<TelephoneRingEventArgs> OnRING
        {
            add { onRING += value; }
            remove { onRING -= value; }
        }
        public event EventHandler<TelephoneServiceStatEventArgs> OnSTAT
        {
            add { onSTAT += value; }
            remove { onSTAT -= value; }
        }
        public event EventHandler<TelephoneEchoEventArgs> OnECHO
        {
            add { onECHO += value; }
            remove { onECHO -= value; }
        }
        public event EventHandler<TelephoneCwEventArgs> OnCW
        {
            add { onCW += value; }
            remove { onCW -= value; }
        }
        public event EventHandler<TelephoneConnEventArgs> OnCONN
        {
            add { onCONN += value; }
            remove { onCONN -= value; }
        }
        public event EventHandler<TelephoneRelEventArgs> OnREL
        {
            add { onREL += value; }
            remove { onREL -= value; }
        }
        public event EventHandler<TelephoneDrdyEventArgs> OnDRDY
        {
            add { onDRDY += value; }
            remove { onDRDY -= value; }
        }
        public event EventHandler<TelephoneAocEventArgs> OnAOC
        {
            add { onAOC += value; }
            remove { onAOC -= value; }
        }
        /// <summary>
        /// event on CWST
        /// </summary>
        public event EventHandler<ConferenceEventArgs> OnCWST
        {
            add { onCwSt += value; }
            remove { onCwSt -= value; }
        }
        /// <summary>
        /// event on CPST
        /// </summary>
        public event EventHandler<ConferenceElemBaseEventArgs> OnCPST
        {
            add { onCpSt += value; }
            remove { onCpSt -= value; }
        }

        /// <summary>
        /// event on CPRM
        /// </summary>
        public event EventHandler<ConferenceElemRemove> OnCPRM
        {
            add { onCpRm += value; }
            remove { onCpRm -= value; }
        }
        public event EventHandler<DataEventArgs<ILogItem>> OnLogEvent
        {
            add { onLogEvent += value; }
            remove { onLogEvent -= value; }
        }
        #endregion
               
        #region Frame read

        /// <summary>
        /// dispatch frame buf
        /// </summary>
        /// <param name="buff"></param>        
		private void frameReader_onReadFrame(byte[] buff, int size)
        {
            try
            {
                // A zero-size read does not count as traffic and leaves the keep-alive countdown
                // running.
                if (size > 0)
                {
                    connectionTimer.Restart();
                }

                // The callback decodes the whole byte buffer through ChangeCodePage.EncodeIBMLat2
                // and then splits that text.
                frameBuff = ChangeCodePage.EncodeIBMLat2(buff);
                // Splitting on a single space keeps empty strings for repeated spaces, so "CWST a
                // b" gives four tokens with an empty third one; field positions in the handlers
                // count those empty tokens too.
                string[] frameBuffSplit = frameBuff.Split(new char[] { ' ' });

                if (frameBuffSplit.Length > 0)
                {
                    // Every frame is logged before dispatch, including frames whose command is not
                    // in the table.
                    DoOnLogEvent(new LogItemRecv(frameBuff));

                    try
                    {
                        // Unknown commands are skipped here without a warning. Exceptions thrown
                        // by a handler, such as InvalidCommadLenghtException from the count
                        // checks, are not caught in this method and propagate to whoever raised
                        // onReadFrame.
                        if (listCommands.ContainsKey(frameBuffSplit[0]))
                        {
                            CommandMethodHandler method = (CommandMethodHandler)listCommands[frameBuffSplit[0]];
                            if (method != null)
                            {
                                // The handler receives the full token array, with the command name
                                // still at index 0.
                                method(frameBuffSplit);
                            }
                        }
                    }
                    catch (KeyNotFoundException)
                    {
                        CLogger.WriteLog(ELogLevel.WARN, string.Format("Incomming command {0} is unknown",frameBuffSplit[0]));
                    }
                }
            }
            finally
            {
            }
        }
        #endregion

        /// <summary>
        /// Metoda służy do wysyłania ramek danych do systemu CTI
        /// </summary>
        /// <param name="message">pakiet danych, który ma być wysłany do stytemu CTI</param>
        private void Send(String message)
        {
            // Restarting here, before the null check, resets the keep-alive countdown even when no
            // writer is set.
            connectionTimer.Restart();
            if (frameWriter != null)
            {
                // The command is raised as a log item before it is handed to the writer.
                LogItemSend itemSend = new LogItemSend(message);
                DoOnLogEvent(itemSend);
                frameWriter.SendFrame(message);
            }
        }

        #region Do on event

        private void DoOnOK(String[] frameBuffSplit)
        {
            // GetParameters returns null for a bare "OK" frame, so subscribers then receive null
            // rather than an empty array.
            if (onOK != null)
                onOK(GetParameters(frameBuffSplit));
        }

        private void DoOnERROR(String[] frameBuffSplit)
        {
            if (onError != null)
            {
                // The fields of an ERROR frame are not read; subscribers always receive 0.
                onError(0);
            }
        }

		private void DoOnNA(String[] frameBuffSplit)
        {
            // The reason defaults to 0 both when the frame has no second field and when that field
            // is not an integer; "NA 7" gives 7, "NA x" and "NA" give 0.
            int reasonCode = 0;
            if (frameBuffSplit.Length > 1)
            {
                try
                {
                    reasonCode = Convert.ToInt32(frameBuffSplit[1]);
                }
                catch
                {
                    reasonCode = 0;
                }
            }
            if (onNA != null)
            {
                onNA(reasonCode);
            }
        }

        private void DoOnRING(String[] frameBuffSplit)
        {
            // Returning before GetParameters keeps a bare "RING" from producing a null parameter
            // array below.
            if (frameBuffSplit.Length < 2)
            {
                return;
            }
            if (onRING != null)
            {                
                string []param = GetParameters(frameBuffSplit);
                // Exactly six fields after the command are required; five or seven both throw, and
                // the exception leaves the read callback. Without a subscriber the frame is
                // ignored and no count check runs.
                if (param.Length == 6)
                {
                    TelephoneRingEventArgs ve = new TelephoneRingEventArgs(param[0], param[1], param[2], param[3], param[4], param[5]);
                    onRING(this, ve);
                }
                else
                {
                    throw new InvalidCommadLenghtException("Not enough command length");
                }                
            }
        }

        private void DoOnCW(string[] frameBuffSplit)
        {
            if (onCW != null)
            {
                string[] param = GetParameters(frameBuffSplit);
                // CW needs exactly three fields after the command name; any other count throws out
                // of the read callback.
                if (param.Length == 3)
                {
                    TelephoneCwEventArgs ve = new TelephoneCwEventArgs(param[0], param[1], param[2]);
                    onCW(this, ve);
                }
                else
                {
                    throw new InvalidCommadLenghtException("Not enough command length");
                }
            }
        }

        private void DoOnCONN(string[] frameBuffSplit)
        {
            if (onCONN != null)
            {
                string[] param = GetParameters(frameBuffSplit);
                // CONN, like CW, needs exactly three fields; the three strings are passed to the
                // event arguments unconverted.
                if (param.Length == 3)
                {                    
                    TelephoneConnEventArgs ve = new TelephoneConnEventArgs(param[0], param[1], param[2]);
                    onCONN(this, ve);
                }
                else
                {
                    throw new InvalidCommadLenghtException("Not enough command length");
                }
            }
        }

        private void DoOnREL(string[] frameBuffSplit)
        {
            if (onREL != null)
            {
                string[] param = GetParameters(frameBuffSplit);
                // REL needs exactly two fields after the command name.
                if (param.Length == 2)
                {
                    TelephoneRelEventArgs ve = new TelephoneRelEventArgs(param[0], param[1]);
                    onREL(this, ve);
                }
                else
                {
                    throw new InvalidCommadLenghtException("Not enough command length");
                }
            }
        }

        private void DoOnDRDY(string[] frameBuffSplit)
        {
            if (onDRDY != null)
            {
                string[] param = GetParameters(frameBuffSplit);
                // DRDY carries a single field; anything more or less throws.
                if (param.Length == 1)
                {
                    TelephoneDrdyEventArgs ve = new TelephoneDrdyEventArgs(param[0]);
                    onDRDY(this, ve);
                }
                else
                {
                    throw new InvalidCommadLenghtException("Not enough command length");
                }
            }
        }

        private void DoOnAOC(string[] frameBuffSplit)
        {
            if (onAOC != null)
            {
                string[] param = GetParameters(frameBuffSplit);
                // AOC needs exactly two fields, passed through as strings.
                if (param.Length == 2)
                {
                    TelephoneAocEventArgs ve = new TelephoneAocEventArgs(param[0], param[1]);
                    onAOC(this, ve);
                }
                else
                {
                    throw new InvalidCommadLenghtException("Not enough command length");
                }
            }
        }

        private void DoOnSTAT(string[] frameBuffSplit)
        {
            // The early return handles a bare "STAT" frame before GetParameters could return null.
            if (frameBuffSplit.Length < 2)
            {
                return;
            }
            if (onSTAT != null)
            {
                string[] param = GetParameters(frameBuffSplit);
                // STAT needs exactly nine fields, which are handed to
                // TelephoneServiceStatEventArgs in the same order as they arrived.
                if (param.Length == 9)
                {
                    TelephoneServiceStatEventArgs ve = new TelephoneServiceStatEventArgs(
                                                            param[0],
                                                            param[1],
                                                            param[2],
                                                            param[3],
                                                            param[4],
                                                            param[5],
                                                            param[6],
                                                            param[7],
                                                            param[8]);
                    onSTAT(this, ve);
                }
                else
                {
                    throw new InvalidCommadLenghtException("Not enough command length");
                }
            }
        }

        private void DoOnECHO(string[] frameBuffSplit)
        {
            if (onECHO != null)
            {
                string[] param = GetParameters(frameBuffSplit);
                // ECHO needs exactly two fields after the command name.
                if (param.Length == 2)
                {
                    TelephoneEchoEventArgs ve = new TelephoneEchoEventArgs(param[0],param[1]);
                    onECHO(this, ve);
                }
                else
                {
                    throw new InvalidCommadLenghtException("Not enough command length");
                }
            }            
        }
        
        private void DoOnCWST(string [] tokens)
        {
            if (onCwSt != null)
            {
                // Only ApplicationException and its subclasses are logged and swallowed here; a
                // FormatException or OverflowException from Convert.ToUInt16 is not of that type
                // and leaves the method.
                try
                {
                    // Eight tokens are required: command, extension, conference id, moderator,
                    // name, state, type and role. For example "CWST _200 3 _201 Sales A G 1" gives
                    // conference 3, moderator "201", name "Sales", Active, Group and
                    // PrivilegedUser.
                    if (tokens.Length < 8)
                    {
                        throw new InvalidCommadLenghtException("Not enough command length");
                    }

                    // The parsed extension is kept in a local that hides the field of the same
                    // name and is not used below.
                    string extNo = getExtNo(tokens[1]);
                    // Convert.ToUInt16 limits the conference id to 0..65535 even though it is
                    // stored in a uint; a larger number throws OverflowException.
                    uint convId = Convert.ToUInt16(tokens[2]);
                    string moderator = getExtNo(tokens[3]);
                    string name = tokens[4];
                    char conferenceState = getChar(tokens[5]);
                    char type = getChar(tokens[6]);
                    char room = getChar(tokens[7]);

                    ConferenceState state;
                    // State letters are case-sensitive: only 'A' and 'I' are accepted and any
                    // other value throws InvalidFieldValueException.
                    switch(conferenceState)
                    {
                        case 'A':
                            state = ConferenceState.Active;
                            break;
                        case 'I':
                            state = ConferenceState.Idle;
                            break;
                        default:
                            throw new InvalidFieldValueException(string.Format("Conference state has unknown value = {0}", conferenceState));
                    }

                    ConferenceRole role;
                    // The seventh token selects the role, '0', '1' or '2'; getChar has already
                    // rejected an empty or multi-character token.
                    switch(room)
                    {
                        case '0':
                            role = ConferenceRole.User;
                            break;
                        case '1':
                            role = ConferenceRole.PrivilegedUser;
                            break;
                        case '2':
                            role = ConferenceRole.Supervisor;
                            break;
                        default:
                            throw new InvalidFieldValueException(string.Format("Conference user indentification is invalid = {0}", room));
                    }

                    ConferenceEventArgsFactory.Type conferenceEventType;

                    switch(type)
                    {
                        case 'P':
                            conferenceEventType = ConferenceEventArgsFactory.Type.Private;
                            break;
                        case 'G':
                            conferenceEventType = ConferenceEventArgsFactory.Type.Group;
                            break;
                        case 'R':
                            conferenceEventType = ConferenceEventArgsFactory.Type.Room;
                            break;
                        // 'Q' shares the default branch, so a Q frame is rejected exactly like an
                        // unknown type letter.
                        case 'Q':
                        default:
                            throw new InvalidFieldValueException(string.Format("Conference type is unknown = {0}", type));
                    }

                    // The factory receives the mapped type together with the parsed fields; the
                    // extension is not passed on.
                    ConferenceEventArgs e = new ConferenceEventArgsFactory().MakeEvent(conferenceEventType, convId, moderator, name, state, role);

                    if (onCwSt != null)
                    {
                        onCwSt(this, e);
                    }
                }
                catch (ApplicationException ex)
                {
                    CLogger.WriteLog(ELogLevel.WARN, string.Format("Error parsing CWST {0}",ex.ToString()));
                }
                //47593 CWST 2 _200  A P 0
                //47593 CWST 2 _200  A G 1 
                //47593 CWST 2 _200  A P 0
                //47593 CWST 2 _200  A R 0
            }            
        }

        private void DoOnCPST(string [] tokens)
        {
            if (onCpSt != null)
            {
                // Every exception is caught and logged here, including conversion and overflow
                // errors, so a malformed CPST never leaves the read callback.
                try
                {
                    //47593 CPST 0 _200  0 0 0 _ 0
                    //47593 CPST 0 _200  0 0 0 _ 1
                    //47593 CPST 0 _200  0 3 _ 0 0
                    //47593 CPST 0 _200  0 3 _ 0 1
                    if (tokens.Length < 9)
                    {
                        throw new InvalidCommadLenghtException("Not enough command length");
                    }

                    // Nine tokens are needed even for the element 0 case, which reads only the
                    // conference id, element id and acoustics.
                    string extNo = getExtNo(tokens[1]);
                    // Conference and element ids both go through Convert.ToUInt16, so each is
                    // limited to 0..65535.
                    uint convId = Convert.ToUInt16(tokens[2]);
                    uint elemId = Convert.ToUInt16(tokens[3]);
                    // Acoustics are parsed before the branch because both event kinds carry them;
                    // a bad value throws before any event is built.
                    ElementAcoustics acoustics = GetAcoustic(tokens[7]);

                    ConferenceElemBaseEventArgs e = null;
                    // Element id 0 stands for the whole conference and produces an event with only
                    // the conference id and acoustics. For example "CPST _200 3 5 _201 Anna C 0 1"
                    // instead gives element 5, number "_201", name "Anna", Connect, Normal and
                    // moderator true.
                    if (elemId == 0)
                    {
                        e = new ConferenceElemAllAcousticEventArgs(convId, acoustics);
                    }
                    else
                    {
                        // Trim removes surrounding whitespace from the number but leaves its
                        // underscores in place, unlike getExtNo.
                        string pn = tokens[4].Trim();
                        string displayName = tokens[5];
                        ElementState state = GetElementState(tokens[6]);
                        // The moderator flag accepts only "0" or "1"; any other value throws and
                        // is logged by the catch below.
                        bool moderator = getBool(tokens[8]);

                        e = new ConferenceElemUniqueEventArgs(convId, elemId, acoustics, pn, displayName, state, moderator);
                    }

                    if (onCpSt != null)
                    {
                        onCpSt(this, e);
                    }
                }
                catch (Exception ex)
                {
                    CLogger.WriteLog(ELogLevel.WARN, string.Format("Error parsing CPST {0}", ex.ToString()));
                }
            }
        }


        private void DoOnCPRM(string[] tokens)
        {
            if (onCpRm != null)
            {

                try
                {
                    //47593 CPRM _200  0 5 5   
                    if (tokens.Length < 5)
                    {
                        throw new InvalidCommadLenghtException("Not enough command length");
                    }

                    // Five tokens give command, extension, conference id, element id and state;
                    // for example "CPRM _200 3 5 n" removes element 5 from conference 3 with
                    // normalDisconnect.
                    string extNo = getExtNo(tokens[1]);
                    uint convId = Convert.ToUInt16(tokens[2]);
                    uint elemId = Convert.ToUInt16(tokens[3]);
                    // An unknown state letter does not throw here because GetElementState maps it
                    // to unknown.
                    ElementState state = GetElementState(tokens[4]);

                    ConferenceElemRemove e = new ConferenceElemRemove(convId, elemId, state);
                    onCpRm(this, e);
                }
                catch(Exception ex)
                {
                    CLogger.WriteLog(ELogLevel.WARN, string.Format("Error parsing CPRM {0}", ex.ToString()));
                }
            }
        }

        /// <summary>
        /// Wraps every sent or received log item in DataEventArgs for the OnLogEvent subscribers.
        /// </summary>
        private void DoOnLogEvent(ILogItem item)
        {
            if (onLogEvent != null)
            {
                onLogEvent(this, new DataEventArgs<ILogItem>(item));
            }
        }

        /// <summary>
        /// po stratach czasu
        /// </summary>
        private void DoOnTimeout()
        {
            return;
        }
        #endregion


        /// <summary>
        /// Metoda służy do otrzymania listy parametrów z komendy
        /// </summary>
        /// <param name="buff">pojedyncza komenda w postaci tablicy stringów</param>
        /// <returns>lista parametrów bez komendy</returns>
        private String[] GetParameters(String[] buff)
        {
            // A frame with only the command name gives null, not an empty array, which is why the
            // RING and STAT handlers return early on short frames.
            if (buff.Length <= 1)
            {
                return null;
            }
            // The copy drops index 0, so "REL a b" becomes ["a","b"].
            String[] retVal = new String[buff.Length - 1];
            for (int i = 0; i < retVal.Length; i++)
            {
                retVal[i] = buff[i + 1];
            }
            return retVal;
        }

        /// <summary>
        /// PadRight only adds underscores at the end and never shortens, so "12" becomes "12__"
        /// while "12345" stays as it is.
        /// </summary>
        public string ToFullNumber(string number, int length)
        {
            return number.PadRight(length, '_');
        }

        public string ToFullNumber(string number)
        {
            // The default width of 4 is used for the extension, password, access key and the
            // number in ACC.
            return ToFullNumber(number, 4);
        }

        /// <summary>
        /// Assigning a value that is already padded leaves it unchanged, so padding both in LOGI
        /// and in this setter still gives "12__" from "12".
        /// </summary>
        private string ExtNo 
        {
            get
            {
                return extNo;
            }
            set
            {
                extNo = ToFullNumber(value);
            }
        }

        /// <summary>
        /// Metoda służy do wysyłania komendy LOGIN
        /// </summary>
        /// <param name="number">numer wewnętrzny</param>
        /// <param name="password">hasło w formacie __hasło</param>
        public void LOGI(String number, string password)
        {
            // LOGI is the only place that sets the extension; the later commands reuse it, so it
            // has to run before them.
            ExtNo = ToFullNumber(number);
            Send("LOGI" + " "
                     + ExtNo
                     + " "
                     + ToFullNumber(password));
        }


        /// <summary>
        /// Metoda służy do wysyłania komendy Code Retrieved from Mobility Platform
        /// </summary>
        /// <param name="sRandCode"></param>
        public void LIC(string sRandCode)
        {
            // The code is appended exactly as given, with no padding.
            String command = "LIC" + " "
                     + ExtNo
                     + " "
                     + sRandCode;
            Send(command);
        }

        public void LOGO()
        {
            // LOGO sends the stored extension but does not clear it, so later commands keep using
            // it.
            Send("LOGO" + " "
                     + ExtNo);
        }

        /// <summary>
        /// Metoda służy do wysyłania komendy LOGA
        /// </summary>
        /// <param name="accessKey">klucz dostępu</param>
        public void LOGA(String accessKey)
        {
            // Only the padded access key is sent, without the extension.
            Send("LOGA" + " "
                     + ToFullNumber(accessKey));
        }

        /// <summary>
        /// Metoda służy do wysyłania komendy Pick
        /// </summary>
        public void PICK()
        {
            Send("PICK" + " "
                     + ExtNo);
        }


        /// <summary>
        /// Metoda służy do wysyłania komendy rozmowy przychodzące
        /// </summary>
        public void RQST()
        {
            Send("RQST" + " "
                     + ExtNo);
        }


        /// <summary>
        /// Metoda służy do wysyłania komedy HANG
        /// </summary>
        public void HANG()
        {
            Send("HANG" + " "
                     + ExtNo);
        }

        /// <summary>
        /// Metoda służy do wysyłania komendy DIAL
        /// </summary>
        /// <param name="sNumber">numer, na który chcemy se dodzwonić</param>
        public void DIAL(String sNumber)
        {
            // The dialled number is appended unpadded after the stored extension.
            Send("DIAL" + " "
                     + ExtNo + " "
                     + sNumber);
        }

        public void REJ(String sNumber)
        {
            String command = "REJ" + " "
                     + ExtNo;
            // A null number gives a two-field command; an empty string still adds a trailing
            // space.
            if (sNumber != null)
            {
                command += " "
                         + sNumber;
            }
            Send(command);
        }

        /// <summary>
        /// Metoda służy do wysyłania komendy przekierowania
        /// </summary>
        /// <param name="sFWDType"></param>
        /// <param name="sFWDSort"></param>
        /// <param name="sRingsCount"></param>
        /// <param name="sNumber"></param>
        public void FWD(String sFWDType, String sFWDSort, String sRingsCount, String sNumber)
        {
            String command = "FWD" + " "
                     + ExtNo + " "
                     + sFWDType;
            // Type "D" sends only the type; any other type adds sort, ring count and number in
            // that order, which raises a NullReferenceException when sFWDType is null.
            if (!sFWDType.Equals("D"))
            {
                command += " "
                         + sFWDSort + " "
                         + sRingsCount + " "
                         + sNumber;
            }
            Send(command);
        }

        public void MCID()
        {
            Send("MCID" + " "
                     + ExtNo);
        }

        public void ACC(bool bOnOff, String sNumber, String sAccessKey)
        {
            String command = "ACC" + " "
                     + ExtNo;
            // Switching on sends "T", the padded number and the key; switching off sends only "F"
            // and ignores both.
            if (bOnOff)
            {
                command += " "
                         + "T" + " "
                         + ToFullNumber(sNumber) + " "
                         + sAccessKey;
            }
            else
            {
                command += " "
                         + "F";
            }
            Send(command);
        }

        public void LOCK(bool bOnOff, String sAccessKey)
        {
            String command = "LOCK" + " "
                     + ExtNo;
            if (bOnOff)
            {
                command += " "
                         + "T";
            }
            else
            {
                command += " "
                         + "F";
            }
            // The access key is appended for both T and F, unlike ACC.
            command += " "
                     + sAccessKey;
            Send(command);
        }

        /// <summary>
        /// Sends the extension followed by "T" when bOnOff is true and "F" when it is false.
        /// </summary>
        public void DND(bool bOnOff)
        {
            String command = "DND" + " "
                     + ExtNo;
            if (bOnOff)
            {
                command += " "
                         + "T";
            }
            else
            {
                command += " "
                         + "F";
            }

            Send(command);
        } 

        public void CRMV(uint confId, uint elemId)
        {
            // Conference and element ids are written as decimal numbers, with single spaces
            // between the fields.
            Send(string.Format("{0} {1} {2} {3}", "CRMV", ExtNo, confId, elemId));
        }

        public void CADD(uint confId, string phoneNo)
        {
            Send(string.Format("{0} {1} {2} {3}", "CADD", ExtNo, confId, phoneNo));
        }

        public void CDIAL(uint confId, uint elemId)
        {
            Send(string.Format("{0} {1} {2} {3}", "CDIAL", ExtNo, confId, elemId));
        }

        public void CMUT(uint confId, uint elemId, bool muted)
        {
            // The mute flag is written as 1 or 0, not as T or F as in DND and LOCK.
            Send(string.Format("{0} {1} {2} {3} {4}", "CMUT", ExtNo, confId, elemId, muted ? 1 : 0));
        }

        public void CPRI(uint confId, uint elemId)
        {
            Send(string.Format("{0} {1} {2} {3}", "CPRI", ExtNo, confId, elemId));
        }

        public void CBEG(string number)
        {
            Send(string.Format("{0} {1} {2}", "CBEG", ExtNo, number));
        }

        #region Translations
        /// <summary>
        /// Turns an extension field into its plain digits: "_" stays "_", a "#*" code shorter than
        /// seven characters is kept as it is, and anything else loses its underscores and is parsed
        /// as a uint, so "_200" and "0200" both give "200".
        /// </summary>
        private string getExtNo(string text)
        {
            string retVal = string.Empty;
            if (text == "_")
            {
                retVal = "_";
            }
            else if (text.StartsWith("#*") && (text.Length < 7))
            {
                retVal = text;
            }
            else
            {
                // Text that is not a number after removing underscores, or that exceeds uint, is
                // rethrown as InvalidExtNoException with the cause in the message.
                try
                {
                    //Remove "_" char
                    uint uiParam = Convert.ToUInt32(text.Replace("_", string.Empty));
                    //Safe convert to string
                    retVal = Convert.ToString(uiParam);
                }
                catch (Exception e)
                {
                    throw new InvalidExtNoException(
                        string.Format("{0} is not an extension number {1}", text, e.ToString())
                        );
                }
            }
            return retVal;
        }

        /// <summary>
        /// Requires exactly one character; an empty token from a double space or a longer token
        /// throws InvalidFieldLenException.
        /// </summary>
        private char getChar(String text)
        {
            char value = (char)0;
            if (text.Length != 1)
            {
                throw new InvalidFieldLenException(string.Format("{0} must contain 1 character", text));
            }
            value = text[0];
            return value;
        }

        /// <summary>
        /// Length is checked first, so "10" fails with InvalidFieldLenException while "x" fails
        /// with InvalidFieldValueException.
        /// </summary>
        private bool getBool(String text)
        {
            bool value = false;
            if (text.Length != 1)
            {
                throw new InvalidFieldLenException(string.Format("{0} must contain 1 character", text));
            }
            switch (text)
            {
                case "0":
                    value = false;
                    break;
                case "1":
                    value = true;
                    break;
                default:
                    throw new InvalidFieldValueException(
                        string.Format("{0} is not convertable to an boolean value", text));
            }
            return value;
        }

        /// <summary>
        /// '0', '1' and '2' map to Normal, Mute and Hold; any other single character throws.
        /// </summary>
        private ElementAcoustics GetAcoustic(string text)
        {
            ElementAcoustics value = ElementAcoustics.Normal;
            char c = getChar(text);
            switch (c)
            {
                case '0':
                    value = ElementAcoustics.Normal;
                    break;
                case '1':
                    value = ElementAcoustics.Mute;
                    break;
                case '2':
                    value = ElementAcoustics.Hold;
                    break;
                default:
                    throw new InvalidFieldValueException(string.Format("{0} is not valid acousic value", text));
            }
            return value;
        }

        /// <summary>
        /// Unlike GetAcoustic, an unknown letter does not throw but gives ElementState.unknown;
        /// only the length check in getChar can throw.
        /// </summary>
        private ElementState GetElementState(string text)
        {
            ElementState value = ElementState.New;
            char c = getChar(text);
            // Letters are case-sensitive and paired: 'N' is New but 'n' is normalDisconnect, 'D'
            // is Dial but 'd' is tpxD, and 'C' is Connect but 'c' is noChannel.
            switch (c)
            {
                case 'N':
                    value = ElementState.New;
                    break;
                case 'D':
                    value = ElementState.Dial;
                    break;
                case 'C':
                    value = ElementState.Connect;
                    break;
                case 'b':
                    value = ElementState.busy;
                    break;
                case 'j':
                    value = ElementState.reject;
                    break;
                case 'a':
                    value = ElementState.noAnswer;
                    break;
                case 'd':
                    value = ElementState.tpxD;
                    break;
                case 'i':
                    value = ElementState.invalidNo;
                    break;
                case 's':
                    value = ElementState.service;
                    break;
                case 'c':
                    value = ElementState.noChannel;
                    break;
                case 'n':
                    value = ElementState.normalDisconnect;
                    break;
                default:
                    value = ElementState.unknown;
                    break;
            }

            return value;
        }
        #endregion

        /// <summary>
        /// Signature of every entry in listCommands; the array it receives still holds the command
        /// name at index 0.
        /// </summary>
        private delegate void CommandMethodHandler(string[] frameBuffSplit);
    }
}
