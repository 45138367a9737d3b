/*
 * Three enums describe a group: its kind, with None when there is no group, its ring type and its
 * acoustics type. All use default zero-based values.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params {
    public enum ETypeOfGroup {
        None,
        Conference,
        Group,
        Broadcast,
        Listen,
        Paging
    }

    public enum EGroupRingType {
        Normal,
        Urgent,
        Dispatcher,
        Alarm,
        Listen,
        LoudSpeaking,
    }

    public enum EGroupAcousticsType {
        Normal,
        Broadcast,
        Hold,
    }
}
