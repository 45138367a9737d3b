/*
 * Streams webcam frames into a WPF Image control. InitializeWebCam must run first: it creates the
 * capture object, subscribes the frame handler and stores the target control, which Start, Stop
 * and the settings methods all use. VideoOn records only which of Start or Stop ran last.
 */
using System.Windows.Forms;
using System.Resources;
using System.Management;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using System.Windows.Controls;
using System.Windows;
using System.Drawing;

namespace QualaZo.QualaZo_II.Tools
{
    class WebCamHelper
    {
        WebCam_Capture.WebCamCapture WebCam;
        System.Windows.Controls.Image FrameImage;
        public bool VideoOn = false;

        public void InitializeWebCam(ref System.Windows.Controls.Image ImageControl)
        {
            //Bind Web Cam's Event
            WebCam = new WebCamCapture();
            WebCam.ImageCaptured += new WebCamCapture.WebCamEventHandler(WebCam_ImageCaptured);
            FrameImage = ImageControl;
        }

        void WebCam_ImageCaptured(object source, WebcamEventArgs e)
        {
            // Each captured frame replaces the control's Source, after ImageHelper.LoadBitmap
            // converts it from a System.Drawing bitmap.
            FrameImage.Source = ImageHelper.LoadBitmap((System.Drawing.Bitmap)e.WebCamImage);
        }

        public void Start()
        {
            WebCam.Start(0);
            VideoOn = true;
        }

        public void Stop()
        {
            WebCam.Stop();
            // Clearing Source blanks the control, so the last frame does not stay on screen.
            FrameImage.Source = null;
            VideoOn = false;
        }

        public void ResolutionSetting()
        {
            WebCam.Config();
        }

        public void AdvanceSetting()
        {
            WebCam.Config2();
        }
    }
}
