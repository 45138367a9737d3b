/*
 * Licence kinds with fixed numbers from CTI_Demo 0 to MAX_Trial 3.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Log
{
	public enum ELogLicenceType
	{
		CTI_Demo = 0,
		CTI_User = 1,
		CTI_Manager = 2,
		MAX_Trial = 3
	}
}
