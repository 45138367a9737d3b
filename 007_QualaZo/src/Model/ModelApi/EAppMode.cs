/*
 * Application mode: normal, edit or multi, with NORMAL as the zero default.
 */
namespace QualaZo.Model.ModelApi {
    public enum EAppMode {
        NORMAL,
        EDIT,
        MULTI,
    }
}
