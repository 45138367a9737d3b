/*
 * Socket error exposing only an integer code.
 */
namespace QualaZo.Model.ModelApi.Communication.TCIP.Error
{
	public interface ISocketError
	{
		int Code { get; }
	}
}
