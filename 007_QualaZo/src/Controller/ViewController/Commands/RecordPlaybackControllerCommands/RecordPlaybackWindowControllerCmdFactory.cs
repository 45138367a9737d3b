/*
 * Builds RecordPlaybackWindowCmd instances bound to the facade given at construction. A null
 * facade throws ArgumentNullException, so each returned command gets a non-null facade and is a
 * new, unshared instance.
 */
using System;

namespace QualaZo.Controller.ViewController.Commands.RecordPlaybackControllerCommands
{
    public class RecordPlaybackWindowControllerCmdFactory
    {
        IRecordPlaybackWindowControllerElement cFacade = null;

        public RecordPlaybackWindowControllerCmdFactory( IRecordPlaybackWindowControllerElement cFacade )
        {
            if ( cFacade != null )
            {
                this.cFacade = cFacade;
            }
            else
                throw new System.ArgumentNullException();
        }

        public RecordPlaybackWindowCmd GetRecordPlaybackWindowCmd()
        {
            return new RecordPlaybackWindowCmd( cFacade );
        }
    }
}
