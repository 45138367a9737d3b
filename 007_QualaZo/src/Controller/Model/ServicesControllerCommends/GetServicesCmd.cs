/*
 * Both services commands share one shape. Each holds an observer, is dispatched through the
 * content facade to the services controller, and returns the controller's boolean answer.
 * GetServicesCmd requests services for the observer, while AddServicesObserverCmd registers the
 * observer with the controller.
 */
using System;
using QualaZo.Model.ModelApi;

namespace QualaZo.Controller.Model.ServicesControllerCommends {
	class GetServicesCmd : IServicesCmd {
		private IServicesObserver servicesObserver;

		private IContentFacade cFacade = null;
		private bool bDone= false;

		public GetServicesCmd(IContentFacade cFacade) {
			if (cFacade != null) {
				this.cFacade = cFacade;
				this.Observer = null;
			}
			else {
				throw new ArgumentNullException();
			}
		}

		#region IServicesCmd Members

		public void VisitServicesController(IServicesController controler) {
			// With no Observer set the controller is never called. Execute then returns false
			// unless an earlier run on this instance succeeded.
			if (Observer != null) {
				bDone = controler.GetServices(Observer);
			}
		}

		public bool Execute() {
			cFacade.ServeServicesController( this);
			return bDone;
		}

		public IServicesObserver Observer {
			get { 
				return servicesObserver;
			}
			set { 
				servicesObserver = value;
			}
		}

		#endregion
	}

	class AddServicesObserverCmd : IServicesCmd {
		private IServicesObserver servicesObserver;

		private IContentFacade cFacade = null;
		private bool bDone= false;

		public AddServicesObserverCmd(IContentFacade cFacade) {
			if (cFacade != null) {
				this.cFacade = cFacade;
				this.Observer = null;
			}
			else {
				throw new ArgumentNullException();
			}
		}

		#region IServicesCmd Members

		public void VisitServicesController(IServicesController controler) {
			// Same rule as GetServicesCmd: a null Observer skips the controller call, and bDone
			// keeps its prior value.
			if (Observer != null) {
				bDone = controler.AddServicesObserver(Observer);
			}
		}

		public bool Execute() {
			cFacade.ServeServicesController( this);
			return bDone;
		}

		public IServicesObserver Observer {
			get { 
				return servicesObserver;
			}
			set { 
				servicesObserver = value;
			}
		}

		#endregion
	}
}
