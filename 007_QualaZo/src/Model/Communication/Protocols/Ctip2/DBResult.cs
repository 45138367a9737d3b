/*
 * Pairs an integer position with an IRowBook row; both are set by the internal constructor and
 * stay writable through public setters.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal class DBResult:IDBResult
    {
        #region Constructors

        /// <summary>
        /// The row is stored without a null check.
        /// </summary>
        internal DBResult(int position ,IRowBook row)
        {
            Position = position;
            RowBook = row;
        }

        #endregion Constructors

        #region IDBResult Members

        public int Position
        {
            get;set;     
        }

        public IRowBook RowBook
        {
            get;set;    
        }
   
        #endregion
    }
}
