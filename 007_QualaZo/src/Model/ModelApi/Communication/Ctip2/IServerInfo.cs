/*
 * Extends IServerInfoPart with version, type and serial number strings, and is internal.
 */
using System;
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IServerInfo : IServerInfoPart
    {
        String Version { get; }
        String Type { get; }
        String SerialNumber { get; }
    }
}
