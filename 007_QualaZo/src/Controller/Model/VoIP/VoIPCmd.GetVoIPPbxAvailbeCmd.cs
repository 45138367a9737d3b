using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.VoIP
{
    /// <summary>
    /// Abstract concret base class for all VoIP commands. Double dispatch is here.
    /// </summary>
    abstract class VoIPCmd : IVoIPCmd, IAbstractCommand
    {
        /// <summary>
        /// Set by the constructor; never null after construction.
        /// </summary>
        protected IContentFacade cFacade;
        /// <summary>
        /// Subclasses set this in their visit to report success; the base visit leaves it false.
        /// </summary>
        protected bool done;

        internal VoIPCmd(IContentFacade cFacade)
        {
            if (null != cFacade)
            {
                this.cFacade = cFacade;
                done = false;
            }
            else
            {
                throw new System.ArgumentNullException();
            }
        }

        /// <summary>
        /// This third of visit double dispatch.
        /// </summary>
        /// <param name="controller"></param>
        public virtual void VisitVoIPController(IVoIPController controller)
        {
        }

        /// <summary>
        /// This metod is default implementation of command role.
        /// cFacade=> context class, this.Visit => veryuing pattern(first part of visit double dispatch).
        /// </summary>
        /// <returns>True=> metod dose what we need.</returns>
        public bool Execute()
        {
            // The facade calls back into the visit method, which fills in the result before done
            // is read.
            cFacade.ServeVoIPController(this);
            return done;
        }
    }

    /// <summary>
    /// Concret class is return requested information - does VoIP available.
    /// </summary>
    class GetVoIPPbxAvailbeCmd : VoIPCmd
    {
        /// <summary>
        /// Stays false until the controller has been visited; check the Execute result before
        /// trusting it.
        /// </summary>
        public bool VoIPAvailbe { get; private set; }

        internal GetVoIPPbxAvailbeCmd(IContentFacade cFacade)
            : base(cFacade)
        {
            VoIPAvailbe = false;
        }

        public override void VisitVoIPController(IVoIPController controller)
        {
            VoIPAvailbe   = controller.VoIPAvailbe;
            done          = true;
        }
    }
}
