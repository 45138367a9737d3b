/*
 * Socket error that pairs a numeric code with the inherited message and renders both as one text.
 */
namespace QualaZo.Model.Connections.TCPIP.Error {
	using System;
	using Model.ModelApi.Communication.TCIP.Error;

	internal class SocketError: MediumError, ISocketError, Model.ModelApi.Communication.Error.IConnectionsError {
		#region Properties
		public int Code { get; private set; }
		#endregion

		#region Methods
		/// <summary>
		/// Code 5 with message "x" yields "[5] x".
		/// </summary>
		public override string ToString() {
			return "[" + Convert.ToString(this.Code) + "] " + this.Message;
		}
		#endregion

		#region Constructors
		internal SocketError(int code, string message) {
			this.Code = code;
			Message = message;
		}
		#endregion
	}
}
