/*
 * Extends the USR device description with a PABX type, number and comment. All three are plain
 * strings. The default constructor sets them empty, while the full constructor copies them in
 * after the base splits the address into host and port.
 */
using System.Xml.Serialization;

namespace QualaZo.QUALAVIK.Control
{
    /// <summary>
    /// Opis urządzenia USR modelu 2giego - PABXElement
    /// </summary>
    public class USRv2 : USRv1
    {
        #region Variables
        private string _PABXType;
        private string _PABXNumber;
        private string _Comment;
        #endregion

        #region Constructor
        public USRv2() : base()
        {
            this.Comment = "";
            this.PABXNumber = "";
            this.PABXType = "";
        }


        public USRv2(Service srcvType, string sIPAndPort, string sPABXType, string sPABXNumber, string sComment) : base(srcvType, sIPAndPort)
        {
            this.Comment = sComment;
            this.PABXNumber = sPABXNumber;
            this.PABXType = sPABXType;
        }

        #endregion

        #region Properties
        public string PABXType { get => _PABXType; set => _PABXType = value; }
        public string PABXNumber { get => _PABXNumber; set => _PABXNumber = value; }
        public string Comment { get => _Comment; set => _Comment = value; }
        #endregion

        #region Methods
        public override string ToString()
        {
            return base.ToString() + " " + this.PABXType + " " + this.PABXNumber + " " + this.Comment;
        }
        #endregion
    }
}
