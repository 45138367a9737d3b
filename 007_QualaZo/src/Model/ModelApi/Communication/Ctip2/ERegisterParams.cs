/*
 * Four register parameter kinds, visible only inside this assembly, with Lamp at 0.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal enum ERegisterParams
    {
        Lamp,
        Dnd,
        Fwd,
        Lock
    }
}
