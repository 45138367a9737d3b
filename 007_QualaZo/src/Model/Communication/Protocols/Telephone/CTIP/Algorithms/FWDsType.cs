/*
 * Two enums of single-letter values, FWDType and FWDSort, each with five members numbered from
 * zero.
 */
namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Algorithms {
    public enum FWDType {
        R,
        B,
        I,
        N,
        D
    }
    public enum FWDSort{
        A,
        O,
        I,
        T,
        G
    }
}
