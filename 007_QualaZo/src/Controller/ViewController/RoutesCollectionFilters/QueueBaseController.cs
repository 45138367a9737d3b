namespace QualaZo.Controller.ViewController.RoutesCollectionFilters
{
  using System.Collections.ObjectModel;
  using System.Linq;
  using QualaZo.Model.CallsState;
  using QualaZo.Model.ModelApi.CallsState;

  /// <summary>
  /// Generic queue class
  /// </summary>
  internal abstract class QueueBaseController
  {
    /// <summary>
    /// The minimal index where we should look for queue for long waiting call objects
    /// </summary>
    protected const int MINIMUM_INDEX = 0;

    /// <summary>
    /// Gets the list of elements in the collection.
    /// </summary>
    /// <value>
    /// List of the elements.
    /// </value>
    public ObservableCollection<IRouteState> List
    {
      get
      {
        return this.RouteCollection;
      }
    }

    /// <summary>
    /// Inserts the argument value to a specified index.
    /// </summary>
    /// <param name="r">The value to insert into the collection.</param>
    /// <param name="index">The index to insert.</param>
    protected abstract void InsertPrimitive(IRouteState r, int index);

    /// <summary>
    /// Removes value from the collection.
    /// </summary>
    /// <param name="r">The value to remove.</param>
    /// <param name="permament">if set to <c>true</c> [permament].</param>
    /// <returns>Return true if remove operation finished succesfully.</returns>
    protected abstract bool RemovePrimitive(IRouteState r, bool permament);

    /// <summary>
    /// Gets the call object which waiting longest.
    /// </summary>
    /// <returns>Call object which waiting longest or null if such object don't exist.</returns>
    protected abstract IRouteState GetRouteLongWaiting();

    /// <summary>
    /// Collection of the calls
    /// </summary>
    protected ObservableCollectionEx<IRouteState> RouteCollection = new ObservableCollectionEx<IRouteState>();

    /// <summary>
    /// Removes the specified call reference.
    /// </summary>
    /// <param name="r">The call object.</param>
    public void Remove(IRouteState r)
    {
      if (r != null)
      {
        this.RemovePrimitive(r, true);
      }
    }

    /// <summary>
    /// Puts the object on free index.
    /// </summary>
    /// <param name="i">The position.</param>
    /// <param name="tmpObj">The TMP object.</param>
    /// <returns>Return true if free index was found.</returns>
    protected bool PutOnFreeIndex(int i, ref IRouteState tmpObj)
    {
      bool finished = false;
      if (tmpObj != null)
      {
        // Inserting into a slot that holds a real call pushes that call out, and it is carried on
        // as the next item to place; the chain stops at the first empty placeholder or at the end
        // of the list.
        if (i < this.RouteCollection.Count)
        {
          IRouteState tmp = this.RouteCollection.ElementAt(i);

          this.InsertPrimitive(tmpObj, i);

          // The displaced element is kept in the collection here, so the caller must decide
          // whether it is removed or moved.
          if (!tmp.IsNormalField)
          {
            finished = true;
            tmpObj = null;
          }
          else
          {
            tmpObj = tmp;
          }
        }
        else
        {
          // Past the end, the item is simply appended, so a placement at or beyond Count always
          // finishes.
          this.InsertPrimitive(tmpObj, i);
          tmpObj = null;
          finished = true;
        }
      }

      return finished;
    }

    /// <summary>
    /// Finds the call object index.
    /// </summary>
    /// <param name="cr">The object id.</param>
    /// <returns>Return -1 if fail, otherwise index</returns>
    protected int FindIndex(uint cr)
    {
      int index = -1;
      bool found = false;

      for (int i = 0; i < this.RouteCollection.Count && !found; ++i)
      {
        uint? callRef = this.RouteCollection.ElementAt(i).CallRef;
        // The null check is redundant after the equality test, because a null callRef never equals
        // cr.
        if ((callRef == cr) && callRef != null)
        {
          found = true;
          index = i;
        }
      }

      return index;
    }

    /// <summary>
    /// Gets the first free index.
    /// </summary>
    /// <returns>Index of free position or -1 if fail.</returns>
    protected int GetFirstFreeIndex()
    {
      int index = -1;
      bool found = false;

      for (int i = 0; i < this.RouteCollection.Count && !found; ++i)
      {
        if (!this.RouteCollection.ElementAt(i).IsNormalField)
        {
          found = true;
          index = i;
        }
      }

      return index;
    }

    /// <summary>
    /// Gets the free index.
    /// </summary>
    /// <param name="cr">The call object id.</param>
    /// <returns>Index where element can be stored.</returns>
    protected int GetIndex(uint? cr)
    {
      int index = -1;
      bool found = false;

      if (cr.HasValue)
      {
        index = this.FindIndex(cr.Value);
        if (index != -1)
        {
          found = true;
        }
      }

      if (!found)
      {
        // If the call reference is unknown or null, the first empty placeholder is used, and -1 is
        // returned when none exists, so callers must check for -1.
        index = this.GetFirstFreeIndex();
        found = true;
      }

      return index;
    }

    /// <summary>
    /// Generates the empty list.
    /// </summary>
    /// <param name="size">The size.</param>
    protected void GenerateEmptyList(int size)
    {
      for (int i = 0; i < size; i++)
      {
        // Placeholders are new RouteState objects, which count as empty slots by their
        // IsNormalField value.
        this.InsertPrimitive(this.GetGhostPrymitive(), i);
      }
    }

    /// <summary>
    /// Gets the ghost prymitive.
    /// </summary>
    /// <returns>Return RouteState object.</returns>
    protected RouteState GetGhostPrymitive()
    {
      return new RouteState();
    }

    /// <summary>
    /// Sweeps if visible queue contains not-normal field.
    /// </summary>
    /// <param name="visibleCount">The number of visible content.</param>
    protected void Sweep(int visibleCount)
    {
      int index = this.GetFirstFreeIndex();
      // The comparison is <=, so an empty slot exactly at visibleCount, just past the visible
      // range, also triggers the swap.
      if (index <= visibleCount && index > -1)
      {
        IRouteState rss = this.GetRouteLongWaiting();
        if (rss != null)
        {
          // The longest waiting call's old slot is filled with a new placeholder before the call
          // moves into the empty slot, which keeps the collection length unchanged.
          int indexRsp = this.RouteCollection.IndexOf(rss);

          RouteState rsp = this.GetGhostPrymitive();

          this.RouteCollection.OverrideItem(indexRsp, rsp);
          this.RouteCollection.OverrideItem(index, rss);
        }
      }
    }
  }
}
