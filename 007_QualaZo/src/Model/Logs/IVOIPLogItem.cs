/*
 * VoIP log entry with a message and an integer level, but no timestamp.
 */
namespace QualaZo.Model.Logs {
    public interface IVOIPLogItem {
        string Message { get; }
        int Level { get; }
    }
}
