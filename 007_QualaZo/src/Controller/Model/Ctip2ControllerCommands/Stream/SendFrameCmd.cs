using System;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Controller.Commands;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Stream
{
    /// <summary>
    /// Command to encapsulate SendFrame
    /// </summary>
    /// 
   
    class SendFrameCmd:ICtip2Cmd,IAbstractCommand
    {
        private String frameContent;

        //Instance of model
        private ICtip2ControllerElement cFacade = null;

        //Commamd state
        private bool isDone = false;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cFacade"></param>
        public SendFrameCmd(ICtip2ControllerElement cFacade)
        {
            // The facade is required because Execute calls it without a null check.
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Implementation of visitor pattern for ctip2 controller
        /// </summary>
        /// <param name="controler"></param>
        public void VisitCtip2Controller(ICtip2Controller controler)
        {
            // FrameContent is forwarded as it stands; nothing here checks it for null or empty, so
            // that is left to the controller.
            controler.SendFrame(this.FrameContent);
         
            isDone = true;
            
        }

        public String FrameContent
        {
            get{return frameContent;}
            set { frameContent = value; }
        }
        

        #region ICtip2PhoneCmd Members
         
        /// <summary>
        /// Pass command to ctip2 controller, serves command to ctip2 controller (i.e. visitor pattern)
        /// </summary>
        /// <returns></returns>
        public bool Execute()
        {
            // Reset before serving so a visit that never reaches this command reports false
            // instead of a value left over from an earlier run.
            isDone = false;
            cFacade.ServeCtip2Controller(this);
            // True only if the facade called VisitCtip2Controller back during the
            // ServeCtip2Controller call; isDone is set only there.
            return isDone;
        }
        #endregion
    }
}
