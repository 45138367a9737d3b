/*
 * Log languages numbered pl 0, en 1, de 2.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Log
{
	public enum ELogLangType
	{
		pl = 0,
		en = 1,
		de = 2
	}
}
