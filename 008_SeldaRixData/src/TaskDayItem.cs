using System;

namespace SeldaRix.Data
{
    /// <summary>
    /// One marked day of a calendar: Contact.MessagesDates holds one per day with messages, and
    /// PrivaTia.WPF's GalroliaDatePicker shows them through its TaskDays property.
    /// </summary>
    [Serializable]
    public class TaskDayItem
    {
        string toolTip;
        public TaskDayItem(DateTime date, string toolTip, bool isMarked)
        {
            Date = date;
            ToolTip = toolTip;
            IsMarked = isMarked;
        }

        public string ToolTip { get { return toolTip; } set { toolTip = value; } }
        public DateTime Date { get; set; }
        public bool IsMarked { get; set; }
    }
}
