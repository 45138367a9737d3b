/*
 * Recording phases with fixed numbers: Begin 0, End 1, Cancel 2, Pause 3.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
	public enum ERecordingState
	{
		Begin = 0,
		End = 1,
		Cancel = 2,
		Pause = 3
	}
}
