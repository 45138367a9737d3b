/*
 * MSHTML text range interface that exposes just its text property, read and written as a BSTR
 * string.
 */
using System;
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [TypeIdentifier]
    [Guid("3050F220-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLTxtRange
    {
        /// <summary>
        /// Keeps text at its COM vtable position.
        /// </summary>
        void _VtblGap1_1();

        string text
        {
            [DispId(1004)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
            [DispId(1004)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
