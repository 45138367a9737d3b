/*
 * Numbers nine services from 0 to 8, with NONE placed at 6 between HOTEL and PHONE2.
 */
namespace QualaZo.QUALAVIK.Control
{
    /// <summary>
    /// USRP服务定义
    /// </summary>
    public enum Service
    {
        PHONE = 0,
        SERVICE = 1,
        SNR = 2,
        HOTEL = 3,
        PAYMAN = 4,
        EREC = 5,
        NONE = 6,
        PHONE2 = 7,
        XML = 8
    }
}
