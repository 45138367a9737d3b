/*
 * Removes one services observer. Execute asks the content facade to dispatch the command, the
 * facade's controller visits it, and the visit removes Observer and keeps the controller's answer
 * as the value Execute returns.
 */
using System;
using System.Net.NetworkInformation;
using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi;

namespace QualaZo.Controller.Model.ServicesControllerCommends
{
    internal class RemoveServicesObserverCmd : IServicesCmd, IAbstractCommand
    {

        IServicesObserver iCMDObserver;
        IContentFacade cFacade = null;
        bool bDone = false;

        /// <summary>
        /// A null facade throws ArgumentNullException at once, so Execute can use cFacade without a
        /// check; Observer starts null and must be set before Execute.
        /// </summary>
        public RemoveServicesObserverCmd( IContentFacade cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
                this.Observer = null;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        #region IGetServicesCmd Members
        public void VisitServicesController( IServicesController controler)
        {
            // With no Observer nothing is removed and bDone keeps its previous value.
            if (this.Observer != null)
            {
                bDone = controler.RemoveServicesObserver( this.Observer);
            }
        }

        #endregion
        #region IAbstractCommand Members

        public bool Execute()
        {
            this.cFacade.ServeServicesController( this);
            return this.bDone;
        }

        #endregion

        #region IRemoveServicesObserverCmd Members


        public IServicesObserver Observer
        {
            get
            {
                return this.iCMDObserver;
            }
            set
            {
                this.iCMDObserver = value;
            }
        }

        #endregion
    }
}
