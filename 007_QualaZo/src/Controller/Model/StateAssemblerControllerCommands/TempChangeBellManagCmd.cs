/*
 * Passes a bell-management flag, true by default, to the state assembler controller through a
 * facade visit. ChangeBellManag receives the flag.
 */
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.CallsState;

namespace QualaZo.Controller.Model.StateAssemblerControllerCommands
{
	class TempChangeBellManagCmd : BaseStateAssemblerCmd 
	{
		bool _bellManagOFF;
		public TempChangeBellManagCmd(IStateAssemblerControllerElement cFacade) : base(cFacade)
		{
			IsBellManagOn = true;
		}
		public bool IsBellManagOn { get => _bellManagOFF; set => _bellManagOFF = value; }


		public override void VisitStateAssemblerController(IStateAssemblerController controller)
		{
			controller.ChangeBellManag(IsBellManagOn);
			done = true;
		}

		public override bool Execute()
		{
			// Resetting done first makes Execute return true only if the visit ran during this
			// call.
			done = false;
			facade.ServeStateAssemblerController(this);
			return done;
		}
	}
}
