/*
 * Socket error flagged as a read failure; passes its code and message unchanged to the base.
 */
namespace QualaZo.Model.Connections.TCPIP.Error {
	internal class SocketReadError: SocketError, QualaZo.Model.ModelApi.Communication.Error.IReadError {
		#region Constructors
		internal SocketReadError(int code, string message): base(code, message) {

		}
		#endregion
	}
}
