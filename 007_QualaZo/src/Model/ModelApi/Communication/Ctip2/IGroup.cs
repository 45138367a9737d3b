/*
 * A read-only group record. Department is a byte?, so it holds 0 to 255 or null.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public interface IGroup
    {
        uint? GroupId { get; }
        string Name { get; }
        bool? Favourite { get; }
        bool? Private { get; }
        byte? Department { get; }

    }
}
