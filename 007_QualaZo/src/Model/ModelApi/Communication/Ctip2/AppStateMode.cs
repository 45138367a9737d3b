/*
 * Tells whether an application state is BRB, AVAILABLE or UNAVAILABLE, the three counted as
 * modified triggers; every other state gives false.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public static class AppStateMode
    {
        public static bool IsModifiedTrigger(EAppState state)
        {
            bool isTrigger = false;

            switch (state)
            {
                case EAppState.BRB:
                case EAppState.AVAILABLE:
                case EAppState.UNAVAILABLE:
                    isTrigger = true;
                    break;
            }

            return isTrigger;
        }
    }
}
