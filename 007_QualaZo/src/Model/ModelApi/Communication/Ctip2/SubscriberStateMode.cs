/*
 * Classifies subscriber states: only FREE, BUSY and CALL count as modified triggers, and every
 * other state gives false.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
   public static class SubscriberStateMode
   {
      public static bool IsModifiedTrigger(ESubscriberState state)
      {
         bool result = false;
         switch (state)
         {
            case ESubscriberState.FREE:
            case ESubscriberState.BUSY:
            case ESubscriberState.CALL:
               result = true;
               break;
         }
         return result;
      }
   }
}
