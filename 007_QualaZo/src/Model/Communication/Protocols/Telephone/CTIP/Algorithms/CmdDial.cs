/*
 * Sends a DIAL request for the number held in Set over the CTI protocol and reports the outcome to
 * the handler's DoOnDialResult. An OK reply becomes a positive result, and an NA reply becomes a
 * negative result carrying its code.
 */
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms
{
	/// <summary>
	/// Command DIAL
	/// </summary>
	internal class CmdDial : CmdGeneral
	{
		/// <summary>
		/// Number to dial
		/// </summary>
		private string setNumber;
		/// <summary>
		/// Constructor
		/// </summary>
		public CmdDial(ICTIProtocol iCTIProtocol,ITelephoneCTIPHandler handler)
			: base(iCTIProtocol, handler) 
		{
			// Results of this instance always go to the handler given at construction.
			OnResult += handler.DoOnDialResult;
		}

		/// <summary>
		/// Set
		/// </summary>
		public string Set
		{
			get { return setNumber; }
			set { setNumber = value; }
		}

		/// <summary>
		/// DoRun
		/// </summary>
		protected override void DoRun()
		{
			// Set must be assigned before running; its value, null included, is passed as it is.
			iCTIP.DIAL(Set);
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
