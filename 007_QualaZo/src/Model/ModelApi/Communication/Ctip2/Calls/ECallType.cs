/*
 * Call categories with explicit numbers: TRANSIT 0, LINK 1, GROUP 2.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
	public enum ECallType
	{
		TRANSIT = 0,
		LINK = 1,
		GROUP = 2
	}
}
