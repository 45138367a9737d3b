namespace QualaZo.Model.ModelApi.Communication.Error
{
    /// <summary>
    /// Any error reported by the model; implementers describe themselves through ToString.
    /// </summary>
    public interface IError
    {
    }

    /// <summary>
    /// Error answer to a command.
    /// </summary>
    public interface ICmdError : IError
    {
    }

    /// <summary>
    /// No answer in time.
    /// </summary>
    public interface ITimeoutError : IError
    {
    }

    /// <summary>
    /// Error of the connection to the server (argument of IConnection.onError).
    /// </summary>
    public interface IConnectionsError : IError
    {
    }

    public interface IConnectError : IConnectionsError
    {
    }

    public interface IDisconnectError : IConnectionsError
    {
    }

    public interface IReadError : IConnectionsError
    {
    }

    public interface IWriteError : IConnectionsError
    {
    }
}
