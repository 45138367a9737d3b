/*
 * Holds a number and a comment for the multi-select list and notifies bound views when either
 * changes.
 */
using System.ComponentModel;
using QualaZo.Controller.ViewController;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
	class PhoneCTIMultiElement : IMultiElement
	{
		private string number = null;
		private string comment = null;

		#region IMultiElement Members

		public string Number
		{
			get { return number; }
			set { number = value; RisePropertyChanged("Number"); }
		}
		public string Comment
		{
			get { return comment; }
			set { comment = value; RisePropertyChanged("Comment"); }
		}

		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Each setter raises this with its property name even when the value is unchanged, so
		/// bindings always refresh.
		/// </summary>
		private void RisePropertyChanged(string propertyName)
		{
			// With no subscribers the event is null, and nothing is raised.
			if (null != PropertyChanged)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}
}
