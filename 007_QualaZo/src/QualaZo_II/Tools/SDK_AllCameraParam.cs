/*
 * Sixteen SDK_CameraParam values stored inline as one fixed-size array.
 */
using System.Runtime.InteropServices;

namespace QualaZo.QualaZo_II.Tools
{
    public struct SDK_AllCameraParam
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public SDK_CameraParam[] vCameraParamAll;
    }
}
