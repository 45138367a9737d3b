namespace SeldaRix.Data
{
    public enum TypeOfContact
    {
        Subscriber,
        PersonInternal,
        PersonExternal,
        Telephone,
        Cell
    }

    /// <summary>
    /// Where a contact or group was created.
    /// </summary>
    public enum ESource
    {
        FromApp
    }
}
