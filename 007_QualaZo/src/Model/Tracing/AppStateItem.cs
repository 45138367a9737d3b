/*
 * A snapshot of the application's call state. The constructor fills the three connection slots
 * with empty CallItem objects, so reads return an object unless a setter stores null. AppState
 * stays null until it is assigned.
 */
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;

namespace QualaZo.Model.Tracing
{
    class AppStateItem : IAppStateItem
    {
        public AppStateItem()
        {
            ActiveConn = new CallItem();
            MainHoldedConn = new CallItem();
            AuxHoldedConn = new CallItem();
        }

        public ICallItem ActiveConn
        {
            get;
            set;
        }

        public ICallItem MainHoldedConn
        {
            get;
            set;
        }

        public ICallItem AuxHoldedConn
        {
            get;
            set;
        }
        public CallStates? AppState
        {
            get;
            set;
        }
    }
}
