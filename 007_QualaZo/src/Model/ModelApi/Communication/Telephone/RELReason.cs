/*
 * Release reasons with explicit gapped numbers, and small status enums keyed by single letters.
 */
namespace QualaZo.Model.ModelApi.Communication.Telephone
{
	public enum RELReason
	{
		/// <summary>
		/// Numbering starts at 1, so the default value 0 names no member; explicit values restart
		/// counting, e.g. Incorrect_Chosen_Number 15 makes User_Out_Of_Order 18, and Unknown ends
		/// at 48.
		/// </summary>
		Normal_Disconnect=1,
		Phone_Locked,
		Exceeded_Call_Time,
		Exceeded_Call_Charge,
		Call_Lack_Rights,
		Service_Accepted,
		Service_Refused,
		Choos_Number_Time_Exceeded =10,
		Incorrect_Chosen_Number =15,
		Call_Rejected,
		User_Busy,
		User_Out_Of_Order,
		No_Permission_To_CLIR =25,
		Urgent_Calls_No_Premision,
		Private_Calls_No_Promision,
		Urgent_Ring_No_Promision,
		Service_On=31,
		Service_Off,
		No_Such_Service,
		User_No_Answer=35,
		Call_Farwarded =38,
		Call_Snaffled,
		DND,			
		City_Calls_Limit_Exceeded =46,
		Wake_Service_Accomplished,
		Unknown
	}

	/// <summary>
	/// Lowercase and uppercase letters are distinct members 1 and 2 because names are
	/// case-sensitive; 0 is the unknown member.
	/// </summary>
	public enum STATCallWaiting
	{
		UNKNOWN,
		c,
		C
	}
	public enum STATLock
	{
		UNKNOWN,
		l,
		L
	}
	public enum STATDnd
	{
		UNKNOWN,
		d,
		D
	}
	public enum STATPark
	{
		UNKNOWN,
		p,
		P
	}
	public enum STATFwd
	{
		UNKNOWN,
		f,
		F
	}
	public enum STATHandset
	{
		UNKONOWN,
		H,
		h,
		o
	}
	public enum STATAcc
	{
		UNKNOWN,
		a,
		A
	}
	public enum STATQueue
	{
		UNKNOWN,
		q,
		Q
	}
}
