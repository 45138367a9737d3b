/*
 * MSHTML selection interface whose createRange hands back the range as an untyped IDispatch
 * object.
 */
namespace mshtml
{
    using System;
    using System.Runtime.InteropServices;

    [TypeIdentifier, Guid("3050F25A-98B5-11CF-BB82-00AA00BDCE0B"), ComImport]
    public interface IHTMLSelectionObject
    {
        [DispId(0x3e9)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object createRange();
    }
}
