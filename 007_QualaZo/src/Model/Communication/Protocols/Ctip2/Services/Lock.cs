/*
 * Holds optional on/off and password settings for a lock request and writes them as a Lock XML
 * fragment.
 */
using System.Text;
using System.Linq;
using QualaZo.QualaZo_II.Tools;
using System.Threading;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Services
{
   class Lock : ILock, IBaseService
    {

       #region Methods

       public Lock()
       {

       }

       public Lock(bool isOn)
       {
           IsOn = isOn;
       }


        public string ToXML()
        {
            StringBuilder sb = new StringBuilder();
            // Each child element appears only when its value is set. For example, IsOn false with
            // no Password gives <Lock><OnOf>Off</OnOf></Lock>, and neither set gives
            // <Lock></Lock>.
            if (IsOn != null) sb.Append("<OnOf>" + (IsOn == true ? "On" : "Off") + "</OnOf>");
            if (Password != null) sb.Append("<Pass>" + Password + "</Pass>");
            return "<Lock>" + sb.ToString() + "</Lock>";
        }
#endregion

        #region Properties
        string password = null;
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        bool? isOn = null;
        public bool? IsOn
        {
            get { return isOn; }
            set { isOn = value; }
        }
        #endregion
    }
}
