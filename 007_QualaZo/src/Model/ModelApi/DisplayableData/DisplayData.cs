/*
 * A bindable property bag for displayed text and flags. Each setter stores the new value and then
 * raises PropertyChanged with the property's name, even when the value has not changed. The
 * defaults are empty strings, IsVip false, HighlightProperty "BaseInfo", the PERMAMENT data type
 * and LOW priority.
 */
using System;
using System.ComponentModel;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.ModelApi.DisplayableData
{
    internal class DisplayData : IDisplayData
    {
        private string baseInfo = String.Empty;
        public String BaseInfo
        {
            get
            {
                return baseInfo;
            }
            set
            {
                // No equality check is made: assigning the same text still notifies every
                // listener.
                baseInfo = value;
                FirePropChanged("BaseInfo");
            }
        }

        private string supportInfo = String.Empty;
        public String SupportInfo
        {
            get
            {
                return supportInfo;
            }
            set
            {
                supportInfo = value;
                FirePropChanged("SupportInfo");
            }
        }

        private string minorInfo = String.Empty;
        public String MinorInfo
        {
            get
            {
                return minorInfo;
            }
            set
            {
                minorInfo = value;
                FirePropChanged("MinorInfo");
            }
        }

        private bool isVip = false;
        public bool IsVip
        {
            get
            {
                return isVip;
            }
            set
            {
                isVip = value;
                FirePropChanged("IsVip");
            }
        }

        /// <summary>
        /// Holds a property name as plain text and starts out naming BaseInfo. The setter accepts
        /// any string without checking it.
        /// </summary>
        private String highlightProperty = "BaseInfo";
        public String HighlightProperty
        {
            get
            {
                return highlightProperty;
            }
            set
            {
                highlightProperty = value;
                FirePropChanged("HighlightProperty");
            }
        }

        private EDisplayDataType eDataType = EDisplayDataType.PERMAMENT;
        public EDisplayDataType EDataType
        {
            get
            {
                return eDataType;
            }
            set
            {
                eDataType = value;
                FirePropChanged("EDataType");
            }
        }

        private EPriorityLevel priorityLevel = EPriorityLevel.LOW;
        public EPriorityLevel PriorityLevel
        {
            get
            {
                return priorityLevel;
            }
            set
            {
                priorityLevel = value;
                FirePropChanged("PriorityLevel");
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check lets setters run safely when nothing is subscribed. The name strings
        /// passed in must match the property names exactly, or listeners that compare by name will
        /// miss the change.
        /// </summary>
        private void FirePropChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #endregion
    }
}
