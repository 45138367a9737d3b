namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.UserStatus
{
    /// <summary>
    /// The state codes the state and tray controls keep in CTIP2Connected (an int): 0 no link,
    /// 1 connected, 2 synchronizing, 3 busy, 4 out of order, 5 ringing, 6 in a call, 7 asleep
    /// while unavailable, 8 phone off. XmlStateToImageConverter turns each into its icon.
    /// </summary>
    public enum CTI_UserState
    {
        DISCONNECTED = 0,
        CONNECTED = 1,
        CONNECTING = 2,
        ACD_CALLING_ON = 3,
        ACD_STATION_ERROR = 4,
        RING_ON = 5,
        ON_CALL = 6,
        ON_BREAK = 7,
        GONE_HOME = 8,
        CALLING_ON = 9
    }
}
