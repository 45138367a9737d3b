/*
 * Holds one call's state, status text and transfer flag for data binding, raising PropertyChanged
 * with the property's name on every set, even when the value is unchanged. Setting State also
 * writes its text form into AppUser.DisplayCallState, so the screen model and that shared user
 * field stay in step.
 */
using SeldaRix.Data;
using System;
using System.ComponentModel;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    public class CallState : INotifyPropertyChanged
    {
        /// <summary>
        /// Estado atual da chamada
        /// </summary>
        private CallStates state;
        private String status;
        private Boolean? isTransferEnabled;



        public CallState()
        {
            // Starts as false rather than null, so the nullable third value appears only if a
            // caller sets it.
            isTransferEnabled = false;
        }



        public CallStates State
        {
            get { return state; }
            // The event is raised before AppUser.DisplayCallState is assigned, so handlers run
            // ahead of that assignment.
            set { state = value; RaisePropertyChanged("State");
                AppUser.DisplayCallState = value.ToString();
            
            }
        }

        public String Status
        {
            get { return status; }
            set { status = value; RaisePropertyChanged("Status"); }
        }

        public Boolean? IsTransferEnabled
        {
            get { return isTransferEnabled; }
            set { isTransferEnabled = value; RaisePropertyChanged("IsTransferEnabled"); }
        }




        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, and this check skips the call.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


    }
}
