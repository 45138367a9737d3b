/*
 * Multi-selection entry with read-only Number and Comment that raises PropertyChanged.
 */
using System.ComponentModel;


namespace QualaZo.Controller.ViewController
{
    public interface IMultiElement:INotifyPropertyChanged
    {
        string Number { get;}
        string Comment { get; }
    
    }
}
