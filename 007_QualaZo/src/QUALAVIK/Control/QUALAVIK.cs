/*
 * Finds telephone exchanges on the local network by UDP broadcast and hands the matching ones to a
 * WPF selection dialog. A SendRqst overload clears the shared listCentrals, broadcasts a "WHO ..."
 * text and starts a one-second timer. When the timer fires, GetResp reads every waiting datagram
 * into listCentrals. GetRespList then turns each string into a USRv1 or USRv2 through UsrFactory,
 * and only entries whose Service equals SEARCH_SERVICE (XML) are raised through OnUSRListFill. The
 * dialog subscribes to that event in ShowWpfChoosDialog.
 */
using System.Net.Sockets;
using System.Net;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Windows;
using QualaZo.QUALAVIK.View;

namespace QualaZo.QUALAVIK.Control
{
	public class QUALAVIK : System.IDisposable
	{
		#region Constructor
		
		/// <summary>
		/// The socket binds to any local address on port 0, so the operating system picks a free
		/// port. Requests go to the broadcast address on port 5523. The timer is set to 1000 ms
		/// here but only starts when a request is sent.
		/// </summary>
		public QUALAVIK()
		{
			sender = new IPEndPoint(IPAddress.Any, 0);
			target = new IPEndPoint(IPAddress.Broadcast, 5523);
			udp = new UdpClient(sender);
			listCentrals = new List<string>();
			timSendRqst = new Timer();
			timSendRqst.Interval = 1000;
			timSendRqst.Tick += new System.EventHandler(timSendRqst_Tick);
		}

		#endregion Constructor
		
		#region Public Methods

		/// <summary>
		/// Reuses the shared dialog and empties its Servers list. It subscribes the dialog's
		/// handler to OnUSRListFill, then blocks in ShowDialog until the dialog closes and returns
		/// the dialog's SelectedCentral.
		/// </summary>
		public USRv1 ShowWpfChoosDialog() 
		{
			if (chooseWpfDialog == null)
			{
				chooseWpfDialog = new USRPWPFPhoneCTIWindow();
			}

            (chooseWpfDialog as USRPWPFPhoneCTIWindow).Servers.Clear();

			OnUSRListFill += (chooseWpfDialog as USRPWPFPhoneCTIWindow).qualavik_listFill;

            chooseWpfDialog.ShowDialog();

            return (chooseWpfDialog as USRPWPFPhoneCTIWindow).SelectedCentral;
		}
		
		public void SendRqst()
		{
			SendRqst("WHO XML v2");
		}

		/// <summary>
		/// The list is cleared before sending so replies from an earlier round are not mixed in.
		/// ASCII gives one byte per character, so msg.Length equals the byte count passed to Send.
		/// </summary>
		public void SendRqst(string msg)
		{
			listCentrals.Clear();
			udp.Send(Encoding.ASCII.GetBytes(msg), msg.Length, target);
			timSendRqst.Start();
		}

		/// <summary>
		/// For example, Service.NONE sends "WHO v2" and Service.XML sends "WHO XML v2", the same
		/// text as the parameterless overload.
		/// </summary>
		public void SendRqst(Service ser)
		{
			string message = "WHO ";
			
			if (ser != Service.NONE)
			{
				message += ser.ToString() + " v2";
			}
			else
			{
				message += "v2";
			}
			
			listCentrals.Clear();
			udp.Send(Encoding.ASCII.GetBytes(message), message.Length, target);
			timSendRqst.Start();
		}
		
		#endregion Public Methods
		
		#region Private Methods
		
		/// <summary>
		/// Stopping the timer first limits each send to a single read of the replies that arrived
		/// within the one-second wait.
		/// </summary>
		private void timSendRqst_Tick(object sender, System.EventArgs e)
		{
			timSendRqst.Stop();
			GetResp();
		}
		
		/// <summary>
		/// Drains every queued datagram. The event is raised only when at least one datagram was
		/// waiting and a handler is attached, and its list holds only replies parsed with Service
		/// XML.
		/// </summary>
		private void GetResp()
		{
			if (udp.Available > 0)
			{
				while (udp.Available > 0)
				{
					byte[] buf = new byte[udp.Available];
					
					// Receive overwrites the sender field with the endpoint of the replying host.
					buf = udp.Receive(ref sender);
					
					string by = ChangeCodePage.EncodeIBMLat2(buf);
					
					listCentrals.Add(by);
				}
				
				if (OnUSRListFill != null)
				{
					List<USRv1> lst = new List<USRv1>();
									
					foreach (USRv1 usr in GetRespList)
					{
						if (usr.Service == SEARCH_SERVICE)
						{
							lst.Add(usr);
						}
					}
														
					OnUSRListFill(this, new USREventArgs(lst));
				}
			}
		}

