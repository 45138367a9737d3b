using System.Windows.Forms;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    /// <summary>
    /// Camera window (opened with Ctrl+Alt+C). Plain stand-in: its video came from the VLC player,
    /// which is not part of this build, so the window shows an empty video area.
    /// </summary>
    public class CamVideoWindowWFVLC : Form
    {
        public CamVideoWindowWFVLC()
        {
            Text = "Camera";
            ClientSize = new System.Drawing.Size(640, 480);
            Controls.Add(new Panel { Dock = DockStyle.Fill, BackColor = System.Drawing.Color.Black });
        }
    }
}
