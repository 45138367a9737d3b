/*
 * Sends a CTIP FWD request built from the values stored by Set, and turns the reply into a result
 * event. The constructor subscribes the handler's DoOnFwdResult to OnResult. An OK reply reaches
 * that handler as a CmdPositiveResult, and an NA reply as a CmdNegativeResult carrying the reply
 * code.
 */
using System;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms
{
	internal class CmdFwd : global::QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms.CmdGeneral
	{
		private FWDSort fwdSort;

		private FWDType fwdType;

		private global::System.Int32 iRingsCount;

		private global::System.String sNumber;

		public CmdFwd(global::QualaZo.Model.Communication.Protocols.ICTIProtocol iCTIProtocol, global::QualaZo.Model.Communication.Protocols.Telephone.CTIP.ITelephoneCTIPHandler handler) : base(iCTIProtocol, handler)
		{
			this.OnResult += new global::System.EventHandler<DataEventArgs<ICmdResult>>(handler.DoOnFwdResult);
		}

		/// <summary>
		/// Set must run before DoRun, or the request goes out with the fields' default values and a
		/// null number.
		/// </summary>
		public void Set(FWDType fwdType, FWDSort fwdSort, System.Int32 iRingsCount, System.String sNumber)
		{
			this.fwdType = fwdType;
			this.fwdSort = fwdSort;
			this.iRingsCount = iRingsCount;
			this.sNumber = sNumber;
		}

		protected override void DoRun()
		{
			// The enum values are sent as their names through ToString, and the ring count as
			// decimal text, so 3 becomes "3".
			base.iCTIP.FWD(this.fwdType.ToString(), this.fwdSort.ToString(), this.iRingsCount.ToString(), this.sNumber);
		}

		protected override void DoOnOK(System.String[] parameters)
		{
			this.DoOnResult(this, new DataEventArgs<ICmdResult>(new global::QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results.CmdPositiveResult()));
		}

		/// <summary>
		/// The code from the NA reply is passed unchanged into the negative result.
		/// </summary>
		protected override void DoOnNA(System.Int32 code)
		{
			this.DoOnResult(this, new DataEventArgs<ICmdResult>(new global::QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results.CmdNegativeResult(code)));
		}
	}
}
