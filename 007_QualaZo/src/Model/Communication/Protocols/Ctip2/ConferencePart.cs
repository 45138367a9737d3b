/*
 * Holds one conference member's id, number, comment, state and acoustic state. Each of those five
 * setters raises PropertyChanged through RisePropertyChanged. CopyNoNullContant merges another
 * part into this one by reflection through the same setters, so each copied value also raises its
 * change event. PDelete is an auto-property and raises nothing.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    class ConferencePart : IConferencePart,INotifyPropertyChanged
    {
        #region Private filds

        /// <summary>
        /// All fields start null, so a part built without calling any setter reports null for every
        /// value.
        /// </summary>
        private IConferencePartId mId = null;
        private String number = null;
        private String comment = null;
        private EPartState? state = null;
        private ECPAcoustic? acustic = null;

        #endregion

        #region Public properies
        /// <summary>
        /// id czlonka konferencji ,GCID lub PCID
        /// </summary>
        public IConferencePartId MId
        {
            get
            {
                return mId;
            }
            set
            {
                mId = value;
                RisePropertyChanged("MId");
            }
        }
        /// <summary>
        /// numer
        /// </summary>
        public String Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
                RisePropertyChanged("Number");
            }
        }
        /// <summary>
        /// komentarz
        /// </summary>
        public String Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
                RisePropertyChanged("Comment");
            }
        }
        /// <summary>
        /// stan czlonka konferencji (trying,alerting,itd.)
        /// </summary>
        public EPartState? State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
                RisePropertyChanged("State");
            }
        }
        /// <summary>
        /// stan zestawu
        /// </summary>
        public ECPAcoustic? Acustic
        {
            get
            {
                return acustic;
            }
            set
            {
                acustic = value;
                RisePropertyChanged("Acustic");
            }
        }

        public bool? PDelete { get; set; }

        #endregion
        /// <summary>
        /// Metoda przypisuje wartosci wlasciwosci z obiektu source,
        /// ktore nie sa NULL
        /// </summary>
        /// <param name="source">obiekt dontorego mamy przepisac wszytskie wartosci</param>
        public void CopyNoNullContant(IConferencePart source)
        {
            // Properties come from the runtime type of source and are written to this object, so
            // source must be a type this instance belongs to, such as another ConferencePart; a
            // null source throws here.
            Type sourceType = source.GetType();
            PropertyInfo[] pinfo = sourceType.GetProperties();

            foreach (PropertyInfo pi in pinfo)
            {
                if (pi.CanRead)
                {
                    Object value = pi.GetValue(source,null);
                    // Null values are skipped, so a merge can fill or overwrite fields but never
                    // clear them: with source Number "12" and State null, only Number changes and
                    // State keeps its value.
                    if (value != null)
                    {
                        pi.SetValue(this, value, null);
                    }
                }
            }
        }

        #region Interface INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void RisePropertyChanged(String property)
        {
            // With no subscribers the event is null and the change goes unreported.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        #endregion
    }
}
