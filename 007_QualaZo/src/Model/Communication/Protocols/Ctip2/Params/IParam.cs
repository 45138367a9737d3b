/*
 * Base for command parameters, carrying a settable ushort CId.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params {
    interface IParam {
        ushort CId { get; set; }
    }
}
