/*
 * An internal book row holding an object id, a phone number and a comment.
 */
using QualaZo.Model.Communication.Protocols.Ctip2;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IRowBook
    {
        IProtocolObjectId Id { get; }
        string PhoneNumber { get; }
        string Comment { get; }
    }
}
