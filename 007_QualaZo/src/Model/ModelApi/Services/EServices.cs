/*
 * Service kinds numbered from Fwd 0 to MCID 11, twelve in all.
 */
namespace QualaZo.Model.ModelApi.Services
{
	public enum EServices
	{
		Fwd,
        FwdAll,
        FwdOnBusy,
        FwdNoAnswer,
        Acc,
        Lock,
        Dnd,
        Hold,
        Park,
        Retrieve,
        Transfer,
        MCID
	}
}
