using SeldaRix.Data;
using System;
using System.Collections.Generic;
namespace QualaZo.Controller.Model.PhoneStateController.States
{
    /// <summary>
    /// Hold Resume state.
    /// </summary>	
    internal class HoldResState : BaseState
    {
        /// <summary>
        /// Shared by every caller; the state keeps no per-call data, so one instance serves all
        /// phones' state changes.
        /// </summary>
        private static HoldResState instance = null;

		/// <summary>
		/// Creates instance of the singleton.
		/// </summary>
		public static void CreateInstance()
		{
			// The check and assignment are not locked, so concurrent first calls could each build
			// an instance.
			if (instance == null)
				instance = new HoldResState();				
		}		
		
		/// <summary>
		/// Gets the instance of the singleton.
		/// </summary>
		/// <param name="phoneStateChange"></param>
		/// <returns></returns>
        public static HoldResState GetInstance(IPhoneStateChange phoneStateChange)
        {           
            // The argument is ignored; the singleton is created lazily on first request.
            CreateInstance();
            return instance;
        }

        /// <summary>
        /// Sets the command allowances.
        /// </summary>
        protected HoldResState()
            : base() 
        {          
        }

        /// <summary>
        /// Cleanup.
        /// </summary>
        protected override void MakeCleanUp()
        {
        }		
		
		/// <summary>
		/// While on hold only reject, retrieve and transfer are offered; any other service type is
		/// not allowed in this state.
		/// </summary>
		protected override IList<Type> GeneratePhoneCTIAllowedServices()
		{
			IList<Type> list = new List<Type>();
			
			list.Add(typeof(ContactReject));
			list.Add(typeof(ContactRetrieve));
			list.Add(typeof(ContactTransfer));
			
			return list;
		}
	}
}
