/*
 * Kind of synchronisation: phone book, call history, or Default.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params {
    public enum ETypeOfSync {
        Book,
        HistoryCall,
        Default
    }
}
