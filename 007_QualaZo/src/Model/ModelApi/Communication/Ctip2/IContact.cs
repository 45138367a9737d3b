/*
 * A read-only contact record with nullable scalar fields, a list of phones and the ids of the
 * groups it is linked to.
 */
using QualaZo.Model.Communication.Protocols.Ctip2;
using System;
using System.Collections.Generic;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public interface IContact
    {
        uint? ContactId { get; }
        string Name { get; }
        string ExtNo { get; }
        ushort? IdExtNo { get; }
        bool? Favourite { get; }
        bool? Private { get; }
        /// <summary>
        /// This is an int?, while IPhone.PhoneId is a uint?, so matching the two needs a
        /// conversion.
        /// </summary>
        int? DefaultPhoneId { get; }
        ContactType? Type { get; }
        List<RowPhone> Phone { get; }
        List<uint> GroupId { get; }
        string Info { get; }
        string IM { get; }

    }
}
