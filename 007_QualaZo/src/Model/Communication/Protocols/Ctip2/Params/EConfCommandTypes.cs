/*
 * Conference command kinds: begin, add, dial, mute and remove, with BEGIN as zero.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params {
    public enum EConfCommandTypes {
        BEGIN,
        ADD,
        DIAL,
        MUTE,
        REMOVE,
    }
}
