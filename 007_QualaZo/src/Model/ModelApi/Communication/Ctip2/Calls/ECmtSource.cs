/*
 * Comment sources numbered implicitly from 0: IntPhB, ErnPh, USS1.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
	public enum ECmtSource
	{
		IntPhB,
		ErnPh,
		USS1
	}
}
