/*
 * Called-party data: number, comment and an optional CLIR kind.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
    public interface ISideCalled
    {
        string Number { get; }
        string Comment { get; }
        EClirType? ClirType { get; }
    }
}
