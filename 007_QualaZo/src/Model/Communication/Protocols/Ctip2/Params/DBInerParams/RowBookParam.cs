/*
 * A plain data holder that XmlSerializer maps to a RowBook root element, carrying a Number and a
 * Comment string through public properties backed by private fields.
 */
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params.DBInerParams
{
    /// <summary>
    /// Only the root element name is fixed here, so XmlSerializer writes and reads the two
    /// properties as child elements named Number and Comment.
    /// </summary>
    [XmlRoot("RowBook")]
    public class RowBookParam
    {
        #region Fields
        private string number;
        private string comment;
        #endregion

        #region Properties
        /// <summary>
        /// Numer telefonu
        /// </summary>
        public string Number
        {
            get { return number; }
            set { number = value; }
        }

        /// <summary>
        /// Komentarz
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }
        #endregion
    }
}
