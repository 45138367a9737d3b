/*
 * Phone database controller combining the generic database contracts with IDisposable; Update
 * takes an EDataBaseUpdateType, nested in UpdateDatabaseCmd and brought in by using static.
 */
using System;

using QualaZo.Controller.Model.ServicesControllerCommends;
using static QualaZo.Controller.ViewController.Commands.UpdateDatabaseCmd;

namespace QualaZo.Controller.Model.PhoneCTI
{
    //Commands
    internal interface IDatabaseControllerPhone : IDatabaseController, IDatabaseControllerElement, IDisposable
    {
        void Update(EDataBaseUpdateType param);
    }
}
