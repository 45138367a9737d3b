/*
 * Any priority-queued item exposes its read-only EPriorityLevel.
 */
namespace QualaZo.QualaZo_II.Tools
{
    public interface IPriorityQueueElement
    {
        EPriorityLevel PriorityLevel { get;}
    }
}
