/*
 * Carries a nullable call reference for the IHolded interface.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Calls
{
    class Holded : ModelApi.Communication.Ctip2.Calls.IHolded
    {
        uint? _CallRef;

        public uint? CallRef { get => _CallRef; set => _CallRef = value; }
    }
}
