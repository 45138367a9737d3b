/*
 * Holds contact position lists in two dictionaries, one keyed by integer group and one by header
 * type, stored as an XML-serialized settings value.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Newtonsoft.Json;
using SeldaRix.Data;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    [Serializable]
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class PeldavexGroupContactPositions
    {
        public SerializableDictionary<int, List<PeldavexContactPosition>> GroupPositions { get; set; }
        public SerializableDictionary<GroupsListItem.HeaderItem.HeaderType, List<PeldavexContactPosition>> HeaderPositions { get; set; }

        /// <summary>
        /// Both dictionaries start empty, so a new instance can be read without null checks until a
        /// setter assigns null.
        /// </summary>
        public PeldavexGroupContactPositions()
        {
            GroupPositions = new SerializableDictionary<int, List<PeldavexContactPosition>>();
            HeaderPositions = new SerializableDictionary<GroupsListItem.HeaderItem.HeaderType, List<PeldavexContactPosition>>();

        }
    }
}
