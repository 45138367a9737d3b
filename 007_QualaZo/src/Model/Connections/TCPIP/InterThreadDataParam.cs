/*
 * Holds a copy of the first bytes of a buffer as event data. Clone builds another instance from
 * Data, so each instance gets its own array.
 */
using System;

namespace QualaZo.Model.Connections.TCPIP
{
	public class InterThreadDataParam : global::System.EventArgs, global::System.ICloneable
	{
		private global::System.Byte[] _Data;

		public global::System.Byte[] Data
		{
			get
			{
				return this._Data;
			}
			private set
			{
				this._Data = value;
			}
		}

		/// <summary>
		/// Copies only the first size bytes, so a 1024-byte buff with size 10 gives a 10-byte Data.
		/// A size larger than buff.Length makes Array.Copy throw.
		/// </summary>
		internal InterThreadDataParam(global::System.Byte[] buff, global::System.Int32 size)
		{
			this.Data = new global::System.Byte[size];
			global::System.Array.Copy(buff, this.Data, size);
		}

		public global::System.Object Clone()
		{
			global::QualaZo.Model.Connections.TCPIP.InterThreadDataParam interThreadDataParam = new global::QualaZo.Model.Connections.TCPIP.InterThreadDataParam(this.Data, this.Data.Length);
			return interThreadDataParam;
		}
	}
}
