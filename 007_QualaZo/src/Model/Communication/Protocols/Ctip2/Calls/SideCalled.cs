/*
 * Plain mutable holder of a number string, a comment and an optional EClirType, with no validation
 * on any property.
 */
using System;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Calls
{
    class SideCalled : ISideCalled
    {
        String pNumber;
        String pComment;
        /// <summary>
        /// Null means no CLIR type was set.
        /// </summary>
        EClirType? pClirType; 

        #region ISideCalled

        public String Number
        {
            get
            {
                return pNumber;
            }
            set
            {
                // Skipping equal values changes nothing observable here; the stored value ends up
                // the same either way.
                if (value != pNumber)
                {
                    pNumber = value;
                }             
            }
        }

        public String Comment
        {
            get
            {
                return pComment;
            }
            set { pComment = value; }
        }

        public EClirType? ClirType
        {
            get { return pClirType; }
            set { pClirType = value;  }
        }

        #endregion
    }
}
