/*
 * Result holding one optional application type.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Log
{
    public interface IResAppType
    {
        EAppType? AppType { get; }
    }
}
