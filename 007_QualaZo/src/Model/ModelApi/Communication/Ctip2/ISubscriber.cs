/*
 * Subscriber view with id, number, state, application status and one object per service.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Services;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
	public interface ISubscriber
	{
		IProtocolObjectId Id { get; }
		string PhoneNumber { get; }
		ESubscriberState? State { get; }
		string Comment  { get; }
		IDnd Dnd { get; }
		EAppState? AppState { get; }
		string AppInfo { get; }
		string AppInfoTime { get; }
		int? CustomState { get; }
		IFwd Fwd { get; }
		IFwdAll FwdAll { get; }
		IFwdOnBusy FwdOnBusy { get; }
		IFwdNoAnswer FwdNoAnswer { get; }
        IAcc Acc { get; }
        ILock Lock { get; }

        /// <summary>
        /// Takes another subscriber as the source of changes; which members are copied is up to the
        /// implementation.
        /// </summary>
        void ApplyChanges(ISubscriber source);
	}
}
