/*
 * Lays out desktop tiles on a grid of fixed-size cells, creates containers only for tiles near the
 * viewport, and lets users move tiles by drag and drop. OnItemsChanged records each item in
 * MatrixDataList and calls SetPosition, which claims a cell in _matrix and relocates an item whose
 * cell is taken. MeasureOverride asks GetVisibleRange for a span of the y-then-x sorted tracking
 * list and realizes those items; ArrangeOverride places each child at its cell. Scrolling is
 * vertical only: SetVerticalOffset moves a render translation and re-measures, and
 * UpdateScrollInfo derives the extent from the largest row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

using System.Windows.Documents;
namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Places each tile at the cell in its PeldavexPosition and creates containers only for the
    /// visible range. _matrix records which item occupies each cell, and MatrixDataList maps item
    /// indexes to cells.
    /// </summary>
    class VirtualizingDesktop : VirtualizingPanel, IScrollInfo
    {
        /// <summary>
        /// Receives each sorted-list position that MeasureOverride realizes.
        /// </summary>
        List<int> MatrixDataVisible = new List<int>();
        /// <summary>
        /// One entry per tracked item, kept in insertion order; code that needs row order sorts a
        /// copy by y then x.
        /// </summary>
        List<MatrixData> MatrixDataList = new List<MatrixData>();
        /// <summary>
        /// indeks is the item's position in the source collection, x and y are its cell, and hash
        /// is the item's GetHashCode, which serves as its identity when entries are matched to
        /// items.
        /// </summary>
        class MatrixData
        {
            public int indeks;
            public int x;
            public int y;
            public int hash;
        }


        /// <summary>
        /// Occupancy grid indexed [row, column]; a cell holds the hash of the item placed there, or
        /// null. It starts with no cells and grows through ResizeArray in SetPosition.
        /// </summary>
        Nullable<int>[,] _matrix = new Nullable<int>[0, 0];

        public VirtualizingDesktop()
        {
            // Field initializers run before the constructor body, so _trans already exists here;
            // SetVerticalOffset scrolls by changing its Y.
            RenderTransform = _trans;
            MinHeight = 0;
            MinWidth =0;
        }
        void VirtualizingDesktop_DragOver(object sender, DragEventArgs e)
        {
           
        }
        /// <summary>
        /// Moves the dragged tile to the cell under the drop point; if another tile holds that
        /// cell, the two tiles swap places.
        /// </summary>
        void VirtualizingDesktop_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("VirtualizingDesktopItem"))
            {

                ItemsControl ic = ItemsControl.GetItemsOwner(this);
                IList items = GetList(ic.Items.SourceCollection);
                VirtualizingDesktopItem vd = e.Data.GetData("VirtualizingDesktopItem") as VirtualizingDesktopItem;

                Size availableSize = new Size(ScrollOwner.ActualWidth, ScrollOwner.ActualHeight);

                int yLiczbaWierszy = CalculateChildrenPerRow(availableSize);
                int newx = 0;
                int newy = 0;

                Point position = e.GetPosition(this);

                // Integer division by the cell size picks the cell: with 200 by 200 cells, a drop
                // at (650, 420) gives column 3, row 2.
                newx = (int)(position.X / ChildWidth);
                newy = (int)(position.Y / ChildHeight);
                // Drops to the right of the last whole column are ignored.
                if (newx >= yLiczbaWierszy) return;


                // First is the entry at the target cell and second is the entry at the dragged
                // tile's current cell; the drop is applied only when second is found.
                MatrixData vmatrixDataItemFirst = MatrixDataList.Where(p => p.x == newx && p.y == newy).FirstOrDefault();
                MatrixData vmatrixDataItemSecond = MatrixDataList.Where(p => p.x == vd.PeldavexPosition.X && p.y == vd.PeldavexPosition.Y).FirstOrDefault();

                if (vmatrixDataItemSecond != null)
                {
                    if (vmatrixDataItemFirst != null)
                    {
                        VirtualizingDesktopItem v1 = items[vmatrixDataItemFirst.indeks] as VirtualizingDesktopItem;
                        // The target cell and the old cell are both cleared before either
                        // SetPosition call, so neither tile finds its new cell held by the other
                        // and gets relocated.
                        if (_matrix[vmatrixDataItemFirst.y, vmatrixDataItemFirst.x].HasValue)
                            _matrix[vmatrixDataItemFirst.y, vmatrixDataItemFirst.x] = null;
                        // The displaced tile takes the dragged tile's old coordinates, both on its
                        // item and in its tracking entry.
                        v1.PeldavexPosition.X = vd.PeldavexPosition.X;
                        v1.PeldavexPosition.Y = vd.PeldavexPosition.Y;

                        vmatrixDataItemFirst.x = vd.PeldavexPosition.X;
                        vmatrixDataItemFirst.y = vd.PeldavexPosition.Y;
                    }
                    VirtualizingDesktopItem v2 = items[vmatrixDataItemSecond.indeks] as VirtualizingDesktopItem;
                    if (_matrix[vd.PeldavexPosition.Y, vd.PeldavexPosition.X].HasValue)
                        _matrix[vd.PeldavexPosition.Y, vd.PeldavexPosition.X] = null;

                    vd.PeldavexPosition.X = newx;
                    vd.PeldavexPosition.Y = newy;
                    vmatrixDataItemSecond.x = newx;
                    vmatrixDataItemSecond.y = newy;
                    // SetPosition claims the cells in _matrix again: first the dragged tile's new
                    // cell, then the displaced tile's old one.
                    SetPosition(v2, new Size(ScrollOwner.ActualWidth, ScrollOwner.ActualHeight)); ;
                    if (vmatrixDataItemFirst != null)
                    {
                        VirtualizingDesktopItem v1 = items[vmatrixDataItemFirst.indeks] as VirtualizingDesktopItem;
                        SetPosition(v1, new Size(ScrollOwner.ActualWidth, ScrollOwner.ActualHeight));
                    }

                    this.InvalidateVisual();


                }
            }
        }
        void VirtualizingDesktop_DragEnter(object sender, DragEventArgs e)
        {
            // Refuses drags that carry no VirtualizingDesktopItem payload, and drags whose source
            // is the handler's sender.
            if (!e.Data.GetDataPresent("VirtualizingDesktopItem") ||
                sender == e.Source)
            {
                e.Effects = DragDropEffects.None;
            }
        }
        void VirtualizingDesktop_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
           

        }


        public double ChildWidth
        {
            get { return (double)GetValue(ChildWidthProperty); }
            set { SetValue(ChildWidthProperty, value); }

        }
        public double ChildHeight
        {
            get { return (double)GetValue(ChildHeightProperty); }
            set { SetValue(ChildHeightProperty, value); }

        }
        /// <summary>
        /// Registered as attached with a default of 200. AffectsMeasure and AffectsArrange make a
        /// size change rerun layout, and every cell, column-count and offset computation divides or
        /// multiplies by these sizes.
        /// </summary>
        public static readonly DependencyProperty ChildWidthProperty = DependencyProperty.RegisterAttached("ChildWidth",
        typeof(double), typeof(VirtualizingDesktop),
        new FrameworkPropertyMetadata((double)200,
        FrameworkPropertyMetadataOptions.AffectsMeasure |
        FrameworkPropertyMetadataOptions.AffectsArrange));


        public static readonly DependencyProperty ChildHeightProperty = DependencyProperty.RegisterAttached("ChildHeight",
        typeof(double), typeof(VirtualizingDesktop),
        new FrameworkPropertyMetadata((double)200,
        FrameworkPropertyMetadataOptions.AffectsMeasure |
        FrameworkPropertyMetadataOptions.AffectsArrange));


        private ScrollViewer _owner;
        #region Layout


        /// <summary>
        /// Realizes containers for the visible span only. The span is given as positions in the
        /// y-then-x sorted tracking list, the same order GetVisibleRange uses, and each position is
        /// mapped back to a source index through indeks before the generator is asked for it.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            
            UpdateScrollInfo(availableSize);

            int firstVisibleItemIndex, lastVisibleItemIndex;
            GetVisibleRange(out firstVisibleItemIndex, out lastVisibleItemIndex);

            UIElementCollection children = InternalChildren;

            IItemContainerGenerator generator = this.ItemContainerGenerator;
            var vismatrixDataList = this.MatrixDataList.OrderBy(p => p.y).ThenBy(p => p.x).ToList();
            // -1 means GetVisibleRange found no tracked items, so nothing is realized.
            if (firstVisibleItemIndex > -1)
            {

                for (int itemIndex = firstVisibleItemIndex; itemIndex <= lastVisibleItemIndex; itemIndex++)
                {
                    GeneratorPosition childGeneratorPos = generator.GeneratorPositionFromIndex(vismatrixDataList[itemIndex].indeks);
                    MatrixDataVisible.Add(itemIndex);


                    // Find the place in our child list where the child should be added
                    // If the index is 0, this child goes before all the other children
                    // If index != 0, this child goes after the child corresponding to 
                    // the previous indexs
                    int visualIndex = (childGeneratorPos.Offset == 0) ? childGeneratorPos.Index : childGeneratorPos.Index + 1;

                    using (generator.StartAt(childGeneratorPos, GeneratorDirection.Forward, true))
                    {
                        bool newlyRealized;
                        
                        // Get or create the child
                        UIElement child = generator.GenerateNext(out newlyRealized) as UIElement;


                        if (newlyRealized)
                        {
                            if (visualIndex >= children.Count)
                            {
                                AddInternalChild(child);
                            }
                            else
                            {
                                InsertInternalChild(visualIndex, child);
                            }
                            generator.PrepareItemContainer(child);
                        }
                        else
                        {

                            // The child has already been created, let's be sure it's in the right spot
                            Debug.Assert(child == children[visualIndex], "Wrong child was generated");
                        }


                        // Measurements will depend on layout algorithm
                        child.Measure(GetChildSize());
                    }
                }
            }
            // The panel reports the whole offered size as its desired size.
            return availableSize;
        }

        /// <summary>
        /// Turns each child's position among the realized children into its item index through the
        /// generator and hands it to ArrangeChild.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            IItemContainerGenerator generator = this.ItemContainerGenerator;
            UpdateScrollInfo(finalSize);

            for (int childrenIndex = 0; childrenIndex < this.Children.Count; childrenIndex++)
            {
                UIElement child = this.Children[childrenIndex] as UIElement;
                int itemIndex = generator.IndexFromGeneratorPosition(new GeneratorPosition(childrenIndex, 0));
                ArrangeChild(itemIndex, child, finalSize);
            }
            UpdateScrollInfo(finalSize);

            return finalSize;
        }


        private void CleanUpItems(int minDesiredGenerated, int maxDesiredGenerated)
        {
        }

        #endregion
        #region Event handling


        /// <summary>
        /// Keeps MatrixDataList and _matrix in step with the items: Add and Reset place new items
        /// and subscribe to their PropertyChanged, and Remove prunes.
        /// </summary>
        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {

          
            ItemsControl ic = ItemsControl.GetItemsOwner(this);
            IList items = GetList(ic.Items.SourceCollection);

            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    // The realized containers in the affected range are removed; a Remove also
                    // frees the removed item's cell and tracking entry and renumbers the rest.
                    RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                    if (args.Action == NotifyCollectionChangedAction.Remove)
                        PruneRemovedItems(ic.Items);
                    break;
                case NotifyCollectionChangedAction.Add:
                    {
                        
                        // The last item of the source list is taken as the added one.
                        VirtualizingDesktopItem vd = items[items.Count - 1] as VirtualizingDesktopItem;
                        int hasha = items[items.Count - 1].GetHashCode();
                        // An item whose hash is already tracked is neither placed nor subscribed
                        // again.
                        MatrixData vmatrixDataItem = MatrixDataList.Where(p => p.hash.Equals(hasha)).FirstOrDefault();
                        if (vmatrixDataItem == null)
                        {
                            SetPosition(vd, new Size(ScrollOwner.ActualWidth, ScrollOwner.ActualHeight));
                            vd.PropertyChanged += new PropertyChangedEventHandler(v_PropertyChanged);
                            MatrixDataList.Add(new MatrixData() { indeks = items.Count - 1, x = vd.PeldavexPosition.X, y = vd.PeldavexPosition.Y, hash = hasha });
                        }


                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    {
                        // Reset rebuilds everything in item order, so earlier items keep their
                        // saved cells, and a later item that wants a taken cell is moved by
                        // SetPosition to the first free one.
                        MatrixDataList.Clear();
                        _matrix = new Nullable<int>[0, 0];
                      
                        for (int i = 0; i < ic.Items.Count; i++)
                        {
                            VirtualizingDesktopItem vd = ic.Items[i] as VirtualizingDesktopItem;
                            int hasha = ic.Items[i].GetHashCode();
                            MatrixData vmatrixDataItem = MatrixDataList.Where(p => p.hash.Equals(hasha)).FirstOrDefault();
                            if (vmatrixDataItem == null)
                            {
                                SetPosition(vd, new Size(ScrollOwner.ActualWidth, ScrollOwner.ActualHeight));
                                vd.PropertyChanged += new PropertyChangedEventHandler(v_PropertyChanged);
                                MatrixDataList.Add(new MatrixData() { indeks = i, x = vd.PeldavexPosition.X, y = vd.PeldavexPosition.Y, hash = hasha });
                            }
                        }
                    }
                    break;

            }
        }
        /// <summary>
        /// Drops tracking entries whose hash no current item has, freeing their cells when those
        /// lie inside the grid. It then renumbers indeks from each remaining hash's position in
        /// items; with duplicate hashes, IndexOf returns the first match.
        /// </summary>
        private void PruneRemovedItems(IList items)
        {
            List<int> hashes = items.Cast<object>().Select(o => o.GetHashCode()).ToList();
            foreach (MatrixData md in MatrixDataList.Where(p => !hashes.Contains(p.hash)).ToList())
            {
                if (md.y < _matrix.GetLength(0) && md.x < _matrix.GetLength(1))
                    _matrix[md.y, md.x] = null;
                MatrixDataList.Remove(md);
            }
            foreach (MatrixData md in MatrixDataList)
                md.indeks = hashes.IndexOf(md.hash);
        }
        void v_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
           
            ItemsControl ic = ItemsControl.GetItemsOwner(this);
            int indeks = ic.Items.IndexOf(sender);
            
        }
        /// <summary>
        /// Claims a cell for Item in _matrix, moving Item when needed, and writes the final cell
        /// back to its PeldavexPosition.
        /// </summary>
        private void SetPosition(VirtualizingDesktopItem Item, Size finalSize)
        {
            int liczbakolumn = CalculateChildrenPerRow(finalSize);
            // When the grid has fewer columns than fit in a row, it is widened to liczbakolumn + 1
            // columns and keeps its rows.
            if (_matrix.GetLength(1) < liczbakolumn)
            {
                _matrix = ResizeArray(_matrix, _matrix.GetLength(0), liczbakolumn + 1);
            }
            // An item whose column lies past the last column, for example after the window
            // narrowed, gives up its old cell and is moved to column 0 of its row before the
            // checks below.
            if (Item.PeldavexPosition.X > liczbakolumn - 1)
            {
                if (Item.PeldavexPosition.X < _matrix.GetLength(1) &&
                    Item.PeldavexPosition.Y < _matrix.GetLength(0))
                    _matrix[Item.PeldavexPosition.Y, Item.PeldavexPosition.X] = null;
                Item.PeldavexPosition.X = 0;
            }
            // Example with 4 columns and a grid with no cells: the first item at (0,0) falls to
            // the else branch, which grows the grid to 1 by 4 and claims (0,0). A second item also
            // at (0,0) finds that cell taken, and the scan gives it column 1 of row 0.
            if (_matrix != null && _matrix.GetLength(0) > Item.PeldavexPosition.Y && _matrix.GetLength(1) > Item.PeldavexPosition.X)
            {
                if (!_matrix[Item.PeldavexPosition.Y, Item.PeldavexPosition.X].HasValue)
                    _matrix[Item.PeldavexPosition.Y, Item.PeldavexPosition.X] = Item.GetHashCode();
                else if (_matrix[Item.PeldavexPosition.Y, Item.PeldavexPosition.X].Value != Item.GetHashCode()) //sprawdz czy zajęte w przeciwnym wypadku szukaj nowego miejsca
                {
                    bool found = false;

                    // Scans rows top to bottom and columns left to right for the first empty cell.
                    for (int y = 0; y < _matrix.GetLength(0); y++)
                    {
                        for (int x = 0; x < liczbakolumn; x++)
                        {
                            if (!_matrix[y, x].HasValue)
                            {
                                Item.PeldavexPosition.X = x;
                                Item.PeldavexPosition.Y = y;
                                _matrix[y, x] = Item.GetHashCode();
                                found = true;
                                break;
                            }
                        }
                        if (found) break;

                    }
                    // When no cell is free, a new row is appended and the item goes to column 0 of
                    // that row.
                    if (!found)
                    {
                        _matrix = ResizeArray(_matrix, _matrix.GetLength(0) + 1, Math.Max(liczbakolumn, _matrix.GetLength(1)));
                        Item.PeldavexPosition.Y = _matrix.GetLength(0) - 1;
                        Item.PeldavexPosition.X = 0;
                        _matrix[Item.PeldavexPosition.Y, Item.PeldavexPosition.X] = Item.GetHashCode();

                    }

                }
            }
            else
            {
                // Reached when the item's row lies below the grid; the grid grows to Y + 1 rows
                // with liczbakolumn columns before the cell is claimed.
                if (!(_matrix.GetLength(0) > Item.PeldavexPosition.Y)) //w przeciwnym wypadku tworz nowy wiersz
                {
                    _matrix = ResizeArray(_matrix, Item.PeldavexPosition.Y + 1, liczbakolumn);
                }

                _matrix[Item.PeldavexPosition.Y, Item.PeldavexPosition.X] = Item.GetHashCode();
            }


        }

        #endregion
        #region Helper methods
        /// <summary>
        /// Unwraps an ICollectionView to its source; returns null when the collection is not an
        /// IList.
        /// </summary>
        private IList GetList(IEnumerable enumerable)
        {
            if (enumerable is ICollectionView)
                return (enumerable as ICollectionView).SourceCollection as IList;
            else if (enumerable != null)
                return enumerable as IList;
            else
                return null;
        }
        /// <summary>
        /// Both outputs are positions in the y-then-x sorted tracking list, not item indexes, and
        /// both are -1 when nothing is tracked.
        /// </summary>
        private void GetVisibleRange(out int firstVisibleItemIndex, out int lastVisibleItemIndex)
        {


            // FirstPos first holds the top visible row: with ChildHeight 200 and an offset of 450
            // it is 2. The loop then replaces it with the first sorted position whose row is at
            // least that.
            double FirstPos = Math.Floor(_offset.Y / ChildHeight);
            var vismatrixDataList = this.MatrixDataList.OrderBy(p => p.y).ThenBy(p => p.x).ToList();

            //policz pierwszy wiersz
           
            double firstrow = Double.NegativeInfinity;
            for (int i = 0; i < vismatrixDataList.Count; i++)
            {
                firstrow = Math.Max(firstrow,vismatrixDataList[i].y);
                if (firstrow >= FirstPos)
                {
                    FirstPos = i;
                    break;
                }
            }
            if (firstrow == Double.NegativeInfinity) {
                firstVisibleItemIndex= -1;
                lastVisibleItemIndex = -1;
                return;
            }
             firstVisibleItemIndex= (int)FirstPos;

             ItemsControl ic = ItemsControl.GetItemsOwner(this);
            double lastrow = Double.NegativeInfinity;
            
            // LastPos is the number of whole cells in the viewport, and two more rows are added
            // beyond it. With 4 columns and 3 rows visible, starting at position 8, LastPosValue
            // is 8 + 12 + 8 = 28, capped at the last tracked position.
            int LastPos = CalculateChildrenPerColumn(_viewport)* CalculateChildrenPerRow(_viewport);
            int LastPosValue = firstVisibleItemIndex + LastPos + (2* CalculateChildrenPerRow(_viewport));
            
            if (LastPosValue >= MatrixDataList.Count)
                LastPosValue = MatrixDataList.Count-1;
            
              lastVisibleItemIndex= firstVisibleItemIndex;
            for (int i = LastPosValue; i >=0 ; i--)
            {
                lastrow = Math.Min(lastrow, vismatrixDataList[i].y);
                if (lastrow <= firstVisibleItemIndex + LastPos)
                {
                    LastPos = i;
                    break;
                }
            }
             lastVisibleItemIndex=LastPos;



            Debug.WriteLine("ilosc obiektow  = " + (lastVisibleItemIndex - firstVisibleItemIndex).ToString());

            int itemCount = ic.HasItems ? ic.Items.Count : 0;
            // Keeps the end inside the item count, because MeasureOverride indexes the sorted list
            // with it.
            if (lastVisibleItemIndex >= itemCount)
                lastVisibleItemIndex = itemCount - 1;
            
          
        }
     



        
        /// <summary>
        /// Every realized child is measured at exactly one cell.
        /// </summary>
        private Size GetChildSize()
        {
            double childHeight = this.ChildHeight;
            double childWidth = this.ChildWidth;
            return new Size(childWidth, childHeight);
        }

   
        /// <summary>
        /// Items bound to a VirtualizingDesktopItem go to their PeldavexPosition cell. Other children
        /// flow row-major from itemIndex, so with 4 per row index 9 lands in row 2, column 1.
        /// </summary>
        private void ArrangeChild(int itemIndex, UIElement child, Size finalSize)
        {

            int childrenperrow = CalculateChildrenPerRow(finalSize);

            int row = itemIndex / childrenperrow;
            int column = itemIndex % childrenperrow;

            if ((child as FrameworkElement).DataContext is VirtualizingDesktopItem)
            {
                VirtualizingDesktopItem vd = (child as FrameworkElement).DataContext as VirtualizingDesktopItem;
                child.Arrange(new Rect(vd.PeldavexPosition.X * ChildWidth, vd.PeldavexPosition.Y * ChildHeight, ChildWidth, ChildHeight));
            }
            else
            {
                child.Arrange(new Rect(column * ChildWidth, row * ChildHeight, ChildWidth, ChildHeight));
            }
        }
        /// <summary>
        /// Returns a new array of x rows by y columns holding the overlap with original. Array.Copy
        /// addresses a two-dimensional array by its flattened row-major index, so each row is
        /// copied on its own: growing 2 by 3 to 3 by 5 copies row 1 from offset 3 to offset 5,
        /// three elements long.
        /// </summary>
        protected T[,] ResizeArray<T>(T[,] original, int x, int y)
        {
            var newArray = new T[x, y];
            int minX = Math.Min(original.GetLength(0), newArray.GetLength(0));
            int minY = Math.Min(original.GetLength(1), newArray.GetLength(1));

            for (int i = 0; i < minX; ++i)
                Array.Copy(original, i * original.GetLength(1), newArray, i * newArray.GetLength(1), minY);
            return newArray;
        }
        /// <summary>
        /// With infinite width the count falls back to the number of realized children. Otherwise
        /// it is the number of whole cells that fit, at least 1: 850 wide with 200-wide cells gives
        /// 4.
        /// </summary>
        private int CalculateChildrenPerRow(Size availableSize)
        {
            // Figure out how many children fit on each row
            int childrenPerRow;
            if (availableSize.Width == Double.PositiveInfinity)
                childrenPerRow = this.Children.Count;
            else
                childrenPerRow = Math.Max(1, (int)Math.Floor(availableSize.Width / ChildWidth));


            return childrenPerRow;
        }

        /// <summary>
        /// Same rule applied vertically, using ChildHeight.
        /// </summary>
        private int CalculateChildrenPerColumn(Size availableSize)
        {
            int childrenPerColumn;
            if (availableSize.Height == Double.PositiveInfinity)
                childrenPerColumn = this.Children.Count;
            else
                childrenPerColumn = Math.Max(1, (int)Math.Floor(availableSize.Height / ChildHeight));

            return childrenPerColumn;
        }
        /// <summary>
        /// The extent is the column count times ChildWidth, by the largest item row plus two times
        /// ChildHeight: a largest Y of 5 with 200-high cells gives 1400. The viewport takes the
        /// size passed in. ScrollOwner is told when either one changes, so the scroll bars follow.
        /// </summary>
        private void UpdateScrollInfo(Size availableSize)
        {

            Size extent = new Size(0, 0);
            ItemsControl ic = ItemsControl.GetItemsOwner(this);
            if (ic.Items.Count > 0)
            {
                IList items = GetList(ic.Items.SourceCollection);
                VirtualizingDesktopItem vd = ic.Items[ic.Items.Count - 1] as VirtualizingDesktopItem;

                int liczbakolumn = CalculateChildrenPerRow(availableSize);
                 extent = new Size(liczbakolumn * ChildWidth, (GetMaximumY()* ChildHeight) + (2 * ChildHeight));

              

            }

            if (extent.Height < _viewport.Height)
            {
                
            }
            if (extent != _extent)
            {
                this._extent = extent;
                if (ScrollOwner != null)
                    ScrollOwner.InvalidateScrollInfo();

            }


            if (availableSize != _viewport)
            {
                this._viewport = availableSize;

                if (ScrollOwner != null)
                    ScrollOwner.InvalidateScrollInfo();
            }


        }
        /// <summary>
        /// The foreach casts every source item to VirtualizingDesktopItem, so the source must hold
        /// only those. Items without a PeldavexPosition are skipped, and 0 is returned when none
        /// qualify.
        /// </summary>
        public double GetMaximumY()
        {

            ItemsControl ic = ItemsControl.GetItemsOwner(this);
            IList items = GetList(ic.Items.SourceCollection);

            double maxcols = 0;
           
            foreach (VirtualizingDesktopItem vd in items)
            {
                if(vd.PeldavexPosition != null)
                maxcols = Math.Max(maxcols, vd.PeldavexPosition.Y);
            }
            return maxcols;

        }
        #endregion
        #region IScrollInfo


        /// <summary>
        /// When none is assigned, the getter creates a ScrollViewer, so it never returns null.
        /// Assigning a viewer enables dropping on it and attaches the drag handlers, which is how
        /// drag and drop reaches this panel.
        /// </summary>
        public ScrollViewer ScrollOwner
        {
            get
            {
                if (_owner == null)
                    _owner = new ScrollViewer();
                return _owner;
            }
            set
            {

                _owner = value;
                if (value != null)
                {
                    _owner.AllowDrop = true;
                    _owner.Drop += new DragEventHandler(VirtualizingDesktop_Drop);
                    _owner.DragEnter += new DragEventHandler(VirtualizingDesktop_DragEnter);
                    _owner.DragOver += new DragEventHandler(VirtualizingDesktop_DragOver);
                }
               

                ItemsControl ic = ItemsControl.GetItemsOwner(this);
                if (ic != null)
                {
                  
                }
            }
        }

        private bool _canHScroll = false;
        public bool CanHorizontallyScroll { get { return _canHScroll; } set { _canHScroll = value; } }
        private bool _canVScroll = false;
        public bool CanVerticallyScroll { get { return _canVScroll; } set { _canVScroll = value; } }

        public double HorizontalOffset
        {
            get { return _offset.X; }
        }

        public double VerticalOffset
        {
            get
            {
                return _offset.Y;
            }
        }

        public double ExtentHeight
        {
            get { return _extent.Height; }
        }

        public double ExtentWidth
        {
            get { return _extent.Width; }
        }

        public double ViewportHeight
        {
            get { return _viewport.Height; }
        }

        public double ViewportWidth
        {
            get { return _viewport.Width; }
        }

        public void LineUp()
        {
            // Line and wheel steps move 10 device-independent units. Horizontal scrolling does
            // nothing, since this panel scrolls vertically only.
            SetVerticalOffset(VerticalOffset - 10);
        }

        public void LineDown()
        {
            SetVerticalOffset(VerticalOffset + 10);
        }

        /// <summary>
        /// Page steps move by one viewport height.
        /// </summary>
        public void PageUp()
        {
            SetVerticalOffset(VerticalOffset - _viewport.Height);
        }

        public void PageDown()
        {
            SetVerticalOffset(VerticalOffset + _viewport.Height);
        }

        public void MouseWheelUp()
        {
            SetVerticalOffset(VerticalOffset - 10);
        }

        public void MouseWheelDown()
        {
            SetVerticalOffset(VerticalOffset + 10);
        }

        public void LineLeft()
        {
        }

        public void LineRight()
        {
        }

        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            return new Rect();
        }

        public void MouseWheelLeft()
        {
        }

        public void MouseWheelRight()
        {
        }

        public void PageLeft()
        {
        }
        public void PageRight()
        {
        }

        public void SetHorizontalOffset(double offset)
        {
        }

        /// <summary>
        /// Clamps the offset to 0 when it is negative or when everything fits, and otherwise to at
        /// most extent minus viewport: with an extent of 1400 and a viewport of 600, asking for
        /// 1000 gives 800.
        /// </summary>
        public void SetVerticalOffset(double offset)
        {


            if (offset < 0 || _viewport.Height >= _extent.Height)
            {
                offset = 0;
            }
            else
            {
                if (offset + _viewport.Height >= _extent.Height)
                {
                    offset = _extent.Height - _viewport.Height;
                }
            }

            _offset.Y = offset;

            if (ScrollOwner != null)
                ScrollOwner.InvalidateScrollInfo();

            // Content is shifted by the render translation rather than by arranging children at
            // shifted positions; re-measuring then realizes the tiles for the new range.
            _trans.Y = -offset;

            InvalidateMeasure();
        }


        #endregion
        TranslateTransform _trans = new TranslateTransform();

        private delegate void DprepareRest();

 
        /// <summary>
        /// _extent, _viewport and _offset back the IScrollInfo properties; UpdateScrollInfo sets
        /// the first two and SetVerticalOffset sets _offset.Y.
        /// </summary>
        Size _extent = new Size(0, 0);
        Size _viewport = new Size(0, 0);
        Point _offset;

    }
}
