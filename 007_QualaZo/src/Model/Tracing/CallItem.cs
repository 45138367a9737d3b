/*
 * Pairs an optional CR number with an optional call state. Both start out null.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;


namespace QualaZo.Model.Tracing
{
   internal class CallItem : ICallItem
    {
       public int? CR { get; set; }

       public ECallState? CallState { get; set; }
    }
}
