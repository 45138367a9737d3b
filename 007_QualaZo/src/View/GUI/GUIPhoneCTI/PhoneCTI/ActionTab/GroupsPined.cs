/*
 * Keeps the pinned entries of the groups list. Each entry holds a nullable group id, an item type
 * and a header kind. The container is marked serializable and is stored as XML in application
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Configuration;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    public class GroupPined
    {
        #region Properties

        public int? IdGrupy { get; set; }

        public GroupsListItemType GroupPinedType { get; set; }

        public GroupsListItem.HeaderItem.HeaderType HeaderPinedType { get; set; }

        #endregion

    }

    [Serializable()]
    [SettingsSerializeAs(System.Configuration.SettingsSerializeAs.Xml)]
    public class GroupsPined
    {
        #region Properties

        public List<GroupPined> ListaGrup { get; set; }

        #endregion

        public GroupsPined()
        {
            // A new instance starts with an empty list rather than null, so callers can add to it
            // at once.
            this.ListaGrup = new List<GroupPined>();
        }
    }
}
