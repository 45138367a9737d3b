/*
 * An empty class with no state, whose instances carry meaning only through their type.
 */
namespace QualaZo.Model.ModelApi.Communication
{
    public class ConnectionClosed
    {
        public ConnectionClosed()
        {
        }
    }
}
