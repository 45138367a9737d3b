/*
 * Plain settable record for one phone entry and its displayed form; nothing validates or derives
 * values, so VisibleNumber is set separately from Number.
 */
using QualaZo.QualaZo_II.Tools;

using System;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    public class PhoneList
    {

        public string Number { get; set; }
        public string ServiceId { get; set; }
        public string Comment { get; set; }
        public bool Clir { get; set; }

        public string VisibleNumber { get; set; }

        public ContactPhoneType Type { get; set; }

        public object Phone { get; set; }
    }
}
