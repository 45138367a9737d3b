/*
 * Parameter objects for editing (Edit root) and adding (Add root) a row-book entry. Both
 * constructors default Source to PUBLIC_BOOK, so callers set it only for another source.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
	using System;
	using System.Xml.Serialization;
	using QualaZo.Model.ModelApi.Communication.Ctip2;
	using QualaZo.Model.Communication.Protocols.Ctip2.Params.DBInerParams;
	using QualaZo.QualaZo_II.General;

	[XmlRoot("Edit")]
	public class DBEditParam : IParam
	{
		public UInt16 CId { get; set; }
		public NullableField<EDBFindSource> Source { get; set; }
		/// <summary>
		/// Index identifies the entry being edited; the Add variant has no such field.
		/// </summary>
		public string Index { get; set; }
		public RowBookParam RowBook { get; set; }
		public DBEditParam()
			: base()
		{
			Source = EDBFindSource.PUBLIC_BOOK;
		}
	}

	[XmlRoot("Add")]
	public class DBAddParam : IParam
	{
		public UInt16 CId { get; set; }
		public NullableField<EDBFindSource> Source { get; set; }
		public RowBookParam RowBook { get; set; }
		public DBAddParam()
			: base()
		{
			Source = EDBFindSource.PUBLIC_BOOK;
		}
	}
}
