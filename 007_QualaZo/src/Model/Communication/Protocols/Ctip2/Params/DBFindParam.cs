/*
 * Holds the parameters of a Find request: CId, an optional Source, Size, Index and a nested
 * FilterParam. XmlSerializer writes it under the root element Find.
 */
using System;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using System.Xml.Serialization;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.DBInerParams;
using QualaZo.QualaZo_II.General;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("Find")]
    public class DBFindParam : IParam
    {
        private UInt16 _CId;
        private NullableField<EDBFindSource> _Source;
        private UInt16 _Size;
        private String _Index;
        private FilterParam _Filter;

        public UInt16 CId
        {
            get { return this._CId; }
            set { this._CId = value; }
        }

        public NullableField<EDBFindSource> Source
        {
            get { return this._Source; }
            set { this._Source = value; }
        }

        public UInt16 Size
        {
            get { return this._Size; }
            set { this._Size = value; }
        }

        public String Index
        {
            get { return this._Index; }
            set { this._Index = value; }
        }

        public FilterParam Filter
        {
            get { return this._Filter; }
            set { this._Filter = value; }
        }

        /// <summary>
        /// Source is the only field set explicitly, and it starts as null through its setter. CId
        /// and Size start at 0, and Index and Filter start at null, until a caller assigns them.
        /// </summary>
        public DBFindParam()
        {
            this.Source = null;
        }
    }
}
