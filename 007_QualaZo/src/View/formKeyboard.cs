/*
 * Shows a borderless 146 by 190 form holding a 3-by-4 phone keypad (1 to 9, then *, 0 and #) in
 * plKeyboard, with a small close button at the top right. Mouse presses, moves and releases on the
 * form surface, key releases and closing are passed to an actionsKeyboard created with this form.
 * A DrawingGradient paints the background. Thin black panels docked to the edges draw a frame.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace QualaZo.View
{
	public class formKeyboard : global::System.Windows.Forms.Form
	{
		/// <summary>
		/// This is created before InitializeComponent runs, so while its constructor executes the
		/// form's child controls are still null.
		/// </summary>
		private actionsKeyboard actKeyboard;

		private global::System.Windows.Forms.Button btKey1;

		private global::System.Windows.Forms.Button btKey2;

		private global::System.Windows.Forms.Button btKey3;

		private global::System.Windows.Forms.Button btKey6;

		private global::System.Windows.Forms.Button btKey5;

		private global::System.Windows.Forms.Button btKey4;

		private global::System.Windows.Forms.Button btKey9;

		private global::System.Windows.Forms.Button btKey8;

		private global::System.Windows.Forms.Button btKey7;

		/// <summary>
		/// btKey10 is the * key and btKey11 is the # key. They sit at the bottom left and bottom
		/// right of the keypad.
		/// </summary>
		private global::System.Windows.Forms.Button btKey11;

		private global::System.Windows.Forms.Button btKey0;

		private global::System.Windows.Forms.Button btKey10;

		/// <summary>
		/// The frame panels are 1 pixel wide on the left and 2 on the right and bottom. The 2-pixel
		/// top panel is hidden.
		/// </summary>
		private global::System.Windows.Forms.Panel plLeft;

		private global::System.Windows.Forms.Panel plTop;

		private global::System.Windows.Forms.Panel plRight;

		private global::System.Windows.Forms.Panel plBottom;

		private global::System.Windows.Forms.Panel plKeyboard;

		private global::System.Windows.Forms.Button btClose;

		private global::QualaZo.View.GUI.Graphic.Draw.DrawingGradient drawGradient = new global::QualaZo.View.GUI.Graphic.Draw.DrawingGradient();

		private global::System.ComponentModel.IContainer components;

		/// <summary>
		/// The base method is not called, so the background comes only from the gradient drawing.
		/// </summary>
		protected override void OnPaintBackground(global::System.Windows.Forms.PaintEventArgs pevent)
		{
			this.drawGradient.OnPaintGradientDefaultForm(this, pevent);
		}

		public formKeyboard()
		{
			this.actKeyboard = new global::QualaZo.actionsKeyboard(this);
			this.InitializeComponent();
			// UserPaint with AllPaintingInWmPaint and DoubleBuffer draws the background and the
			// content in one buffered pass. ResizeRedraw repaints the whole form on a resize.
			this.SetStyle(global::System.Windows.Forms.ControlStyles.UserPaint | global::System.Windows.Forms.ControlStyles.ResizeRedraw | global::System.Windows.Forms.ControlStyles.FixedWidth | global::System.Windows.Forms.ControlStyles.FixedHeight | global::System.Windows.Forms.ControlStyles.Selectable | global::System.Windows.Forms.ControlStyles.UserMouse | global::System.Windows.Forms.ControlStyles.SupportsTransparentBackColor | global::System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | global::System.Windows.Forms.ControlStyles.DoubleBuffer, true);
			this.SetStyle(global::System.Windows.Forms.ControlStyles.ResizeRedraw, true);
		}

		private void formKeyboard_Load(global::System.Object sender, global::System.EventArgs e)
		{
		}

		private void btKey2_Click(global::System.Object sender, global::System.EventArgs e)
		{
		}

		private void btKey1_Click(global::System.Object sender, global::System.EventArgs e)
		{
		}

		private void btKey3_Click(global::System.Object sender, global::System.EventArgs e)
		{
		}

		private void button1_Click(global::System.Object sender, global::System.EventArgs e)
		{
		}

		private void button9_Click(global::System.Object sender, global::System.EventArgs e)
		{
		}

		private void btKey0_Click(global::System.Object sender, global::System.EventArgs e)
		{
		}

		private void btKey11_Click(global::System.Object sender, global::System.EventArgs e)
		{
		}

		private void btKey8_Click(global::System.Object sender, global::System.EventArgs e)
		{
		}

		private void btKey9_Click(global::System.Object sender, global::System.EventArgs e)
		{
		}

		private void btKey7_Click(global::System.Object sender, global::System.EventArgs e)
		{
		}

		private void btKey4_Click(global::System.Object sender, global::System.EventArgs e)
		{
		}

		private void btKey5_Click(global::System.Object sender, global::System.EventArgs e)
		{
		}

		/// <summary>
		/// Only events on the form surface arrive here. Clicks on the buttons or panels go to those
		/// controls.
		/// </summary>
		private void formKeyboard_MouseDown(global::System.Object sender, global::System.Windows.Forms.MouseEventArgs e)
		{
			this.actKeyboard.MouseDown(e);
		}

		private void formKeyboard_MouseUp(global::System.Object sender, global::System.Windows.Forms.MouseEventArgs e)
		{
			this.actKeyboard.MouseUp(e);
		}

		private void formKeyboard_MouseMove(global::System.Object sender, global::System.Windows.Forms.MouseEventArgs e)
		{
			this.actKeyboard.MouseMove(e);
		}

		/// <summary>
		/// KeyPreview is on, so key releases reach this handler even while a keypad button has
		/// focus.
		/// </summary>
		private void formKeyboard_KeyUp(global::System.Object sender, global::System.Windows.Forms.KeyEventArgs e)
		{
			this.actKeyboard.KeyUp(e);
		}

		/// <summary>
		/// actKeyboard receives the FormClosingEventArgs and can set Cancel to keep the form open.
		/// </summary>
		private void formKeyboard_FormClosing(global::System.Object sender, global::System.Windows.Forms.FormClosingEventArgs e)
		{
			this.actKeyboard.FormClosing(e);
		}

		/// <summary>
		/// Close raises FormClosing first, so actKeyboard.FormClosing runs and can stop the close.
		/// </summary>
		private void btClose_Click(global::System.Object sender, global::System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// InitializeComponent never assigns components, so it stays null and only base.Dispose
		/// runs.
		/// </summary>
		protected override void Dispose(global::System.Boolean disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays the keys out in columns at x 3, 48 and 93 and rows at y 3, 36, 69 and 102. Each key
		/// is 39 by 27, leaving 6-pixel gaps, for example 3 + 39 + 6 = 48. btKey6 and btKey10 are
		/// wired to button1_Click and button9_Click. StartPosition is Manual, so the form opens at
		/// its Location property and not at a place the system picks.
		/// </summary>
		private void InitializeComponent()
		{
			global::System.ComponentModel.ComponentResourceManager componentResourceManager = new global::System.ComponentModel.ComponentResourceManager(typeof(global::QualaZo.View.formKeyboard));
			this.btKey1 = new global::System.Windows.Forms.Button();
			this.btKey2 = new global::System.Windows.Forms.Button();
			this.btKey3 = new global::System.Windows.Forms.Button();
			this.btKey6 = new global::System.Windows.Forms.Button();
			this.btKey5 = new global::System.Windows.Forms.Button();
			this.btKey4 = new global::System.Windows.Forms.Button();
			this.btKey9 = new global::System.Windows.Forms.Button();
			this.btKey8 = new global::System.Windows.Forms.Button();
			this.btKey7 = new global::System.Windows.Forms.Button();
			this.btKey11 = new global::System.Windows.Forms.Button();
			this.btKey0 = new global::System.Windows.Forms.Button();
			this.btKey10 = new global::System.Windows.Forms.Button();
			this.plLeft = new global::System.Windows.Forms.Panel();
			this.plTop = new global::System.Windows.Forms.Panel();
			this.plRight = new global::System.Windows.Forms.Panel();
			this.plBottom = new global::System.Windows.Forms.Panel();
			this.plKeyboard = new global::System.Windows.Forms.Panel();
			this.btClose = new global::System.Windows.Forms.Button();
			this.plKeyboard.SuspendLayout();
			base.SuspendLayout();
			this.btKey1.Anchor = global::System.Windows.Forms.AnchorStyles.Top;
			this.btKey1.BackColor = global::System.Drawing.Color.Gainsboro;
			this.btKey1.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12f, global::System.Drawing.FontStyle.Bold);
			this.btKey1.Location = new global::System.Drawing.Point(3, 3);
			this.btKey1.Name = "btKey1";
			this.btKey1.Size = new global::System.Drawing.Size(39, 27);
			this.btKey1.TabIndex = 0;
			this.btKey1.Text = "1";
			this.btKey1.UseVisualStyleBackColor = false;
			this.btKey1.Click += new global::System.EventHandler(this.btKey1_Click);
			this.btKey2.Anchor = global::System.Windows.Forms.AnchorStyles.Top;
			this.btKey2.BackColor = global::System.Drawing.Color.Gainsboro;
			this.btKey2.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12f, global::System.Drawing.FontStyle.Bold);
			this.btKey2.Location = new global::System.Drawing.Point(48, 3);
			this.btKey2.Name = "btKey2";
			this.btKey2.Size = new global::System.Drawing.Size(39, 27);
			this.btKey2.TabIndex = 1;
			this.btKey2.Text = "2";
			this.btKey2.UseVisualStyleBackColor = false;
			this.btKey2.Click += new global::System.EventHandler(this.btKey2_Click);
			this.btKey3.Anchor = global::System.Windows.Forms.AnchorStyles.Top;
			this.btKey3.BackColor = global::System.Drawing.Color.Gainsboro;
			this.btKey3.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12f, global::System.Drawing.FontStyle.Bold);
			this.btKey3.Location = new global::System.Drawing.Point(93, 3);
			this.btKey3.Name = "btKey3";
			this.btKey3.Size = new global::System.Drawing.Size(39, 27);
			this.btKey3.TabIndex = 2;
			this.btKey3.Text = "3";
			this.btKey3.UseVisualStyleBackColor = false;
			this.btKey3.Click += new global::System.EventHandler(this.btKey3_Click);
			this.btKey6.Anchor = global::System.Windows.Forms.AnchorStyles.Top;
			this.btKey6.BackColor = global::System.Drawing.Color.Gainsboro;
			this.btKey6.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12f, global::System.Drawing.FontStyle.Bold);
			this.btKey6.Location = new global::System.Drawing.Point(93, 36);
			this.btKey6.Name = "btKey6";
			this.btKey6.Size = new global::System.Drawing.Size(39, 27);
			this.btKey6.TabIndex = 5;
			this.btKey6.Text = "6";
			this.btKey6.UseVisualStyleBackColor = false;
			this.btKey6.Click += new global::System.EventHandler(this.button1_Click);
			this.btKey5.Anchor = global::System.Windows.Forms.AnchorStyles.Top;
			this.btKey5.BackColor = global::System.Drawing.Color.Gainsboro;
			this.btKey5.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12f, global::System.Drawing.FontStyle.Bold);
			this.btKey5.Location = new global::System.Drawing.Point(48, 36);
			this.btKey5.Name = "btKey5";
			this.btKey5.Size = new global::System.Drawing.Size(39, 27);
			this.btKey5.TabIndex = 4;
			this.btKey5.Text = "5";
			this.btKey5.UseVisualStyleBackColor = false;
			this.btKey5.Click += new global::System.EventHandler(this.btKey5_Click);
			this.btKey4.Anchor = global::System.Windows.Forms.AnchorStyles.Top;
			this.btKey4.BackColor = global::System.Drawing.Color.Gainsboro;
			this.btKey4.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12f, global::System.Drawing.FontStyle.Bold);
			this.btKey4.Location = new global::System.Drawing.Point(3, 36);
			this.btKey4.Name = "btKey4";
			this.btKey4.Size = new global::System.Drawing.Size(39, 27);
			this.btKey4.TabIndex = 3;
			this.btKey4.Text = "4";
			this.btKey4.UseVisualStyleBackColor = false;
			this.btKey4.Click += new global::System.EventHandler(this.btKey4_Click);
			this.btKey9.Anchor = global::System.Windows.Forms.AnchorStyles.Top;
			this.btKey9.BackColor = global::System.Drawing.Color.Gainsboro;
			this.btKey9.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12f, global::System.Drawing.FontStyle.Bold);
			this.btKey9.Location = new global::System.Drawing.Point(93, 69);
			this.btKey9.Name = "btKey9";
			this.btKey9.Size = new global::System.Drawing.Size(39, 27);
			this.btKey9.TabIndex = 8;
			this.btKey9.Text = "9";
			this.btKey9.UseVisualStyleBackColor = false;
			this.btKey9.Click += new global::System.EventHandler(this.btKey9_Click);
			this.btKey8.Anchor = global::System.Windows.Forms.AnchorStyles.Top;
			this.btKey8.BackColor = global::System.Drawing.Color.Gainsboro;
			this.btKey8.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12f, global::System.Drawing.FontStyle.Bold);
			this.btKey8.Location = new global::System.Drawing.Point(48, 69);
			this.btKey8.Name = "btKey8";
			this.btKey8.Size = new global::System.Drawing.Size(39, 27);
			this.btKey8.TabIndex = 7;
			this.btKey8.Text = "8";
			this.btKey8.UseVisualStyleBackColor = false;
			this.btKey8.Click += new global::System.EventHandler(this.btKey8_Click);
			this.btKey7.Anchor = global::System.Windows.Forms.AnchorStyles.Top;
			this.btKey7.BackColor = global::System.Drawing.Color.Gainsboro;
			this.btKey7.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12f, global::System.Drawing.FontStyle.Bold);
			this.btKey7.Location = new global::System.Drawing.Point(3, 69);
			this.btKey7.Name = "btKey7";
			this.btKey7.Size = new global::System.Drawing.Size(39, 27);
			this.btKey7.TabIndex = 6;
			this.btKey7.Text = "7";
			this.btKey7.UseVisualStyleBackColor = false;
			this.btKey7.Click += new global::System.EventHandler(this.btKey7_Click);
			this.btKey11.Anchor = global::System.Windows.Forms.AnchorStyles.Top;
			this.btKey11.BackColor = global::System.Drawing.Color.Gainsboro;
			this.btKey11.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12f, global::System.Drawing.FontStyle.Bold);
			this.btKey11.Location = new global::System.Drawing.Point(93, 102);
			this.btKey11.Name = "btKey11";
			this.btKey11.Size = new global::System.Drawing.Size(39, 27);
			this.btKey11.TabIndex = 11;
			this.btKey11.Text = "#";
			this.btKey11.UseVisualStyleBackColor = false;
			this.btKey11.Click += new global::System.EventHandler(this.btKey11_Click);
			this.btKey0.Anchor = global::System.Windows.Forms.AnchorStyles.Top;
			this.btKey0.BackColor = global::System.Drawing.Color.Gainsboro;
			this.btKey0.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12f, global::System.Drawing.FontStyle.Bold);
			this.btKey0.Location = new global::System.Drawing.Point(48, 102);
			this.btKey0.Name = "btKey0";
			this.btKey0.Size = new global::System.Drawing.Size(39, 27);
			this.btKey0.TabIndex = 9;
			this.btKey0.Text = "0";
			this.btKey0.UseVisualStyleBackColor = false;
			this.btKey0.Click += new global::System.EventHandler(this.btKey0_Click);
			this.btKey10.Anchor = global::System.Windows.Forms.AnchorStyles.Top;
			this.btKey10.BackColor = global::System.Drawing.Color.Gainsboro;
			this.btKey10.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 12f, global::System.Drawing.FontStyle.Bold);
			this.btKey10.Location = new global::System.Drawing.Point(3, 102);
			this.btKey10.Name = "btKey10";
			this.btKey10.Size = new global::System.Drawing.Size(39, 27);
			this.btKey10.TabIndex = 10;
			this.btKey10.Text = "*";
			this.btKey10.UseVisualStyleBackColor = false;
			this.btKey10.Click += new global::System.EventHandler(this.button9_Click);
			this.plLeft.BackColor = global::System.Drawing.Color.Black;
			this.plLeft.Dock = global::System.Windows.Forms.DockStyle.Left;
			this.plLeft.Location = new global::System.Drawing.Point(0, 0);
			this.plLeft.Name = "plLeft";
			this.plLeft.Size = new global::System.Drawing.Size(1, 190);
			this.plLeft.TabIndex = 12;
			this.plTop.BackColor = global::System.Drawing.Color.Black;
			this.plTop.Dock = global::System.Windows.Forms.DockStyle.Top;
			this.plTop.Location = new global::System.Drawing.Point(1, 0);
			this.plTop.Name = "plTop";
			this.plTop.Size = new global::System.Drawing.Size(145, 2);
			this.plTop.TabIndex = 13;
			this.plTop.Visible = false;
			this.plRight.BackColor = global::System.Drawing.Color.Black;
			this.plRight.Dock = global::System.Windows.Forms.DockStyle.Right;
			this.plRight.Location = new global::System.Drawing.Point(144, 2);
			this.plRight.Name = "plRight";
			this.plRight.Size = new global::System.Drawing.Size(2, 188);
			this.plRight.TabIndex = 14;
			this.plBottom.BackColor = global::System.Drawing.Color.Black;
			this.plBottom.Dock = global::System.Windows.Forms.DockStyle.Bottom;
			this.plBottom.Location = new global::System.Drawing.Point(1, 188);
			this.plBottom.Name = "plBottom";
			this.plBottom.Size = new global::System.Drawing.Size(143, 2);
			this.plBottom.TabIndex = 15;
			this.plKeyboard.BackColor = global::System.Drawing.Color.Transparent;
			this.plKeyboard.Controls.Add(this.btKey11);
			this.plKeyboard.Controls.Add(this.btKey0);
			this.plKeyboard.Controls.Add(this.btKey10);
			this.plKeyboard.Controls.Add(this.btKey9);
			this.plKeyboard.Controls.Add(this.btKey8);
			this.plKeyboard.Controls.Add(this.btKey7);
			this.plKeyboard.Controls.Add(this.btKey6);
			this.plKeyboard.Controls.Add(this.btKey5);
			this.plKeyboard.Controls.Add(this.btKey4);
			this.plKeyboard.Controls.Add(this.btKey3);
			this.plKeyboard.Controls.Add(this.btKey2);
			this.plKeyboard.Controls.Add(this.btKey1);
			this.plKeyboard.Location = new global::System.Drawing.Point(6, 43);
			this.plKeyboard.Name = "plKeyboard";
			this.plKeyboard.Size = new global::System.Drawing.Size(135, 137);
			this.plKeyboard.TabIndex = 16;
			this.btClose.Anchor = (global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right);
			this.btClose.BackColor = global::System.Drawing.Color.Transparent;
			this.btClose.Image = (global::System.Drawing.Image)componentResourceManager.GetObject("btClose.Image");
			this.btClose.ImeMode = global::System.Windows.Forms.ImeMode.NoControl;
			this.btClose.Location = new global::System.Drawing.Point(126, 7);
			this.btClose.Name = "btClose";
			this.btClose.Size = new global::System.Drawing.Size(16, 16);
			this.btClose.TabIndex = 17;
			this.btClose.UseVisualStyleBackColor = false;
			this.btClose.Click += new global::System.EventHandler(this.btClose_Click);
			base.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = global::System.Drawing.Color.FromArgb(212, 208, 200);
			base.ClientSize = new global::System.Drawing.Size(146, 190);
			base.Controls.Add(this.btClose);
			base.Controls.Add(this.plKeyboard);
			base.Controls.Add(this.plBottom);
			base.Controls.Add(this.plRight);
			base.Controls.Add(this.plTop);
			base.Controls.Add(this.plLeft);
			base.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.None;
			base.KeyPreview = true;
			base.Name = "formKeyboard";
			base.StartPosition = global::System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Keyboard";
			base.Load += new global::System.EventHandler(this.formKeyboard_Load);
			base.MouseUp += new global::System.Windows.Forms.MouseEventHandler(this.formKeyboard_MouseUp);
			base.MouseDown += new global::System.Windows.Forms.MouseEventHandler(this.formKeyboard_MouseDown);
			base.KeyUp += new global::System.Windows.Forms.KeyEventHandler(this.formKeyboard_KeyUp);
			base.FormClosing += new global::System.Windows.Forms.FormClosingEventHandler(this.formKeyboard_FormClosing);
			base.MouseMove += new global::System.Windows.Forms.MouseEventHandler(this.formKeyboard_MouseMove);
			this.plKeyboard.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
