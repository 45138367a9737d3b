/*
 * Switches do-not-disturb on or off over the CTI protocol according to Set, and reports the
 * outcome to the handler's DoOnDndResult. OK becomes a positive result and NA a negative one with
 * its code.
 */
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms
{
	/// <summary>
	/// Command DND
	/// </summary>
	internal class CmdDnd : CmdGeneral
	{
		/// <summary>
		/// Do On/Off
		/// </summary>
        private bool bSet = false;
		/// <summary>
		/// Constructor
		/// </summary>
		public CmdDnd(ICTIProtocol iCTIProtocol,ITelephoneCTIPHandler handler)
			: base(iCTIProtocol, handler) 
		{
            OnResult += handler.DoOnDndResult;				
		}

        /// <summary>
        /// Set
        /// </summary>
        public bool Set
        {
            // The protected getter makes the flag write-only from outside; it defaults to false,
            // so running without setting it sends off.
            protected get { return bSet; }
            set { bSet = value; }
        }

		/// <summary>
		/// DoRun
		/// </summary>
		protected override void DoRun()
		{
            iCTIP.DND(Set);				
		}

		protected override void DoOnOK(string[] parameters)
		{
            DoOnResult(this, new QualaZo_II.Tools.DataEventArgs<ICmdResult>(new Results.CmdPositiveResult()));
		}

		protected override void DoOnNA(int code)
		{
            DoOnResult(this, new QualaZo_II.Tools.DataEventArgs<ICmdResult>(new Results.CmdNegativeResult(code)));
		}
	}
}
