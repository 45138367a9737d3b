/*
 * Negative command result that adds an NACode to the CId from ICmdResult.
 */
namespace QualaZo.Model.ModelApi.Communication {
    public interface ICmdNegativeResult : ICmdResult {
        NACode Code { get; }
    }
}
