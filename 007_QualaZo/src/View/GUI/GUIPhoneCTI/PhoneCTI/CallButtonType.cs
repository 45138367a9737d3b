namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    /// <summary>
    /// Implicit numbering from 0 in declaration order; Record is currently 14, and inserting a
    /// member shifts every later value.
    /// </summary>
    public enum CallButtonType
    {
        GreenHandset,//button type ans
        RedHandset,//button type end
        BlueHandset,//button type dial
        MobilePhoneRetrieve,//button type mobphone mediation
        Park,//button type park
        Transfer,//button type transfer
        Hold,//button type Hold
        Retrieve,//button type retrieve
        /// <summary>
        /// The underscore is needed because an identifier cannot start with a digit.
        /// </summary>
        _3PTY,//button type three party
        DisconnectAll,
        RejectHolded,
        RetrieveHolded,
        RetrieveWaiting,
        RejectWaiting,
        Record,//button type record
        StopRecording,//button type stop record
        Mute,
        Unmute,
        MCID//button type mcid
    }
}
