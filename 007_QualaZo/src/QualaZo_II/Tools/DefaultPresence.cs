namespace QualaZo.Models.PhoneCTI
{
    /// <summary>
    /// Contact.CustomState values of the predefined presence states, in the order the status-dot
    /// converter (RCPStateToImageConverter) lists them.
    /// </summary>
    public enum DefaultPresence
    {
        available,
        busy,
        dnd,
        notavailable,
        brb,
        lunch,
        meeting,
        offwork,
        travel,
        vacation
    }
}
