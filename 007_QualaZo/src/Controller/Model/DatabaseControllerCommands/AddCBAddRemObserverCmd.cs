/*
 * Registers an observer with the phone database controller by double dispatch. Execute hands the
 * command to the facade's ServeDatabaseController, and VisitPhoneCTIDatabaseController adds
 * Observer to the controller it receives. Execute returns bDone, and only that visit sets it. So
 * the result is true only when the visit ran with a non-null Observer.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.PhoneCTI;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using System;

namespace QualaZo.Controller.Model.DatabaseControllerCommands
{
    internal class AddCBAddRemObserverCmd : DatabaseCmd, IAbstractCommand
    {
        ICBAddAndRemoveObserver observer;
        public ICBAddAndRemoveObserver Observer { get { return observer; } set { observer = value; } }

        IContentFacade cFacade = null;
        bool bDone = false;

        /// <summary>
        /// A null facade throws ArgumentNullException here, so Execute can use cFacade without a
        /// check; Observer starts null and must be set before Execute.
        /// </summary>
        public AddCBAddRemObserverCmd( IContentFacade cFacade )
        {
            if ( cFacade != null )
            {
                this.cFacade = cFacade;
                Observer = null;
            }
            else
                throw new System.ArgumentNullException();
        }

        public bool Execute()
        {
            cFacade.ServeDatabaseController( this );
            return bDone;
        }

        public void VisitPhoneCTIDatabaseController( IDatabaseControllerPhone controller )
        {
            // With no Observer the visit adds nothing and leaves bDone false.
            if ( Observer != null )
            {
                controller.AddObserver( Observer );
                bDone = true;
            }
        }
    }
}
