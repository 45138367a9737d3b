namespace QualaZo.Model.Connections.TCPIP.Error {
	/// <summary>
	/// Adds no state; implementing IWriteError is what marks a write failure.
	/// </summary>
	internal class SocketWriteError: SocketError, QualaZo.Model.ModelApi.Communication.Error.IWriteError {
		#region Constructors
		internal SocketWriteError(int code, string message): base(code, message) {

		}
		#endregion
	}
}
