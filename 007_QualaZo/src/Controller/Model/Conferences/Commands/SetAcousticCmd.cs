/*
 * Asks a conferences controller to change a conference participant's acoustic setting and routes
 * the outcome to ResultHandler. Callers fill Conf, Part, PartAcustic and ResultHandler, then call
 * Execute, which resets isDone, hands the command to the facade's ServeConferencesController and
 * returns isDone. The visit calls SetPartAcustic only when Conf and PartAcustic are both set. Part
 * and ResultHandler are passed through even when null.
 */
using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using System;

namespace QualaZo.Controller.Model.Conferences.Commands
{
    class SetAcousticCmd : IConferCtrlCmd
    {
        public EventHandler<QualaZo_II.Tools.DataEventArgs<ICmdResult>> ResultHandler;
        
        private IConference conf;
        private IConferencePart part;
        private ECPAcoustic? partAcoustic;

        private IConferencesControllerElement cFacade = null;
        private bool isDone = false;

        public IConference Conf
        {
            get { return conf; }
            set { conf = value; }
        }

        public IConferencePart Part
        {
            get { return part; }
            set { part = value; }
        }

        public ECPAcoustic? PartAcustic
        {
            get { return partAcoustic; }
            set { partAcoustic = value; }
        }

        public SetAcousticCmd(IConferencesControllerElement cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        public void VisitConferencesController(IConferencesController controller)
        {
            if (Conf != null && PartAcustic != null)
            {
                // The cast unwraps the nullable, which the check just above guarantees has a
                // value.
                controller.SetPartAcustic(Conf, Part, (ECPAcoustic)PartAcustic,ResultHandler);
                isDone = true;
            }
        }

        public bool Execute()
        {
            isDone = false;
            cFacade.ServeConferencesController(this);
            return isDone;
        }

    }
}
