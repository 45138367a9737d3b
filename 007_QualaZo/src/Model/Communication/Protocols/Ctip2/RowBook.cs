/*
 * Plain holder for one phone book row: an id, a phone number and a comment, each kept in a private
 * field and exposed unchanged through the IRowBook properties.
 */
using System.Xml.Serialization;

using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    class RowBook : IRowBook
    {
        IProtocolObjectId id;

        string phoneNumber;

        string comment;

        #region IRowBook Members

        public IProtocolObjectId Id
        {
            get { return id; }
            set { id = value; }
        }

        public string PhoneNumber
        {
            get { return phoneNumber; }
            set { phoneNumber = value; }
        }

        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        #endregion
    }
}
