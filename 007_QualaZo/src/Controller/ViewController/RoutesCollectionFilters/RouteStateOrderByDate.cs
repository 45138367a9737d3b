/*
 * Orders route states with VIP initiators first, then those whose IsNormalField is true, then by
 * ascending StartPoint. If either argument is not an IRouteState, the two are reported as equal.
 */
using QualaZo.Model.ModelApi.CallsState;
using System.Collections;

namespace QualaZo.Controller.ViewController.RoutesCollectionFilters
{
  internal class RouteStateOrderByDate : IComparer
  {
    public int Compare(object x, object y)
    {
      int index = 0;
      IRouteState irouteState1 = x as IRouteState;
      IRouteState irouteState2 = y as IRouteState;
      if (irouteState1 != null && irouteState2 != null)
      {
        bool flag1 = !this.GetVipValue(irouteState1);
        bool flag2 = !this.GetVipValue(irouteState2);
        bool flag3 = !irouteState1.IsNormalField;
        bool flag4 = !irouteState2.IsNormalField;
        bool flag5 = true;
        if (flag3 != flag4)
        {
          index = flag3.CompareTo(flag4);
          if (index != 0)
            flag5 = false;
        }
        // This runs after the IsNormalField test and overwrites its result, so VIP rank wins. For
        // example, if x is VIP but not normal and y is normal but not VIP, flag1 is false and
        // flag2 is true, which gives -1 and puts x first.
        if (flag1 != flag2)
        {
          index = flag1.CompareTo(flag2);
          if (index != 0)
            flag5 = false;
        }
        if (flag5)
          index = irouteState1.StartPoint.CompareTo(irouteState2.StartPoint);
      }
      return index;
    }

    /// <summary>
    /// A null state or missing initiator counts as not VIP.
    /// </summary>
    private bool GetVipValue(IRouteState s)
    {
      bool flag = false;
      if (s != null && s.Initiator != null)
        flag = s.Initiator.VIP;
      return flag;
    }
  }
}
