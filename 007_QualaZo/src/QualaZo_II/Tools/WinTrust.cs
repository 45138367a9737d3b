/*
 * Declares four internal enums of integer codes: StateAction uses explicit values 0 to 4, UiChoice
 * and UnionChoice count up from 1, and UIContext uses 0 and 1.
 */
namespace QualaZo.QualaZo_II.Tools
{
    enum StateAction
    {
        Ignore = 0x00000000,
        Verify = 0x00000001,
        Close = 0x00000002,
        AutoCache = 0x00000003,
        AutoCacheFlush = 0x00000004
    }

    enum UiChoice
    {
        All = 1,
        NoUI,
        NoBad,
        NoGood
    }

    enum UnionChoice
    {
        File = 1,
        Catalog,
        Blob,
        Signer,
        Cert
    }

    enum UIContext
    {
        Execute = 0,
        Install = 1
    }
}
