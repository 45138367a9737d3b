/*
 * Call entry with a nullable int reference and a nullable call state.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;

namespace QualaZo.Model.Tracing
{
    public interface ICallItem
    {
        int? CR { get; set; }
        ECallState? CallState { get; set; }
    }
}
