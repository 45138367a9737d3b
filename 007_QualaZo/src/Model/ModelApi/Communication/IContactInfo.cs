/*
 * Contact details: number, name and alias, plus a nullable flag for linking the name to a PBX
 * object and that object's id.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.ModelApi.Communication {
    public interface IContactInfo {
        string Number { get; }
        string CName { get; }
        string AliasName { get; }

        bool? LinkNameToObjectInPBX { get; }
        IProtocolObjectId ObjectInPBX { get; }

    }
}
