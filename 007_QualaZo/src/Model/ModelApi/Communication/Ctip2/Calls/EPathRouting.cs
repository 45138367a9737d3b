/*
 * Routing direction numbered 0 and 1 like ECallDirection, but a separate type.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
	public enum EPathRouting
	{
		INCOMING = 0,
		OUTGOING = 1
	}
}
