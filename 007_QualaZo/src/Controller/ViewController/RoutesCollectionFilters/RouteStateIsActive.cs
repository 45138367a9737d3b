/*
 * Classifies an IRouteState by its call state and ring type so route collections can be filtered.
 * A state with a null State or a null argument is never ringing, connected, on display or active.
 * IsActive combines the other tests and also IsOwnState.
 */
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;

namespace QualaZo.Controller.ViewController.RoutesCollectionFilters
{
  internal static class RouteStateIsActive
  {
    /// <summary>
    /// Returns true only for NEW_CALL with ring type RING or CONF. A missing state or ring type
    /// gives false.
    /// </summary>
    public static bool IsHardRing(IRouteState state)
    {
      bool flag = false;
      if (state != null && state.State.HasValue && state.State.Value == ECallState.NEW_CALL && state.RingType.HasValue)
      {
        switch (state.RingType.Value)
        {
          case ERingingType.RING:
          case ERingingType.CONF:
            flag = true;
            break;
        }
      }
      return flag;
    }

    public static bool IsActive(IRouteState state)
    {
      bool flag = false;
      // Any exception thrown while reading the state is swallowed, and the route counts as not
      // active.
      try
      {
        // IsOwnState is only checked when State has a value, so an own route with no call state is
        // not active.
        if (state != null && state.State.HasValue)
          flag = RouteStateIsActive.IsHardRing(state) || RouteStateIsActive.IsOnDisplayNotRing(state) || (RouteStateIsActive.IsConnected(state) || state.IsOwnState);
      }
      catch
      {
      }
      return flag;
    }

    public static bool IsConnected(IRouteState state)
    {
      bool flag = false;
      if (state != null && state.State.HasValue)
      {
        switch (state.State.Value)
        {
          case ECallState.PROCEEDING:
          case ECallState.ALERTING:
          case ECallState.CONNECT:
            flag = true;
            break;
        }
      }
      return flag;
    }

    /// <summary>
    /// Among NEW_CALL states that have a ring type, this is the complement of IsHardRing: any ring
    /// type other than RING or CONF is soft. Without NEW_CALL or a ring type, both methods return
    /// false.
    /// </summary>
    public static bool IsSoftRing(IRouteState state)
    {
      bool flag = false;
      if (state != null && state.State.HasValue && state.State.Value == ECallState.NEW_CALL && state.RingType.HasValue)
      {
        switch (state.RingType.Value)
        {
          case ERingingType.RING:
          case ERingingType.CONF:
            flag = false;
            break;
          default:
            flag = true;
            break;
        }
      }
      return flag;
    }

    /// <summary>
    /// These are the states shown without ringing. NEW_CALL is not listed, so a ringing route
    /// counts as active only through IsHardRing.
    /// </summary>
    public static bool IsOnDisplayNotRing(IRouteState state)
    {
      bool flag = false;
      if (state != null && state.State.HasValue)
      {
        switch (state.State.Value)
        {
          case ECallState.MAKE_CALL:
          case ECallState.ECHO:
          case ECallState.PROCEEDING:
          case ECallState.ALERTING:
          case ECallState.CONNECT:
          case ECallState.DISCONNECT:
          case ECallState.THREE_PTY:
            flag = true;
            break;
        }
      }
      return flag;
    }
  }
}
