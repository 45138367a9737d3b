/*
 * Base for list items that hold a PeldavexContactPosition and report property changes through
 * INotifyPropertyChanged, so setting PeldavexPosition sends a change notice for that property.
 */
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using System.ComponentModel;

namespace QualaZo.QualaZo_II.Tools
{
    public abstract class VirtualizingDesktopItem : INotifyPropertyChanged
    {
        private PeldavexContactPosition _PeldavexPosition;
        public PeldavexContactPosition PeldavexPosition
        {
            get { return _PeldavexPosition; }
            set { _PeldavexPosition = value; RaisePropertyChanged("PeldavexPosition"); }
        }

        public virtual event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            // With no handler attached the notice is skipped, so raising it with no subscribers
            // does nothing.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
