/*
 * Two hook-off phases, BEGIN 0 and END 1. OnHookOff in IProtocolCallEvents carries them as a
 * nullable value.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public enum EHookOff
    {
       BEGIN,
       END
    }
}
