/*
 * A callback pair reporting a Contact added to or removed from a parent Group.
 */
using SeldaRix.Data;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{

    public interface ICBAddAndRemoveObserver
    {
        void DoOnContactButtonAdded(Group parent, Contact cb);
        void DoOnContactButtonRemoved(Group parent, Contact cb);
    }
}
