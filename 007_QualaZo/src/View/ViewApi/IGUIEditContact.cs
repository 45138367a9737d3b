namespace QualaZo.View.ViewApi
{
    /// <summary>
    /// Marks a GUI that hands out the contact, group, password and XMPP account editors; their
    /// getters are declared on IGUI.
    /// </summary>
    public interface IGUIEditContact
    {
    }
}
