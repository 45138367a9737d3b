/*
 * Base command result that exposes only a read-only ushort CId.
 */
namespace QualaZo.Model.ModelApi.Communication {
    public interface ICmdResult {
        ushort CId { get; }
    }
}
