namespace QualaZo.Model.ModelApi.CallsState {
    /// <summary>
    /// Transfer progress of a route, from none to done.
    /// </summary>
    public enum ETransferState {
        NONE,
        PENDING,
        DONE,
    }
}
