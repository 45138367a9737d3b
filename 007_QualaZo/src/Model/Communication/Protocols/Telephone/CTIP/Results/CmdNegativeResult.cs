/*
 * Carries a negative command result, a CmdResult that also holds an NACode. Constructors take the
 * code as an NACode or as an int converted by NA.IntToNA, with or without a cid for the CmdResult
 * base. Code exposes the stored value read-only.
 */
using System;
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results
{
    /// <summary>
    /// NegativeResult Implementation
    /// </summary>
    internal class CmdNegativeResult : CmdResult, ICmdNegativeResult
    {
        #region Public interface

        /// <summary>
        /// Returns result code
        /// </summary>
        public NACode Code
        {
            get
            {
                return NaCode;
            }
        }

        #endregion

        #region Private fields

        private NACode _NACode;

        #endregion

        #region Private interface

        //Result Code
        private NACode NaCode
        {
            get { return _NACode; }
            set { _NACode = value; }
        }

        #endregion

        #region MESSAGE

        //Constructor
        internal CmdNegativeResult(NACode code)
        {
            // Without a cid the CmdResult base is built by its parameterless constructor.
            NaCode = code;
        }

        //Constructor
        internal CmdNegativeResult(UInt16 cid, NACode code)
            : base(cid)
        {
            NaCode = code;
        }

        //Constructor
        internal CmdNegativeResult(int code)
        {
            NaCode = NA.IntToNA(code);
        }

        //Constructor
        internal CmdNegativeResult(UInt16 cid, int code) : base(cid)
        {
            NaCode = NA.IntToNA(code);
        }

        #endregion
    }
}
