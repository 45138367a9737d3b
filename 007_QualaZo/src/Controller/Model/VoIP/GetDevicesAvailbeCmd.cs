/*
 * Queries the VoIP controller for audio availability. AudioAvailbe stays false until a visit
 * copies the controller's flag.
 */
namespace QualaZo.Controller.Model.VoIP {

	internal class GetDevicesAvailbeCmd : VoIPCmd {
		public bool AudioAvailbe { get; private set; }

		internal GetDevicesAvailbeCmd(IContentFacade cFacade) : base(cFacade) {
			this.AudioAvailbe = false;
		}

		public override void VisitVoIPController(IVoIPController controller) {
			this.AudioAvailbe = controller.AudioAvailbe;
			done = true;
		}
	}
}
