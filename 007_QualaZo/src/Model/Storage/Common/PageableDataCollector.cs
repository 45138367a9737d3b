using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Storage.Book;

namespace QualaZo.Model.Storage.Common
{
    /// <summary>
    /// Represents splitter of data. Generates page-sized subset view. 
    /// Assumes sequential data flow.
    /// Thread safety not guaranteed.
    /// Generics allowed.
    /// </summary>
    /// <typeparam name="T">Has to be derived from IDataStructure.</typeparam>
    /// <example> 
    /// Example of use, typical workflow:
    /// 1. Instantialize object.
    /// 2. Add items sequentially.
    /// 3. Represent items using DataList output, generate page navigation outputs based on 
    /// MarkCompleted(), MarkClosed() and GoNextPageDelayed() commands.
    /// 4. Goto 2.
    /// Encapsulate following commands as needed:
    /// 1.Add().
    /// 2.MarkCompleted()
    /// 3.MarkClosed()
    /// 4.NewSubset()
    /// 5.GoNextPageDelayed()
    /// 6.GoNextPage()
    /// 7.GoPrevPage()
    /// 8.GoFirstPage()
    /// DataList, PageNo are read only data for query mainly.
    /// Reset() revert state of object to just after constructor call
    /// </example>
    internal abstract class PageableDataCollector<T> : IPageableDataSource<T>
   where T : IDataStructure
    {
        #region Data
        /// <summary>
        /// This is data produced by object, extracted from complete subset data to this level.
        /// </summary>
        private readonly ObservableCollection<T> pagedDataList = new ObservableCollection<T>();

        /// <summary>
        /// This is paging's layout properties.
        /// </summary>
        protected NavigationOption navi = null;

        /// <summary>
        /// Number of rows for one page.
        /// </summary>
        private int rowsOnPage = 10;
        protected int RowsOnPage
        {
            get { return this.rowsOnPage; }
            private set { this.rowsOnPage = value; }
        }

        /// <summary>
        /// True if source cannot produce additional data.
        /// </summary>
        private bool _closed = false;
        /// <summary>
        /// After MarkClosed() or MarkCompleted() resign from producing more data.
        /// </summary>
        public virtual bool ReachEndPage
        {
            get { return _closed; }
            protected set
            {
                // Setting the same value twice does nothing, so OnDataClosed fires once for each
                // false-to-true change.
                if (value != _closed)
                {
                    _closed = value;
                    UpadtePageNavi();

                    if (_closed == true)
                    {
                        if (OnDataClosed != null)
                            OnDataClosed(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// True if all expected data added to page and subset.
        /// </summary>
        private bool _completed = false;
        /// <summary>
        /// True when all expected data added to page and subset. 
        /// After full fill with one page, this property is true until new subset is resign from data gathering.
        /// </summary>
        public virtual bool IsCompleted
        {
            get { return _completed; }
            protected set
            {
                if (value != _completed)
                {
                    _completed = value;
                    if (value == true)
                    {
                        // A GoNextPageDelayed request is used up here, so the page shown after
                        // completion moves one ahead and later completions stay on the current
                        // page.
                        uint uiToShow = PageNo;
                        if (nextPageOnComplete == true)
                        {
                            uiToShow++;
                            nextPageOnComplete = false;
                        }
                        // ShowSubPage may snap the page back to 0 when the requested page has no
                        // items yet.
                        ShowSubPage(uiToShow);// Force view update
                    }
                    else
                    {
                        UpadtePageNavi();// update navigation results as new items came
                    }

                    if (_completed == true)
                    {
                        if (OnDataCompleted != null)
                            OnDataCompleted(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Number of subset full pages accessed.
        /// </summary>
        protected uint subsetCounter;
        /// <summary>
        /// Current position.
        /// </summary>
        private uint _uiSubsetNo;
        public uint PageNo { protected get { return _uiSubsetNo; } set { _uiSubsetNo = value; } }

        /// <summary>
        /// Go to next page when data is completed.
        /// </summary>
        private bool nextPageOnComplete = false;


        /// <summary>
        /// Data collected after last NewSubset().
        /// </summary>
        protected ObservableCollection<T> data = new ObservableCollection<T>();

        #endregion
        #region interface

        public ObservableCollection<T> DataList
        {
            get { return this.pagedDataList; }
        }
        public INavigationOption Navi
        {
            get { return navi; }
        }


        #region Events

        /// <summary>
        /// Inherited view objects can attach to it to wake up when provider is closed and no more data is expected.
        /// </summary>
        public event EventHandler OnDataClosed;
        /// <summary>
        /// Inherited view objects can attach to it to wake up when provider is complete fill of virtual page with data.
        /// </summary>
        public event EventHandler OnDataCompleted;
        /// <summary>
        /// Inherited view objects can attach to it to wake up when navigation buttons should be redrawn
        /// </summary>
        public event EventHandler<DataEventArgs<INavigationOption>> OnNavigationChanged;

        #endregion
        #endregion
        #region Methods

        protected PageableDataCollector()
        {
            navi = new NavigationOption();
            _closed = false;
            _completed = false;

            RowsOnPage = 10;
            // Reset sets ReachEndPage and IsCompleted to false; because the fields are already
            // false, neither setter runs and no event fires during construction.
            Reset();
            NewSubset();
        }

        internal virtual void Reset(int rowPageSize)
        {
            RowsOnPage = rowPageSize;
            Reset();
        }

        private void Reset()
        {
            // All basic queues, data and containers.
            this.data.Clear();

            // Order matters: both flags are cleared before the page is shown, so the navigation
            // state built from them is up to date.
            ReachEndPage = false;
            IsCompleted = false;

            this.nextPageOnComplete = false;

            this.subsetCounter = 0;

            // data was just cleared, so this empties the visible page and sets PageNo to 0.
            ShowSubPage(0);

            ResetPageView();

            SetNavi(true, true, false);
        }

        /// <summary>
        /// Openning subset. Time when last data arrived already.
        /// </summary>
        internal void MarkCompleted()
        {
            if (IsCompleted == false)
            {
                IsCompleted = true;
            }
        }

        /// <summary>
        /// Marks the provided data source to close, not to expect new data.
        /// </summary>
        internal void MarkClosed()
        {
            // Completing first shows the current page before closing raises OnDataClosed, so
            // handlers see the final page.
            MarkCompleted();
            if (ReachEndPage == false)
            {
                ReachEndPage = true;
            }
        }

        /// <summary>
        /// Starts a new subset: clears the completed flag and the subset counter.
        /// </summary>
        internal virtual void NewSubset()
        {
            // Clearing IsCompleted refreshes navigation. The items already collected in data are
            // kept; only the per-subset count restarts.
            IsCompleted = false;

            subsetCounter = 0;
        }

        /// <summary>
        /// Add a level item to base data storage
        /// Can send events.
        /// </summary>
        /// <param name="item"></param>
        internal virtual void Add(T item)
        {
            // Null items and items added after closing are dropped, yet navigation is still
            // refreshed.
            if ((item != null) && (ReachEndPage == false))
            {
                subsetCounter++;
                data.Add(item);
                // Uses equality, so completion fires once per subset, when exactly rowsOnPage
                // items have arrived since NewSubset.
                if (subsetCounter == rowsOnPage)
                {
                    MarkCompleted();
                }
            }
            UpadtePageNavi();// update navigation results as new items came
        }

        protected void SetNavi(bool isFirst, bool isLast, bool hasData)
        {
            // Statement limits intensive view updates, send event only when necessary.
            if (navi.IsFirst != isFirst ||
                navi.IsLast != isLast ||
                navi.HasMoreData != hasData ||
                navi.PageNo != PageNo)

            {
                navi.IsFirst = isFirst;
                navi.IsLast = isLast;
                navi.HasMoreData = hasData;
                navi.PageNo = PageNo;
                if (OnNavigationChanged != null)
                    OnNavigationChanged(this, new DataEventArgs<INavigationOption>(navi));
            }
        }

        /// <summary>
        /// Switch to provide next access level, gather items under it and update navigation output.
        /// </summary>
        /// <param name="requiredNo">Index requested.</param>
        /// <returns>Index acquired</returns>
        private uint ShowSubPage(uint requiredNo)
        {
            uint uiResultingNo = requiredNo;
            bool bPageReady = false;

            // data is never null here, since it is assigned at declaration and never reassigned in
            // this class; the check only guards derived classes.
            if (data != null)
            {
                ObservableCollection<T> subList = new ObservableCollection<T>();

                // Zero-based page window: with RowsOnPage 10, page 2 covers items 20 to 29
                // (dwFirst 20, dwLast 30). A page number past the end leaves bPageReady false and
                // falls back to page 0.
                uint dwFirst = requiredNo * (uint)RowsOnPage;
                uint dwLast = dwFirst + (uint)RowsOnPage;

                if (data.Count > dwFirst)
                {
                    IEnumerator<T> e = data.GetEnumerator();
                    bool bEnum = true;

                    // Stops at dwLast so a long subset is not walked past the requested page;
                    // items before dwFirst are skipped, not copied.
                    for (uint it = 0; (e.MoveNext() == true) && (it < dwLast) && (bEnum == true); it++)
                    {
                        if (it >= dwFirst)
                        {
                            subList.Add(e.Current);
                            bPageReady = true;
                        }
                    }

                    // The visible list is cleared and refilled only once the page has at least one
                    // item, so an empty request never leaves a half-built page on screen.
                    if (bPageReady == true)
                    {
                        this.pagedDataList.Clear();
                        IEnumerator<T> e1 = subList.GetEnumerator();
                        while (e1.MoveNext())
                            this.pagedDataList.Add(e1.Current);

                        subList = null;
                    }
                }
            }

            // Requesting a page beyond the collected data snaps back to page 0 with an empty view,
            // not the last valid page.
            if (bPageReady == false)
            {
                uiResultingNo = 0;
                this.pagedDataList.Clear();
            }

            PageNo = uiResultingNo;

            UpadtePageNavi();
            return uiResultingNo;
        }

        // Raise event for subset change, fix button enabled/ not enabled condition.
        private void UpadtePageNavi()
        {
            bool bFirst = true;
            bool bLast = true;
            bool bData = true;

            if (PageNo != 0)
            {
                bFirst = false;
            }
            // There is a later page only when the data count is over the rows up to and including
            // this page: 25 items at 10 rows on page 1 gives 25 > 20, so bLast is false.
            if ((this.data.Count) > ((this.rowsOnPage)) * (PageNo + 1))
            {
                bLast = false;
                // HasMoreData stays true only when the next page is already full: 25 items on page
                // 1 need at least 30, so bData turns false while that page is still filling.
                if (this.data.Count < this.rowsOnPage * (PageNo + 2))// last page not full yet
                {
                    bData = false;
                }
            }
            else
            {
                bData = false;
                // With no collected items past this page, it counts as the last one only after the
                // source is closed; until then more items may still arrive.
                bLast = this.ReachEndPage;
            }
            SetNavi(bFirst, bLast, bData);
        }

        private void ResetPageView()
        {
            PageNo = 0;
            UpadtePageNavi();
        }

        /// <summary>
        /// Go to next defined page imediately.
        /// </summary>
        public void GoNextPage()
        {
            ShowSubPage(PageNo + 1);
        }

        /// <summary>
        /// Go to next page already defined.
        /// As new page can be defined, we must set an delayed command.
        /// </summary>
        internal void GoNextPageDelayed()
        {
            // Only sets a flag: the move happens the next time IsCompleted changes to true.
            nextPageOnComplete = true;
        }

        /// <summary>
        /// Go to prev defined page imediate.
        /// </summary>
        public void GoPrevPage()
        {
            // Guards the unsigned subtraction: PageNo 0 minus 1 would wrap round to the largest
            // uint value.
            if (PageNo > 0)
                ShowSubPage(PageNo - 1);
        }


        internal void GoFirstPage()
        {
            ShowSubPage(0);
        }

        /// <summary>
        /// Reset function alias.
        /// </summary>
        internal void Clear()
        {
            Reset();
        }

        public string GetLatestId()
        {
            // "0" is returned when the visible page is empty; otherwise the Id of the last item on
            // the current page, not the last item collected.
            string result = "0";

            if (this.DataList.Count > 0)
                result = this.DataList[this.DataList.Count - 1].Id;

            return result;
        }
        public string GetFirstPageId()
        {
            throw new NotSupportedException();
        }

        public string GetLatestPageId()
        {
            throw new NotSupportedException();
        }

        #endregion

    }
}
