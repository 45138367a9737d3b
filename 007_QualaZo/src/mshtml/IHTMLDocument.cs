namespace mshtml
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Base interface of IHTMLDocument2; no member of it is called here.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("626FC520-A41E-11CF-A731-00A0C9082637")]
    public interface IHTMLDocument
    {
    }
}
