namespace QualaZo.Model.Storage.Common
{
	/// <summary>
	/// Represents the details of a recordset navigation.
	/// </summary>
	public class NavigationOption : INavigationOption
	{
		/// <summary>
		/// A new option describes a single page that is both first and last, with nothing further
		/// to load.
		/// </summary>
		public NavigationOption()
		{
			IsFirst = true;
			IsLast = true;
			HasMoreData = false;
		}

		/// <summary>
		/// Recordset navigation is in first page.
		/// </summary>
		public bool IsFirst { get; set; }

		/// <summary>
		/// Recordset navigation is in last page.
		/// </summary>
		public bool IsLast { get; set; }

		/// <summary>
		/// Recordset contains more data - cannot move into last page.
		/// </summary>
		public bool HasMoreData { get; set; }

		/// <summary>
		/// Page number is index from 0.
		/// </summary>
		public uint PageNo { get; set; }
	}
}
