// Part of a stand-in for the LumiSoft.Net library (not served by NuGet), written from QualaZo's
// callers: event data carrying one value.
namespace LumiSoft.Net
{
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
