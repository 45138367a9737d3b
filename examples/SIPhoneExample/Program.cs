// 005 example: phone 1001 registers and calls 1002 on the pjsua2 stand-in (stubs/pjsua2), whose
// registrar runs in this process; 1002 answers. Prints the registration and the call states.
// Usage: SIPhoneExample.exe [registrar host, default pbx.test]
using System;
using SIPhone.Wrapper;

class Program
{
    static int Main(string[] args)
    {
        string host = args.Length > 0 ? args[0] : "pbx.test";

        var callee = new SIPhone.SIPhone();
        callee.OnIncomingCall += (s, e) =>
        {
            Console.WriteLine("1002 rings: " + e.Data.GetCallText());
            callee.AnswerCall(e.Data.CallObject.getId().Value);
        };
        callee.CreateAccount("1002@" + host, "secret");
        callee.ReRegisterAccount();

        var phone = new SIPhone.SIPhone();
        phone.OnRegisterStateChange += (s, e) => Console.WriteLine("1001 registered: " + ((SIPAccount)s).Registered);
        phone.OnCallStateChange += (s, e) => Console.WriteLine("1001 call state: " + ((SIPCall)s).State);
        phone.CreateAccount("1001@" + host, "secret");
        phone.ReRegisterAccount();

        int? id = phone.MakeCall("sip:1002@" + host);
        Console.WriteLine("1001 call id: " + id);
        if (id.HasValue)
        {
            phone.HoldCall(id.Value);
            phone.UnHoldCall(id.Value);
            phone.HangUpCall(id.Value);
        }
        var last = phone.State;
        phone.CloseLibrary();
        callee.CloseLibrary();
        return last == pjsip_inv_state.PJSIP_INV_STATE_DISCONNECTED ? 0 : 1;
    }
}
