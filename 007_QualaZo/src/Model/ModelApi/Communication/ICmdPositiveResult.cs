namespace QualaZo.Model.ModelApi.Communication {
    /// <summary>
    /// Successful command result.
    /// </summary>
    public interface ICmdPositiveResult : ICmdResult {
    }
}
