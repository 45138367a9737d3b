/*
 * Positive command result that carries three strings, the central type, the software version and
 * the CTIP version, from the constructor to readers through ICmdLogallPositiveResult.
 */
using QualaZo.Model.ModelApi.Communication.TCIP;
using System;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results
{
    class CmdLogallPositiveResult : CmdPositiveResult, ICmdLogallPositiveResult
    {
        private string centralType;
        private string softVersion; // miejsce na wersje SW centrali
        private string ctipVer;

        /// <summary>
        /// Values are stored as passed, with no null or format checks, and the public setters let
        /// them be changed later.
        /// </summary>
        public CmdLogallPositiveResult(String sCentralType, String sSoftVersion, String sCTIPVersion)
        {
            this.CentralType = sCentralType;
            this.SoftVersion = sSoftVersion;
            this.CTIPVersion = sCTIPVersion;
        }

        public String CentralType
        {
            get { return centralType; }
            set { centralType = value; }
        }

        public String SoftVersion
        {
            get { return softVersion; }
            set { softVersion = value; }
        }

        public String CTIPVersion
        {
            get { return ctipVer; }
            set { ctipVer = value; }
        }
    }
}
