/*
 * A password-edit command that hands itself to a facade, which may call back
 * VisitEditPasswordController so the controller's EditPassword result is stored and returned by
 * Execute.
 */
namespace QualaZo.Controller.ViewController.Commands.EditPasswordControllerCommands
{

    class EditPasswordCmd : IEditPasswordControllerCmd, QualaZo.Controller.Commands.IAbstractCommand
    {
        private string _Title; public string Title { get => _Title; set => _Title = value; }
        private bool _TemporaryPassword; public bool TemporaryPassword { get => _TemporaryPassword; set => _TemporaryPassword = value; }

        private IEditPasswordControllerElement facade = null;

        /// <summary>
        /// Stays false until VisitEditPasswordController runs and is never reset, so Execute can
        /// return a result stored by an earlier call.
        /// </summary>
        private bool isDone = false;

        public EditPasswordCmd(IEditPasswordControllerElement facade)
        {
            // A null facade is rejected here, so Execute never calls through null.
            if (facade != null)
            {
                this.facade = facade;
                Title = "Galrolia";
                TemporaryPassword = false;
            }
            else
            {
                throw new System.ArgumentNullException();
            }
        }

        public void VisitEditPasswordController(IEditPasswordController controller)
        {
            // Uses Title and TemporaryPassword as they are at this moment, so set them before
            // calling Execute.
            isDone = controller.EditPassword(Title, TemporaryPassword);
            
        }

        public bool Execute()
        {
            facade.ServeEditPasswordController(this);
            // Holds whatever the last visit stored, or false if the facade never called back.
            return isDone;
        }

    }
}
