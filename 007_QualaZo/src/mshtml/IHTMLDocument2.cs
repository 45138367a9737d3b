/*
 * Embedded MSHTML document interface that exposes only the current selection.
 */
namespace mshtml
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier, Guid("332C4425-26CB-11D0-B483-00C04FD90119")]
    public interface IHTMLDocument2 : IHTMLDocument
    {
        /// <summary>
        /// Reserves the earlier vtable slots so that selection keeps its COM slot.
        /// </summary>
        void _VtblGap1_14();

        IHTMLSelectionObject selection
        {
            [DispId(0x3f9)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
