/*
 * Holds a Number and a Comment string and raises PropertyChanged with the property's name each
 * time either setter runs, even when the value is unchanged. The event's add and remove accessors
 * update the backing delegate with a compare-and-swap loop, so handlers subscribed from different
 * threads at the same time are not lost.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace QualaZo.Controller.ViewController
{
  internal class MultiElement : IMultiElement, INotifyPropertyChanged
  {
    private PropertyChangedEventHandler PropertyChangedEvent;
    private string number = null;
    private string comment = null;

    public string Number
    {
      get
      {
        return this.number;
      }
      set
      {
        this.number = value;
        this.RisePropertyChanged("Number");
      }
    }

    public string Comment
    {
      get
      {
        return this.comment;
      }
      set
      {
        this.comment = value;
        this.RisePropertyChanged("Comment");
      }
    }

    public event PropertyChangedEventHandler PropertyChanged
    {
      add
      {
        PropertyChangedEventHandler current = this.PropertyChangedEvent;
        PropertyChangedEventHandler previous;
        // Combine onto the snapshot and publish it only if the field still holds that snapshot. If
        // another thread changed the field, CompareExchange returns the newer value and the loop
        // retries with it.
        do
        {
          previous = current;
          PropertyChangedEventHandler combined = (PropertyChangedEventHandler) Delegate.Combine((Delegate) previous, (Delegate) value);
          current = Interlocked.CompareExchange(ref this.PropertyChangedEvent, combined, previous);
        }
        while (current != previous);
      }
      remove
      {
        PropertyChangedEventHandler current = this.PropertyChangedEvent;
        PropertyChangedEventHandler previous;
        // This is the same retry loop as in add. Removing a handler that is not subscribed leaves
        // the list unchanged.
        do
        {
          previous = current;
          PropertyChangedEventHandler reduced = (PropertyChangedEventHandler) Delegate.Remove((Delegate) previous, (Delegate) value);
          current = Interlocked.CompareExchange(ref this.PropertyChangedEvent, reduced, previous);
        }
        while (current != previous);
      }
    }

    private void RisePropertyChanged(string propertyName)
    {
      // With no subscribers the field is null and nothing is raised.
      if (this.PropertyChangedEvent == null)
        return;
      this.PropertyChangedEvent((object) this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
