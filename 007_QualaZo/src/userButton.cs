/*
 * WinForms control that puts a description label and an image button on a panel painted with a
 * linear gradient. The text, both colours and the angle are exposed as designer properties. Each
 * setter updates the stored value or the label and then calls Invalidate on the control. The
 * panel's Paint handler reads the stored colours and angle each time it draws, so new values show
 * on the panel's next repaint.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QualaZo
{
    /// <summary>
    /// One button to make call, send sms
    /// </summary>
    public partial class userButton : UserControl
    {
        #region atributes
        private Color panelColor1;
        private Color panelColor2;
        private int panelColorAngle;
        #endregion
    
        public userButton()
        {            
            InitializeComponent();
            // These styles apply to this control itself: it paints itself, is double-buffered,
            // redraws on resize and handles focus and mouse input on its own.
            this.SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.DoubleBuffer |
                ControlStyles.ResizeRedraw |
                ControlStyles.Selectable |
                ControlStyles.UserMouse |
                ControlStyles.FixedHeight |
                ControlStyles.FixedWidth, true);
        }

        #region properties
        /// <summary>
        /// text for userbutton
        /// </summary>
        [System.ComponentModel.Category("userButtons propertis")]
        public string LabelUserDescription
        {
            get
            {
                // The text lives only in the label, so there is no separate field to keep in step.
                return lUserDescription.Text;
            }
            set
            {
                lUserDescription.Text = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// adding background colour to panel (panel1 and panel2)
        /// </summary> 
        [System.ComponentModel.Category("userButtons propertis")]
        public Color ColorBackGround1
        {
            get
            {
                return panelColor1;
            }
            set
            {
                // Stored for plUser_Paint, which uses it as the gradient's start colour.
                panelColor1 = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// adding background colour to panel(panel1 and panel2)
        /// </summary>
        [System.ComponentModel.Category("userButtons propertis")]
        public Color ColorBackGround2
        {
            get
            {
                return panelColor2;
            }
            set
            {
                // Stored for plUser_Paint, which uses it as the gradient's end colour.
                panelColor2 = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// angle of the background gradient
        /// </summary>
        [System.ComponentModel.Category("userButtons propertis")]
        public int AgleBackGround
        {
            get
            {
                return panelColorAngle;
            }
            set
            {
                // Angle in degrees, measured clockwise from the x-axis: 0 runs the gradient left
                // to right and 90 runs it top to bottom.
                panelColorAngle = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// setting image to button
        /// </summary>
        public System.Drawing.Image SetImageButton { get { return this.btUserButton.Image; } set { this.btUserButton.Image = value; } }
        #endregion properties

        #region pains
        private void plUser_Paint(object sender, PaintEventArgs e)
        {
            Graphics panelGraphics = e.Graphics;
            Rectangle rect = new Rectangle(0, 0, this.plUser.Width, this.plUser.Height);
            // The brush spans the whole panel; with the panel docked to fill the 143 by 38
            // control, the gradient covers 143 by 38 pixels, running from the first colour to the
            // second.
            System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, panelColor1, panelColor2, panelColorAngle);
            panelGraphics.FillRectangle(brush, rect);
            // A new brush is made on every paint, so each one is disposed right after its fill.
            brush.Dispose();
        }

        #region label
        /// <summary>
        /// Left empty, so the label draws itself in the usual way.
        /// </summary>
        private void lUserDescription_Paint(object sender, PaintEventArgs e)
        {
        }

        #endregion//label
        #endregion paas 

    }
}
