/*
 * Paged list of Id-bearing items in an observable DataList; events report closing, completion and
 * navigation changes, the last carrying INavigationOption, and the Get methods return string ids.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Storage.Common;

namespace QualaZo.Model.ModelApi.Storage.Book
{
    public interface IPageableDataSource<T> where T : IDataStructure
    {
        event EventHandler OnDataClosed;
        event EventHandler OnDataCompleted;
        event EventHandler<DataEventArgs< INavigationOption >> OnNavigationChanged;

        ObservableCollection<T> DataList { get; }
        bool ReachEndPage { get; }
        INavigationOption Navi { get; }

        bool IsCompleted { get; }

        string GetLatestId();
        string GetFirstPageId();
        string GetLatestPageId();
    }
}
