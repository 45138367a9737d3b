namespace QualaZo.Controller.ViewController.RoutesCollectionFilters
{
  using System.Collections.ObjectModel;

  /// <summary>
  /// The queue's slot list: a slot is overwritten in place, so the list keeps its length.
  /// </summary>
  internal class ObservableCollectionEx<T> : ObservableCollection<T>
  {
    public void OverrideItem(int index, T item)
    {
      this[index] = item;
    }
  }
}
