using System;


using QualaZo.Model.Connections.TCPIP.Error;

namespace QualaZo.Model.Connections.TCPIP
{
  // Ta klasa jest u¿ywana do wymiany danych miêdzy w¹tkiem odbiorczym po³¹czenia a w¹tkiem g³ównym
  class InterThreadErrorParam : EventArgs, ICloneable
  {
    // Dane ramki
    public SocketError Data { get; private set; }

    // Konstruktor
    public InterThreadErrorParam(SocketError error)
    {
      // Clone builds a new instance from this value, so each thread can hold its own copy of the
      // event args.
      Data = error;
    }

    // Clonable
    public object Clone()
    { return new InterThreadErrorParam(Data); }
  }
}
