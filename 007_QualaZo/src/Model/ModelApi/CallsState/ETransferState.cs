namespace QualaZo.Model.ModelApi.CallsState {
    /// <summary>
    /// Transfer progress of a route, from none to done; HOLDED: the user put the call on hold.
    /// </summary>
    public enum ETransferState {
        NONE,
        PENDING,
        DONE,
        HOLDED,
    }
}
