/*
 * Phone modes with explicit numbers: SOFTPHONE 0, RING 1, HOOKOFF 2.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
	public enum EPhoneType
	{
		SOFTPHONE = 0,
        RING = 1,
        HOOKOFF = 2
	}
}
