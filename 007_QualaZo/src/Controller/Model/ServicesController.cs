/*
 * Keeps the service state of observed protocol objects and passes it to observers, sending Ctip2
 * commands built by the CommandFactory. Three dictionaries keyed by object id share the state:
 * subscribers, their services collections, and observers waiting for a one-off get. The
 * constructor routes pushed service updates to DoOnServicesState, which draws each update into a
 * collection and notifies subscribers. AddServicesObserver sends a RegisterServiceCmd on an id's
 * first observer. GetServices queues the observer until its GetServiceCmd reports a result or a
 * timeout. SetServices forwards a parameter and reports the result to the caller's handler.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Model.ServicesControllerCommends;
using QualaZo.Model;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.QualaZo_II.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using IService = QualaZo.Model.ModelApi.Communication.Ctip2.IService;

namespace QualaZo.Controller.Model
{
    internal class ServicesController : IServicesController, IServicesControllerElement
    {
        /// <summary>
        /// Subscribers per observed id. An entry exists only together with the entry for the same
        /// id in dObservedObjectsServices: AddObserver adds both, and the pair is removed together
        /// when registration fails or the last subscriber leaves. AddObserver relies on this when
        /// it indexes the collection for an id it already knows.
        /// </summary>
        Dictionary<IProtocolObjectId, List<IServicesObserver>> dAddedServicesObservers = new Dictionary<IProtocolObjectId, List<IServicesObserver>>();
        /// <summary>
        /// Services collection per observed id, created empty in AddObserver and passed to DrawOut
        /// by UpdateServicesState.
        /// </summary>
        Dictionary<IProtocolObjectId, IServicesCollectionObject> dObservedObjectsServices = new Dictionary<IProtocolObjectId, IServicesCollectionObject>();

        /// <summary>
        /// Observers waiting for an answer to GetServices, per id. An entry is dropped once it is
        /// answered, times out or fails to send, and a list may hold the same observer more than
        /// once.
        /// </summary>
        Dictionary<IProtocolObjectId, List<IServicesObserver>> dServicesWaitingForGet = new Dictionary<IProtocolObjectId, List<IServicesObserver>>();

        /// <summary>
        /// Holds a single handler. Each SetServices call replaces it, so a result from an earlier
        /// SetServiceCmd that is still pending goes to the latest caller's handler.
        /// </summary>
        EventHandler<DataEventArgs<ICmdResult>> SetServiceResultHandler = null;

        /// <summary>
        /// Set once, in the constructor, with a non-null value.
        /// </summary>
        CommandFactory cFactory = null;

        public ServicesController( CommandFactory cFactory )
        {
            if ( cFactory != null )
            {
                this.cFactory = cFactory;
                // Subscribes to pushed updates before any observer is added, so DoOnServicesState
                // receives every update the command pipes in.
                var cmd = this.cFactory.Ctip2ControllerCommandsFactory.GetAddServicesObserverCmd();
                cmd.ServicesPipe = DoOnServicesState;
                cmd.Execute();
            }
            else
                throw new ArgumentNullException( "ServicesController" );
        }

        /// <summary>
        /// Returns AddObserver's result. That result is false when the RegisterServiceCmd for a new
        /// id fails, and a null ObservedObjectId throws NullReferenceException.
        /// </summary>
        public bool AddServicesObserver( IServicesObserver observer )
        {
            bool bCommandResult = false;
            if ( cFactory != null )
            {
                bCommandResult = AddObserver( observer );                              
            }
            return bCommandResult;
        }

        /// <summary>
        /// Returns true for any non-null ObservedObjectId, even for an observer that was never
        /// added; a null id throws NullReferenceException.
        /// </summary>
        public bool RemoveServicesObserver( IServicesObserver observer )
        {
            return RemoveObserver( observer );            
        }

        /// <summary>
        /// Returns whether the GetServiceCmd was sent, not whether services arrived. The services
        /// reach the observer later, through its DoOnServices.
        /// </summary>
        public bool GetServices( IServicesObserver observer )
        {
            bool bCommandResult = false;
            IProtocolObjectId pId = observer.ObservedObjectId;
            if ( pId != null )
            {
                if ( cFactory != null )
                {
                    // Queued before Execute so the result and timeout handlers can find the
                    // observer, and unqueued below if sending fails.
                    AddWaitingForGet( observer );
                    GetServiceCmd cmd;
                    cmd = cFactory.Ctip2ControllerCommandsFactory.GetGetServiceCmd();
                    cmd.Param = new GetServiceParam();
                    cmd.Param.Id = observer.ObservedObjectId.Id;

                    cmd.OnTimeOut += cmd_OnTimeOut;

                    // Chest carries the observer so cmd_OnResult and cmd_OnTimeOut can recover its
                    // object id.
                    cmd.Chest = observer;
                    cmd.OnResult += cmd_OnResult;

                    bCommandResult = cmd.Execute();
                    if ( !bCommandResult )
                        RemoveWaitingForGet( observer );
                }
            }
            else
                throw new System.NullReferenceException( "ServicesController.GetServices" );
            return bCommandResult;
        }

        /// <summary>
        /// On a non-negative result, sends the stored collection to every observer waiting on the
        /// id, not only to the one whose command answered. For example, if A and B both wait on id
        /// X, A's result notifies A and B and clears X, so B's later result finds nobody waiting.
        /// An observer whose id has no stored collection gets nothing.
        /// </summary>
        void cmd_OnResult( object sender, DataEventMultiArgs<GetServiceCmd, ICmdResult> e )
        {
            IProtocolObjectId pId = ( ( IServicesObserver )e.Data1.Chest ).ObservedObjectId;
            if ( !( e.Data2 is ICmdNegativeResult ) && dObservedObjectsServices.ContainsKey( pId ) )
                ServeGetObservers( null, dObservedObjectsServices[ pId ] );
            // Handles the negative and no-collection cases; after ServeGetObservers has cleared
            // the entry this finds nothing to remove.
            RemoveWaitingForGet( ( IServicesObserver )e.Data1.Chest );
        }

        /// <summary>
        /// A timeout sends nothing to the observer; it is only removed from the waiting list.
        /// </summary>
        void cmd_OnTimeOut( object sender, DataEventArgs<GetServiceCmd> e )
        {
            RemoveWaitingForGet( ( IServicesObserver )e.Data.Chest );
        }

        /// <summary>
        /// Returns whether the SetServiceCmd was sent; the actual outcome arrives later in
        /// resultHandler through DoOnSetServiceResult.
        /// </summary>
        public bool SetServices( SetServiceParam param, EventHandler<DataEventArgs<ICmdResult>> resultHandler )
        {
            bool bCommandResult = false;
            if ( cFactory != null )
            {
                    SetServiceResultHandler = resultHandler;
                    SetServiceCmd cmd;
                    cmd = cFactory.Ctip2ControllerCommandsFactory.GetSetServiceCmd();
                    cmd.Param = param;
                    cmd.OnResult += new EventHandler<DataEventMultiArgs<SetServiceCmd, ICmdResult>>( DoOnSetServiceResult );
                        bCommandResult = cmd.Execute();
            }
            return bCommandResult;
        }

        /// <summary>
        /// Rewraps the command result with this controller as sender; with no handler stored the
        /// result is dropped.
        /// </summary>
        void DoOnSetServiceResult( object sender, DataEventMultiArgs<SetServiceCmd, ICmdResult> e )
        {
            if ( SetServiceResultHandler != null )
                SetServiceResultHandler.Invoke( this, new DataEventArgs<ICmdResult>( e.Data2 ) );
        }

        /// <summary>
        /// A null service throws NullReferenceException. Otherwise the update is drawn into the
        /// stored collection first and then sent to that collection's subscribers.
        /// </summary>
        private void DoOnServicesState( object sender, DataEventArgs<IService> e )
        {
            IService service = e.Data;
            if ( service != null )
            {
                UpdateServicesState( service );
                ServeObservers( GetFullServicesState() );
            }
            else
                throw new System.NullReferenceException( "ServicesController.DoOnServicesState" );
        }

        /// <summary>
        /// Returns the collection of the first entry in dictionary enumeration order; with no
        /// observed object, First throws InvalidOperationException.
        /// </summary>
        private IServicesCollection GetFullServicesState()
        {
            IServicesCollection iService = null;
            iService = dObservedObjectsServices.First().Value;
            return iService;
        }

        /// <summary>
        /// Uses the same first entry as GetFullServicesState, so DoOnServicesState notifies about
        /// the collection that was just passed to DrawOut.
        /// </summary>
        private void UpdateServicesState( IService service )
        {
            service.DrawOut( dObservedObjectsServices.First().Value );
        }

        /// <summary>
        /// Notifies only subscribers registered under the collection's Id; an id with no
        /// subscribers is skipped.
        /// </summary>
        private void ServeObservers( IServicesCollection service )
        {
            if ( dAddedServicesObservers.ContainsKey( service.Id ) )
                foreach ( IServicesObserver item in dAddedServicesObservers[ service.Id ] )
                {
                    item.DoOnServices( this, new DataEventArgs<IServicesCollection>( service ) );
                }
        }

        /// <summary>
        /// For a known id, the observer is appended and at once given the current collection. For a
        /// new id, both dictionary entries are created before the RegisterServiceCmd is sent, and
        /// removed again along with the observer if it fails. There is no duplicate check, so an
        /// observer added twice receives each notification twice.
        /// </summary>
        private bool AddObserver( IServicesObserver observer )
        {
            IProtocolObjectId pId = observer.ObservedObjectId;
            bool bCommandResult = false;
            if ( pId != null )
            {
                if ( dAddedServicesObservers.ContainsKey( pId ) )
                {
                    dAddedServicesObservers[ pId ].Add( observer );
                    observer.DoOnServices( this, new DataEventArgs<IServicesCollection>( dObservedObjectsServices[ pId ] ) );
                    bCommandResult = true;
                }
                else
                {
                    dAddedServicesObservers.Add( pId, new List<IServicesObserver>() );
                    dAddedServicesObservers[ pId ].Add( observer );
                    dObservedObjectsServices.Add( pId, new ServicesCollectionObject( pId ) );

                    RegisterServiceCmd regService;
                    regService = cFactory.Ctip2ControllerCommandsFactory.GetRegisterServiceCmd();
                    RegisterParam param = new RegisterParam() { Id = pId.Id };
                    regService.Param = param;
                    bCommandResult = regService.Execute();
                    if ( !bCommandResult )
                    {
                        dAddedServicesObservers.Remove( pId );
                        dObservedObjectsServices.Remove( pId );
                    }
                }
            }
            else
                throw new System.NullReferenceException( "ServicesController.AddObserver" );
            return bCommandResult;
        }

        /// <summary>
        /// Removes one occurrence of the observer. When the list empties, the id's collection is
        /// dropped too, so the next AddObserver for that id registers again; only local state
        /// changes here.
        /// </summary>
        private bool RemoveObserver( IServicesObserver observer )
        {
            IProtocolObjectId pId = observer.ObservedObjectId;
            bool bCommandResult = false;
            if ( pId != null )
            {
                if ( dAddedServicesObservers.ContainsKey( pId ) )
                {
                    dAddedServicesObservers[ pId ].Remove( observer );
                    if ( dAddedServicesObservers[ pId ].Count == 0 )
                    {
                        dAddedServicesObservers.Remove( pId );
                        if ( dObservedObjectsServices.ContainsKey( pId ) )
                            dObservedObjectsServices.Remove( pId );
                    }
                }
                bCommandResult = true;
            }
            else
                throw new System.NullReferenceException( "ServicesController.RemoveObserver" );
            return bCommandResult;
        }

        /// <summary>
        /// Answers each waiter on the collection's Id once and then removes the entry, so a later
        /// result for the same id notifies nobody.
        /// </summary>
        private void ServeGetObservers( DataEventArgs<ISubscriber> e, IServicesCollection services )
        {
            if ( dServicesWaitingForGet.ContainsKey( services.Id ) )
            {
                foreach ( IServicesObserver item in dServicesWaitingForGet[ services.Id ] )
                {
                    item.DoOnServices( this, new DataEventArgs<IServicesCollection>( services ) );
                }

                dServicesWaitingForGet.Remove( services.Id ); 
            }
        }

        /// <summary>
        /// Appends without a duplicate check; a null id throws NullReferenceException.
        /// </summary>
        private void AddWaitingForGet( IServicesObserver observer )
        {
            IProtocolObjectId pId = observer.ObservedObjectId;
            if ( pId != null )
            {
                if ( dServicesWaitingForGet.ContainsKey( pId ) )
                {
                    dServicesWaitingForGet[ pId ].Add( observer );
                }
                else
                {
                    dServicesWaitingForGet.Add( pId, new List<IServicesObserver>() );
                    dServicesWaitingForGet[ pId ].Add( observer );
                }
            }
            else
                throw new System.NullReferenceException( "ServicesController.AddWaitingForGet" );
        }

        /// <summary>
        /// Removes one occurrence and drops the id entry once its list is empty; an unknown id is
        /// ignored.
        /// </summary>
        private void RemoveWaitingForGet( IServicesObserver observer )
        {
            IProtocolObjectId pId = observer.ObservedObjectId;
            if ( pId != null )
            {
                if ( dServicesWaitingForGet.ContainsKey( pId ) )
                {
                    dServicesWaitingForGet[ pId ].Remove( observer );
                    if ( dServicesWaitingForGet[ pId ].Count == 0 )
                    {
                        dServicesWaitingForGet.Remove( pId );
                    }
                }
            }
            else
                throw new System.NullReferenceException( "ServicesController.RemoveWaitingForGet" );
        }

        /// <summary>
        /// Double dispatch entry for services commands: the command calls back the method it needs,
        /// as SetServicesCmd does with SetServices.
        /// </summary>
        public void ServeServicesController( IServicesCmd command )
        {
            command.VisitServicesController( this );
        }

        /// <summary>
        /// The empty accessors discard subscriptions, so handlers added here are never called.
        /// </summary>
        public event EventHandler<DataEventArgs<IError>> OnErrorStateEvent
        {
            add { }
            remove { }
        }
    }
}