		/// <summary>
		/// The reply must split on spaces into 2, 4, 5 or 7 tokens, start with "USR" and name "v1"
		/// or "v2", otherwise null is returned. Line breaks inside tokens become spaces. For
		/// example, "USR v2 XML a b c d_e" gives USRv2(XML, "a", "b", "c", "d e").
		/// </summary>
		private USRv1 UsrFactory(string info)
		{
			USRv1 usr = null;
			
			string[] sTokens = info.Split(' ');
			
			if ((sTokens.Length == V1SHORT_TOKENS) ||
				(sTokens.Length == V1_TOKENS) ||
				(sTokens.Length == V2SHORT_TOKENS) ||
				(sTokens.Length == V2_TOKENS))
			{
				for (int i = 0; i < sTokens.Length; i++)
				{
					string tmp = sTokens[i].Replace("\r\n\0"," ");
                    sTokens[i] = tmp.Replace("\r\n", " "); 
				}	
				
				if (sTokens[0].Equals("USR"))
				{
					if (sTokens[1].Equals("v1"))
					{
						usr = ParseUSRv1(sTokens);
					}
					else if (sTokens[1].Equals("v2"))
					{
						usr = ParseUSRv2(sTokens);
					}
				}
			}
			
			return usr;
		}

		private USRv1 ParseUSRv1(string[] sTokens)
		{
			USRv1 usr = null;

			if (sTokens.Length == V1SHORT_TOKENS)
			{
				usr = new USRv1();
			}
			else if (sTokens.Length == V1_TOKENS)
			{
				usr = new USRv1(ConvertStrToService(sTokens[2]), sTokens[3]);
			}
			
			return usr;
		}
		
		private USRv2 ParseUSRv2(string[] sTokens)
		{
			USRv2 usr = null;

			if (sTokens.Length == V2SHORT_TOKENS)
			{
				usr = new USRv2();
				usr.PABXType = sTokens[2];
				usr.PABXNumber = sTokens[3];
				usr.Comment = sTokens[4].Replace('_', ' ');
			}
			else if (sTokens.Length == V2_TOKENS)
			{
				usr = new USRv2(ConvertStrToService(sTokens[2]), sTokens[3], sTokens[4], sTokens[5], sTokens[6].Replace('_', ' '));
			}
			
			return usr;
		}

		/// <summary>
		/// IsDefined is case-sensitive, so Parse is reached only for an exact member name. "2PHONE"
		/// is mapped by hand because an enum member name cannot start with a digit. Any other text
		/// gives NONE.
		/// </summary>
		private Service ConvertStrToService(string arg)
		{
			if (System.Enum.IsDefined(typeof(Service), arg))
			{
				return (Service)System.Enum.Parse(typeof(Service), arg, true);
			}
			else if (arg == "2PHONE")
			{
				return Service.PHONE2;
			}
			else
			{
				return Service.NONE;
			}
		}
		
		#endregion Private Methods
		
		#region Private Properties
		
		/// <summary>
		/// Returns null, not an empty list, when no reply strings were collected. Replies that
		/// UsrFactory cannot parse are dropped.
		/// </summary>
		private List<USRv1> GetRespList
		{
			get
			{
				List<USRv1> lst = null;
				
				if (listCentrals.Count > 0)
				{
					lst = new List<USRv1>();
					
					foreach (string str in listCentrals)
					{
						USRv1 usr = UsrFactory(str);
						if (usr != null)
						{
							lst.Add(usr);
						}
					}	
				}
				
				return lst;
			}
		}

		#endregion Private Properties
		
		#region Private Fields
		
		/// <summary>
		/// Token counts that UsrFactory accepts: v1 replies have 2 or 4 tokens and v2 replies have
		/// 5 or 7, with the longer forms carrying a service name.
		/// </summary>
		private const int V1SHORT_TOKENS = 2;
		private const int V1_TOKENS = 4;
		private const int V2SHORT_TOKENS = 5;
		private const int V2_TOKENS= 7;
		
		private Service SEARCH_SERVICE = Service.XML;
		
		private List<string> listCentrals = null;
		private Timer timSendRqst = null;
		private UdpClient udp = null;
		private IPEndPoint sender = null;
		private IPEndPoint target = null;
		
		#endregion Private Fields

		#region Public Events
		
		public System.EventHandler<USREventArgs> OnUSRListFill;

		#endregion Public Events

		#region Public IDisposable Methods

		public void Dispose()
		{
			timSendRqst.Dispose();
			udp.Close();
		}
		#endregion Public IDisposable Methods

		/// <summary>
		/// Static, so one dialog instance is shared across every QUALAVIK object and reused.
		/// </summary>
		private static System.Windows.Window chooseWpfDialog = null;
	}
}
