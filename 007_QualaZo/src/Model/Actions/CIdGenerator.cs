/*
 * Hands out 16-bit ids from 1 to 64999, always the lowest one not recorded as taken, and keeps
 * each returned id in lCIds until FreeCid or Reset releases it; freeing an unknown id does
 * nothing.
 */
using System;
using System.Collections.Generic;

namespace QualaZo.Model.Actions
{
    class CIdGenerator : ICIdGenerator
    {
        #region Private variables

        /// <summary>
        /// Ids in use, kept in allocation order rather than numeric order; each probe scans this
        /// list linearly.
        /// </summary>
        private List<UInt16> lCIds = null;

        #endregion

        #region Constructors

        public CIdGenerator()
        {
            InitCidList();
        }

        #endregion

        #region ICIDGenerator

        public UInt16? GetCid()
        {
            return GetNewCId();         
        }

        public void FreeCid(UInt16 cid)
        {
            RemoveCid(cid);
        }

        #endregion

        #region Public methods


        public void Reset()
        {
            if (lCIds != null)
            {
                lCIds.Clear();
            }
        }


        #endregion

        #region Private methods
        
        private void InitCidList()
        {
            lCIds = new List<ushort>(200);
        }

        /// <summary>
        /// With 1, 2 and 4 taken, ShowFreeCid gives 3, which is recorded, so the next call yields
        /// 5; on null nothing is recorded.
        /// </summary>
        private UInt16? GetNewCId()
        {
            UInt16? result = null;

            result = ShowFreeCid();
            
            if (result != null)
            {
                lCIds.Add((UInt16)result);
            }
            return result;
        }

        private void RemoveCid(UInt16 cid)
        {
            if (lCIds.Contains(cid))
            {
                lCIds.Remove(cid);
            }
        }

        /// <summary>
        /// Reports an id without reserving it, so two callers can see the same id.
        /// </summary>
        public UInt16? ShowFreeCid()
        {
            UInt16? result = null;

            for (UInt16 i = 1; i < 65000; i++)
            {
                if (!lCIds.Contains(i))
                {
                    result = i;
                    break;
                }
            }

            return result;
        }
        
        #endregion
    }
}
