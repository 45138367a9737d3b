namespace QualaZo
{
    partial class userButton
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lUserDescription = new System.Windows.Forms.Label();
            this.btUserButton = new System.Windows.Forms.Button();
            this.plUser = new System.Windows.Forms.Panel();
            this.plUser.SuspendLayout();
            this.SuspendLayout();
            // 
            // lUserDescription
            // 
            this.lUserDescription.BackColor = System.Drawing.Color.Transparent;
            this.lUserDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lUserDescription.ForeColor = System.Drawing.Color.Black;
            this.lUserDescription.Location = new System.Drawing.Point(34, 4);
            this.lUserDescription.Name = "lUserDescription";
            this.lUserDescription.Size = new System.Drawing.Size(106, 30);
            this.lUserDescription.TabIndex = 15;
            this.lUserDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lUserDescription.Paint += new System.Windows.Forms.PaintEventHandler(this.lUserDescription_Paint);
            // 
            // btUserButton
            // 
            this.btUserButton.Location = new System.Drawing.Point(2, 8);
            this.btUserButton.Name = "btUserButton";
            this.btUserButton.Size = new System.Drawing.Size(26, 23);
            this.btUserButton.TabIndex = 14;
            this.btUserButton.UseVisualStyleBackColor = true;
            // 
            // plUser
            // 
            this.plUser.Controls.Add(this.lUserDescription);
            this.plUser.Controls.Add(this.btUserButton);
            this.plUser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plUser.Location = new System.Drawing.Point(0, 0);
            this.plUser.Name = "plUser";
            this.plUser.Size = new System.Drawing.Size(143, 38);
            this.plUser.TabIndex = 16;
            this.plUser.Paint += new System.Windows.Forms.PaintEventHandler(this.plUser_Paint);
            // 
            // userButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.plUser);
            this.Name = "userButton";
            this.Size = new System.Drawing.Size(143, 38);
            this.plUser.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label lUserDescription;
        private System.Windows.Forms.Button btUserButton;
        private System.Windows.Forms.Panel plUser;
    }
}
