/*
 * Has the same shape as IDBResult but carries an ISubscriber and is public.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public interface IDBSubscriber
    {
        int Position { get; }
        ISubscriber Subscriber { get; }
    }
}
