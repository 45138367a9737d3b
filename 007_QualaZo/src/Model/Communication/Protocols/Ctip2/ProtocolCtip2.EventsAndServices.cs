/*
 * Declares the events the Ctip2 protocol exposes to subscribers (logs, database and marker
 * records, token, salt, permission and SMS feedback, subscriber state, deleted ids and service
 * results) plus four service operations. Each operation hands its parameter object to the
 * `service` field's Send and returns nothing.
 */
using System;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using Newtonsoft.Json;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2.Log;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
	internal partial class ProtocolCtip2 :  IProtocolCtip2
	{
		public event EventHandler<DataEventArgs<ILogInfo>> OnLogInfo;
		public event EventHandler<DataEventArgs<IDBResult>> OnDBRecord;
		public event EventHandler<DataEventArgs<object>> OnMarkerRecord;

		/// <summary>
		/// Static, so one handler list is shared by every ProtocolCtip2 instance, and handlers stay
		/// attached until removed, independent of any single instance.
		/// </summary>
		public static event EventHandler<DataEventArgs<object>> OnMarkerRecordBook;


		public event EventHandler<DataEventArgs<object>> OnTokenFeedback;
		public event EventHandler<DataEventArgs<object>> OnSaltFeedback;
		public event EventHandler<DataEventArgs<object>> OnGetPermissionRecord;
		/// <summary>
		/// Static like OnMarkerRecordBook, so its subscribers are tied to the class rather than to
		/// one instance.
		/// </summary>
		public static event EventHandler<DataEventArgs<object>> OnPermissionRecordBook;

		public event EventHandler<DataEventArgs<object>> OnSMSSendReqRecord;

		public event EventHandler<DataEventArgs<ISubscriber>> OnSubscriberState;

		public event EventHandler<DataEventArgs<IProtocolObjectId>> OnIdDeleted;



		/// <summary>
		/// No validation or conversion happens here; the parameter object goes to Send as is, so
		/// these four methods differ only in the parameter type they accept.
		/// </summary>
		public void SetServices(SetServiceParam  param)
		{
			this.service.Send(param);
		}
		public void GetServices(GetServiceParam  param)
		{
			this.service.Send(param);
		}

		public void RegisterService(RegisterParam  param)
		{
			this.service.Send(param);
		}
		public void UnregisterService(UnregisterParam  param)
		{
			this.service.Send(param);
		}

		public event EventHandler<DataEventArgs<ICmdResult>> OnServicesResult;
		public event EventHandler<DataEventArgs<ModelApi.Communication.Ctip2.IService>> OnServicesState;
	}
}
