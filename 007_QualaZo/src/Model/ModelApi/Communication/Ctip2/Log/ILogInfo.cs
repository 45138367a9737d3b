/*
 * Login data; RecAccess and AppType can be written after creation, the other members are
 * read-only, and nullable ones may hold no value.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2.Log
{
    interface ILogInfo
    {
        LogType? LogType { get; }
        string Comment { get; }
        int? Id { get; }
        string Number { get; }
        ELogLangType? Language { get; }
        ELogLicenceType? Licence { get; }
        bool? PassTmp { get; }
        bool? RecAccess { get; set; }
        EVoIPAppType? AppType { get; set; }
        bool IsLogInAgain { get; }
    }
}
