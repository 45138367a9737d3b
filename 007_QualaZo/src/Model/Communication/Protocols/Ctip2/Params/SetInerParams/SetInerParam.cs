/*
 * Holds one optional EOnOff value, which stays null until a caller assigns it.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams
{
    public class SetInerParam
    {
        public SetInerParam()
        {
        }

        EOnOff? onOff = null;
        public EOnOff? OnOff { get => onOff; set => onOff = value; }
    }
}
