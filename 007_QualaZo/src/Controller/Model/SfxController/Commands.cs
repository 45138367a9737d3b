using System;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.SfxController
{
    /// <summary>
    /// Flags, so values can be combined, e.g. HARD_RING|MESSAGE = 0x0009; NONE must stay 0.
    /// </summary>
    [Flags]
    public enum ERingType
    {
        NONE = 0x0,
        HARD_RING = 0x0001,
        SOFT_RING = 0x0002,
        CONNECTION = 0x0004,
        MESSAGE = 0x0008,
        /// <summary>
        /// New values must take the next free bit, 0x0020, to stay combinable.
        /// </summary>
        FIRST_MESSAGE = 0x0010,
    }

    /// <summary>
    /// Flag test on ERingType values.
    /// </summary>
    internal static class ERingTypeTest
    {
        /// <summary>
        /// True when every bit of flag is set in value.
        /// </summary>
        public static bool EnumVariableContains(ERingType value, ERingType flag)
        {
            return (value & flag) == flag;
        }
    }

    //Commands
    internal interface ISfxControllerElement
    {
        /// <summary>
        /// Visitor entry point: the controller runs the command on itself.
        /// </summary>
        void ServeSfxController(ISfxCmd command);
    }
}
