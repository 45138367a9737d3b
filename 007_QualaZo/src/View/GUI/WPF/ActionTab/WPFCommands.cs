/*
 * Declares the routed UI commands used across the GUI, in blocks for call control, groups,
 * subgroups, contacts, edit mode and main-window actions. Each command is a static readonly
 * RoutedUICommand built from display text, name and owner type, so XAML bindings and code-behind
 * refer to one shared instance. A second static class, in its own namespace, holds the tab content
 * change command under a separate owner type.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public static class WPFCommands
    {
        /// <summary>
        /// Call control commands. As for most commands here, text and name are the same string, so
        /// any element that shows the command text displays the identifier itself.
        /// </summary>
        public static readonly RoutedUICommand Mute = new RoutedUICommand("Mute", "Mute", typeof(WPFCommands));
        public static readonly RoutedUICommand Abort = new RoutedUICommand("Abort", "Abort", typeof(WPFCommands));
        public static readonly RoutedUICommand Transfer = new RoutedUICommand("Transfer", "Transfer", typeof(WPFCommands));
        public static readonly RoutedUICommand ShowSettings = new RoutedUICommand("ShowSettings", "ShowSettings", typeof(WPFCommands));

        /// <summary>
        /// Group commands, mirrored one to one by the subgroup commands below. Each is a separate
        /// instance, so a binding can enable a group action and not its subgroup twin.
        /// </summary>
        public static readonly RoutedUICommand AddGroup = new RoutedUICommand("AddGroup", "AddGroup", typeof(WPFCommands));
        public static readonly RoutedUICommand RenameGroup = new RoutedUICommand("RenameGroup", "RenameGroup", typeof(WPFCommands));
        public static readonly RoutedUICommand MoveLeftGroup = new RoutedUICommand("MoveLeftGroup", "MoveLeftGroup", typeof(WPFCommands));
        public static readonly RoutedUICommand MoveRightGroup = new RoutedUICommand("MoveRightGroup", "MoveRightGroup", typeof(WPFCommands));
        public static readonly RoutedUICommand RemoveGroup = new RoutedUICommand("RemoveGroup", "RemoveGroup", typeof(WPFCommands));
        /// <summary>
        /// Its text differs from its name: elements that show Text display "Create Conference"
        /// while Name stays CreateConferenceGroup. The subgroup twin uses the same text.
        /// </summary>
        public static readonly RoutedUICommand CreateConferenceGroup = new RoutedUICommand("CreateConferenceGroup","Create Conference", typeof(WPFCommands));
        
        public static readonly RoutedUICommand AddSubgroup = new RoutedUICommand("AddSubgroup", "AddSubgroup", typeof(WPFCommands));
        public static readonly RoutedUICommand RenameSubgroup = new RoutedUICommand("RenameSubgroup", "RenameSubgroup", typeof(WPFCommands));
        public static readonly RoutedUICommand MoveLeftSubgroup = new RoutedUICommand("MoveLeftSubgroup", "MoveLeftSubgroup", typeof(WPFCommands));
        public static readonly RoutedUICommand MoveRightSubgroup = new RoutedUICommand("MoveRightSubgroup", "MoveRightSubgroup", typeof(WPFCommands));
        public static readonly RoutedUICommand RemoveSubgroup = new RoutedUICommand("RemoveSubgroup", "RemoveSubgroup", typeof(WPFCommands));
        public static readonly RoutedUICommand CreateConferenceSubgroup = new RoutedUICommand("CreateConferenceSubgroup","Create Conference", typeof(WPFCommands));
        
        /// <summary>
        /// Contact commands. Copy, cut and paste are their own routed commands rather than the
        /// built-in ApplicationCommands, and they are built without input gestures, so no key
        /// shortcuts come with them.
        /// </summary>
        public static readonly RoutedUICommand AddContact = new RoutedUICommand("AddContact", "AddContact", typeof(WPFCommands));
        public static readonly RoutedUICommand AddContacts = new RoutedUICommand("AddContacts", "AddContacts", typeof(WPFCommands));
        public static readonly RoutedUICommand EditContact = new RoutedUICommand("EditContact", "EditContact", typeof(WPFCommands));
        public static readonly RoutedUICommand CopyContact = new RoutedUICommand("CopyContact", "CopyContact", typeof(WPFCommands));
        public static readonly RoutedUICommand CutContact = new RoutedUICommand("CutContact", "CutContact", typeof(WPFCommands));
        public static readonly RoutedUICommand PasteContact = new RoutedUICommand("PasteContact", "PasteContact", typeof(WPFCommands));
        public static readonly RoutedUICommand RemoveContact = new RoutedUICommand("RemoveContact", "RemoveContact", typeof(WPFCommands));

        /// <summary>
        /// One command covers both entering and leaving edit mode, and the command itself carries
        /// no direction.
        /// </summary>
        public static readonly RoutedUICommand EnterLeaveEditMode = new RoutedUICommand("EnterLeaveEditMode", "EnterLeaveEditMode", typeof(WPFCommands));

        /// <summary>
        /// Commands of the main window, the action tabs and the contact list.
        /// </summary>
        public static readonly RoutedUICommand AddContactsToGroup = new RoutedUICommand("AddContactsToGroup", "AddContactsToGroup", typeof(WPFCommands));
        public static readonly RoutedUICommand CallContact = new RoutedUICommand("CallContact", "CallContact", typeof(WPFCommands));
        public static readonly RoutedUICommand ChatContact = new RoutedUICommand("ChatContact", "ChatContact", typeof(WPFCommands));
        public static readonly RoutedUICommand CloseApp = new RoutedUICommand("CloseApp", "CloseApp", typeof(WPFCommands));
        /// <summary>
        /// Kept apart from CreateConferenceGroup and CreateConferenceSubgroup, and using its name
        /// as text, so each of the three can be bound and enabled on its own.
        /// </summary>
        public static readonly RoutedUICommand CreateConference = new RoutedUICommand("CreateConference", "CreateConference", typeof(WPFCommands));
        public static readonly RoutedUICommand CreatePrivateCopy = new RoutedUICommand("CreatePrivateCopy", "CreatePrivateCopy", typeof(WPFCommands));
        public static readonly RoutedUICommand EditGroup = new RoutedUICommand("EditGroup", "EditGroup", typeof(WPFCommands));
        public static readonly RoutedUICommand RollupGroups = new RoutedUICommand("RollupGroups", "RollupGroups", typeof(WPFCommands));
        public static readonly RoutedUICommand SMSContact = new RoutedUICommand("SMSContact", "SMSContact", typeof(WPFCommands));
        public static readonly RoutedUICommand SetService = new RoutedUICommand("SetService", "SetService", typeof(WPFCommands));
        public static readonly RoutedUICommand ShowAboutWindow = new RoutedUICommand("ShowAboutWindow", "ShowAboutWindow", typeof(WPFCommands));
        public static readonly RoutedUICommand ShowBook = new RoutedUICommand("ShowBook", "ShowBook", typeof(WPFCommands));
        public static readonly RoutedUICommand ShowHistory = new RoutedUICommand("ShowHistory", "ShowHistory", typeof(WPFCommands));
        public static readonly RoutedUICommand SynchronizeContacts = new RoutedUICommand("SynchronizeContacts", "SynchronizeContacts", typeof(WPFCommands));
    }
}

namespace QualaZo.View.GUI.WPF.ActionTab
{
    /// <summary>
    /// This is kept separate from WPFCommands, so tab content changes are routed under their own
    /// owner type.
    /// </summary>
    public static class WPFTabCommand
    {
        /// <summary>
        /// Registered with WPFTabCommand as owner and with the name ContentChanged, which differs
        /// from the field name, so any lookup by Name must use ContentChanged.
        /// </summary>
        public static readonly RoutedUICommand ContentChangeCommand = new RoutedUICommand("ContentChanged", "ContentChanged", typeof(WPFTabCommand));
    }
}
