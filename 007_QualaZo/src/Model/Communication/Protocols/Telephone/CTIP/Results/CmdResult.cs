/*
 * Carries a command result's 16-bit identifier, which only the constructors can set.
 */
using System;
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results
{
    class CmdResult:ICmdResult
    {
        /// <summary>
        /// Leaves CId at zero.
        /// </summary>
        public CmdResult()
        {
        }

        public CmdResult(UInt16 cid)
        {
            CId = cid;
        }

        public UInt16 CId { get; private set; }
    }
}
