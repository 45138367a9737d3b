/*
 * Three find sources numbered 0 to 2. INT_NUMBERS is the default.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public enum EDBFindSource
    {
        INT_NUMBERS,
        PUBLIC_BOOK,
        PRIVATE_BOOK
    }
}
