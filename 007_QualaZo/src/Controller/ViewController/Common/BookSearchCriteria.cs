/*
 * Holds the parameters of a phone-book search as plain settable properties, with no checks on the
 * values.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Controller.ViewController.Common
{
	public class BookSearchCriteria
	{
		/// <summary>
		/// A new instance starts at position "0" with a size of 1 on the INT_NUMBERS source, and
		/// leaves Filter and Mask null.
		/// </summary>
		public BookSearchCriteria()
		{
			Position = "0";
			Size = 1;
			Source = EDBFindSource.INT_NUMBERS;
		}

		/// <summary>
		/// Being nullable, Filter can also express that no subscriber filter is chosen.
		/// </summary>
		private EFilterSubscriber? _Filter;
		public EFilterSubscriber? Filter
		{
			get { return _Filter; }
			set { _Filter = value; }
		}

		private string _Position;
		public string Position
		{
			get { return _Position; }
			set { _Position = value; }
		}

		private ushort _Size;
		public ushort Size
		{
			get { return _Size; }
			set { _Size = value; }
		}

		private string _Mask;
		public string Mask
		{
			get { return _Mask; }
			set { _Mask = value; }
		}

		private EDBFindSource _Source;
		public EDBFindSource Source
		{
			get { return _Source; }
			set { _Source = value; }
		}
	}
}
