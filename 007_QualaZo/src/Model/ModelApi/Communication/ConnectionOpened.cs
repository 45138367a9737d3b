/*
 * Holds a host and port, stored by the constructor without validation; after construction, only
 * derived classes can reassign them.
 */
namespace QualaZo.Model.ModelApi.Communication
{
    public class ConnectionOpened
    {
        public string Host { get; protected set; }
        public int Port  { get; protected set; }

        public ConnectionOpened(string host, int port)
        {
            Host = host;
            Port = port;
        }
    }
}
