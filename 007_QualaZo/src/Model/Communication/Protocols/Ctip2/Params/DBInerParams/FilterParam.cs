/*
 * Pairs an EFilterSubscriber field with a Mask string and serves as DBFindParam's Filter; its
 * XmlRoot name applies only when it is serialized on its own.
 */
using System;
using System.Xml.Serialization;
using QualaZo.Model.ModelApi.Communication.Ctip2;


namespace QualaZo.Model.Communication.Protocols.Ctip2.Params.DBInerParams
{
    [XmlRoot("Filter")]
    public class FilterParam
    {
        private EFilterSubscriber _Field;
        private String _Mask;

        public EFilterSubscriber Field
        {
            get { return this._Field; }
            set { this._Field = value; }
        }

        public String Mask
        {
            get { return this._Mask; }
            set { this._Mask = value; }
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor.
        /// </summary>
        public FilterParam()
        {
        }
    }
}
