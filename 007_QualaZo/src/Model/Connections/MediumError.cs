/*
 * Base error that carries a message; only subclasses can set it, because the setter is protected.
 */
namespace QualaZo.Model.Connections {
	using QualaZo.Model.ModelApi.Communication.Error;

	internal class MediumError: IMediumError {
		#region Properties
		public string Message { get; protected set; }
		#endregion

		#region Constructors
		public MediumError() {
		}
		#endregion
	}
}
