using System;

namespace QualaZo.View.ViewApi
{
    //GUI Interface for user interface controls
    public interface IUIControl
    {
        /// <summary>
        /// LockState blocks or unblocks the control; RestoreState brings back its previous state.
        /// </summary>
        void RestoreState();
        void LockState(Boolean block);
    }
}
