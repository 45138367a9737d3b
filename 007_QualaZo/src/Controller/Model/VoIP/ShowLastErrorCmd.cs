/*
 * Command that makes the VoIP controller show its error message and marks itself done once
 * visited.
 */
namespace QualaZo.Controller.Model.VoIP
{
    class ShowLastErrorCmd : VoIPCmd
    {
        internal ShowLastErrorCmd(IContentFacade cFacade)
            : base(cFacade)
        {
        } 
        
        public override void VisitVoIPController(IVoIPController controller)
        {
            controller.ShowErrorMsg();
            done = true;
        }
    }
}
