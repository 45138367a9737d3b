/*
 * Two-state switch value; On is zero, so default(EOnOff) is On.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams {
    public enum EOnOff {
        On,
        Off,
    }
}
