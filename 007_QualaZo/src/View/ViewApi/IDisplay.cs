/*
 * Declares a phone display driven by one method per call phase, from a cleared screen and handset
 * up to dialing, connecting, ringing and connected.
 */
namespace QualaZo.View.ViewApi
{
    public interface IDisplay
    {
        void ClearDisplay();
        void ShowHandsetUp();
        void ShowDialNumber(string dialNumber);
        void ShowConnecting();
        void ShowNoConnection();
        void ShowConnected();
        void ShowRing(string fromNumber, string toNumber);
    }
}
