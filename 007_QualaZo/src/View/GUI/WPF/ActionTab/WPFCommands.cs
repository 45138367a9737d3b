using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace QualaZo.View.GUI.WPF.ActionTab
{
    /// <summary>
    /// Field names are kept equal to the command names, so the naming rule is silenced for this
    /// file.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public static class WPFCommand
    {
        /// <summary>
        /// The constructor takes the display text first, then the command name, then the owner
        /// type. Bindings match these static instances by reference, not by their strings.
        /// </summary>
        public static readonly RoutedUICommand Mute = new RoutedUICommand("Mute", "Mute", typeof(WPFCommand));
        public static readonly RoutedUICommand Abort = new RoutedUICommand("Abort", "Abort", typeof(WPFCommand));
        public static readonly RoutedUICommand Transfer = new RoutedUICommand("Transfer", "Transfer", typeof(WPFCommand));
        public static readonly RoutedUICommand ShowSettings = new RoutedUICommand("ShowSettings", "ShowSettings", typeof(WPFCommand));

        /// <summary>
        /// Group commands. Each has a matching Subgroup command below, so handlers can tell the two
        /// levels apart.
        /// </summary>
        public static readonly RoutedUICommand AddGroup = new RoutedUICommand("AddGroup", "AddGroup", typeof(WPFCommand));
        public static readonly RoutedUICommand RenameGroup = new RoutedUICommand("RenameGroup", "RenameGroup", typeof(WPFCommand));
        public static readonly RoutedUICommand MoveLeftGroup = new RoutedUICommand("MoveLeftGroup", "MoveLeftGroup", typeof(WPFCommand));
        public static readonly RoutedUICommand MoveRightGroup = new RoutedUICommand("MoveRightGroup", "MoveRightGroup", typeof(WPFCommand));
        public static readonly RoutedUICommand RemoveGroup = new RoutedUICommand("RemoveGroup", "RemoveGroup", typeof(WPFCommand));
        /// <summary>
        /// Unlike the others, the display text and name arguments differ here. Bindings must
        /// reference the field, not a string.
        /// </summary>
        public static readonly RoutedUICommand CreateConferenceGroup = new RoutedUICommand("CreateConferenceGroup","Create Conference", typeof(WPFCommand));
        
        public static readonly RoutedUICommand AddSubgroup = new RoutedUICommand("AddSubgroup", "AddSubgroup", typeof(WPFCommand));
        public static readonly RoutedUICommand RenameSubgroup = new RoutedUICommand("RenameSubgroup", "RenameSubgroup", typeof(WPFCommand));
        public static readonly RoutedUICommand MoveLeftSubgroup = new RoutedUICommand("MoveLeftSubgroup", "MoveLeftSubgroup", typeof(WPFCommand));
        public static readonly RoutedUICommand MoveRightSubgroup = new RoutedUICommand("MoveRightSubgroup", "MoveRightSubgroup", typeof(WPFCommand));
        public static readonly RoutedUICommand RemoveSubgroup = new RoutedUICommand("RemoveSubgroup", "RemoveSubgroup", typeof(WPFCommand));
        /// <summary>
        /// This shares its name argument with CreateConferenceGroup. Only the field instance tells
        /// the two apart.
        /// </summary>
        public static readonly RoutedUICommand CreateConferenceSubgroup = new RoutedUICommand("CreateConferenceSubgroup","Create Conference", typeof(WPFCommand));
        
        public static readonly RoutedUICommand AddContact = new RoutedUICommand("AddContact", "AddContact", typeof(WPFCommand));
        public static readonly RoutedUICommand AddContacts = new RoutedUICommand("AddContacts", "AddContacts", typeof(WPFCommand));
        public static readonly RoutedUICommand EditContact = new RoutedUICommand("EditContact", "EditContact", typeof(WPFCommand));
        public static readonly RoutedUICommand CopyContact = new RoutedUICommand("CopyContact", "CopyContact", typeof(WPFCommand));
        public static readonly RoutedUICommand CutContact = new RoutedUICommand("CutContact", "CutContact", typeof(WPFCommand));
        public static readonly RoutedUICommand PasteContact = new RoutedUICommand("PasteContact", "PasteContact", typeof(WPFCommand));
        public static readonly RoutedUICommand RemoveContact = new RoutedUICommand("RemoveContact", "RemoveContact", typeof(WPFCommand));

        /// <summary>
        /// One command both enters and leaves edit mode, so its handler has to toggle the mode.
        /// </summary>
        public static readonly RoutedUICommand EnterLeaveEditMode = new RoutedUICommand("EnterLeaveEditMode", "EnterLeaveEditMode", typeof(WPFCommand));
    }

    /// <summary>
    /// This is kept separate from WPFCommand, so tab content changes are routed under their own
    /// owner type.
    /// </summary>
    public static class WPFTabCommand
    {
        public static readonly RoutedUICommand ContentChangeCommand = new RoutedUICommand("ContentChanged", "ContentChanged", typeof(WPFTabCommand));
    }
}
