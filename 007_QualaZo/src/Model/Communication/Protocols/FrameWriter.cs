/*
 * Wraps each outgoing string between a begin marker and an end marker, encodes the result as ASCII
 * and hands the bytes to the connection, returning its Send result. The markers default to "a" and
 * "\r\n" unless the three-argument constructor supplies others.
 */
using System.Text;
using QualaZo.Model.ModelApi;

namespace QualaZo.Model.Communication.Protocols
{
  class FrameWriter : IFrameWriter
  {
    IConnection iConnection;

    #region Parametry ramki

    string beginFrameData = "a";
    string endFrameData = "\r\n";

    #endregion

    public FrameWriter(IConnection iConn, string beginFrame, string endFrame)
    {
      iConnection = iConn;

      beginFrameData = beginFrame;
      endFrameData = endFrame;
    }
    public FrameWriter(IConnection iConn)
    {
      iConnection = iConn;
    }

    public bool SendFrame(string data)
    {
      string toSend = beginFrameData + data + endFrameData;
      // Encoding.ASCII turns any non-ASCII character into '?', so such data is sent altered.
      byte[] byted = Encoding.ASCII.GetBytes(toSend);
      bool bRes = iConnection.Send(byted);
      return bRes;
    }
  }
}
