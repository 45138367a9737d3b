/*
 * Base service contract: a three-state nullable IsOn flag and an XML rendering.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Services {
    public interface IBaseService {
        bool? IsOn { get; }
        string ToXML();
    }
}
