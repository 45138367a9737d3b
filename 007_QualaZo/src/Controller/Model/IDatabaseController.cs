/*
 * Database controller contract: it adds and removes contacts and groups, opens the database, looks
 * up contacts by number and notifies ICBAddAndRemoveObserver instances. Commands enter through
 * ServeDatabaseController, and Dispose ends its lifetime.
 */
using System;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;

using SeldaRix.Data;

namespace QualaZo.Controller.Model
{
    interface IDatabaseController : IDatabaseControllerElement, IDisposable
    {
        void AddObserver(ICBAddAndRemoveObserver observer);
        void RemoveObserver(ICBAddAndRemoveObserver observer);

        /// <summary>
        /// Add takes the target group as its second argument: a contact into a group, or a group
        /// under a parent group.
        /// </summary>
        void Add(Contact contact, Group group);
        void Add(Group group, Group parent);
        /// <summary>
        /// The three Remove overloads take a contact out of one parent group, a contact on its own,
        /// or a whole group.
        /// </summary>
        void Remove(Contact contact, Group parent);
        void Remove(Contact contact);
        void Remove(Group group);

        Group ServicesGroup { get; }


        /// <summary>
        /// Returns a bool, so callers can check whether opening the database succeeded before they
        /// use the other members.
        /// </summary>
        bool OpenDatabase();

        void TransmitAppUser();

        Contact FindContact(string number);

    }
}
