namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    /// <summary>
    /// One part of the server's answer to the handshake (version, server info).
    /// </summary>
    internal interface IServerInfoPart
    {
    }
}
