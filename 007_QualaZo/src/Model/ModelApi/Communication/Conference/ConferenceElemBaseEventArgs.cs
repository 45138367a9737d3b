/*
 * Base for conference-element event data. It keeps the conference number given at construction,
 * and code outside the class cannot change it. Because the only constructor is internal,
 * subclasses can be declared only inside this assembly.
 */
using QualaZo.Model.ModelApi.Communication.Conference;
using System;

namespace QualaZo.Model.ModelApi.Communication.Conference
{
    public abstract class ConferenceElemBaseEventArgs: EventArgs
    {
        #region Private fields

        private uint m_ConfNo;

        #endregion Private fields

        #region Properties

        /// <summary>
        /// Numer mowy
        /// </summary>
        public uint ConfNo
        {
            get { return m_ConfNo; }
            private set { m_ConfNo = value; }
        }

        #endregion Properties

        #region Constructors

        internal ConferenceElemBaseEventArgs(uint confNo)
        {
            ConfNo = confNo;
        }

        #endregion Constructors
    }
}
