/*
 * A WinForms base control that tracks selected and hovered state and paints itself in layers. The
 * layers are the default drawing, then a full fill in the selection colour, then a hover border
 * with a translucent tint. Mouse enter and leave flip the hover flag and force a repaint. Setting
 * Selected to a new value focuses the control on select and recolours the text of child and
 * grandchild controls. It also raises the matching select event, but only while selection is
 * allowed. Subclasses change the look by overriding the three Paint methods, which OnPaint calls
 * in a fixed order so later layers draw over earlier ones.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QualaZo.View.GUI.BaseComponent
{
    public class BaseUserControl : UserControl, IBaseUserControl
    {
        /// <summary>
        /// Current selection state; change it through Selected so that focus, text colour and
        /// events follow.
        /// </summary>
        protected bool selected = false;
        protected bool hovered = false;

        /// <summary>
        /// When false, the selection fill is not painted and select events are not raised, though
        /// the text colour still changes.
        /// </summary>
        protected bool canSelected = true;
        protected bool canHovered = true;

        protected Color selectedColor = SystemColors.Highlight;
        protected Color hoveredColor = SystemColors.Highlight;
        protected Color defaultColor = SystemColors.Control;

        protected Color textColor = SystemColors.ControlText;
        protected Color textActiveColor = SystemColors.HighlightText;

        /// <summary>
        /// Backing delegates for the custom event accessors below; null while no handler is
        /// attached.
        /// </summary>
        private SelectEnter onSelectEnterEvent = null;
        private SelectLeave onSelectLeaveEvent = null;


        public event SelectEnter onSelectEnter
        {
            // Delegate.Combine with a null first argument returns just the new handler, so the
            // first subscription needs no special case.
            add { onSelectEnterEvent = (SelectEnter)Delegate.Combine(onSelectEnterEvent, value); }
            remove { onSelectEnterEvent = (SelectEnter)Delegate.Remove(onSelectEnterEvent, value); }
        }

        public event SelectLeave onSelectLeave
        {
            add { onSelectLeaveEvent = (SelectLeave)Delegate.Combine(onSelectLeaveEvent, value); }
            remove { onSelectLeaveEvent = (SelectLeave)Delegate.Remove(onSelectLeaveEvent, value); }
        }


        [Category("BaseUserControl propertis")]
        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                // Events fire only on a real change, so setting true twice raises SelectEnter
                // once; the field is still written when the value is unchanged.
                if (value != selected)
                {
                    if (value)
                    {
                        // Focus is requested before the SelectEnter handlers run.
                        this.Focus();
                        DoOnSelectEnter(this, new EventArgs());
                    }
                    else
                    {
                        DoOnSelectLeave(this, new EventArgs());
                    }
                }
                // The flag is written only after the events run, so handlers reading Selected
                // still see the old value.
                selected = value;
            }
        }

        [Category("BaseUserControl propertis")]
        public bool Hovered
        {
            // Setting Hovered does not repaint; the mouse handlers below call Refresh themselves.
            get { return hovered; }
            set { hovered = value; }
        }

        [Category("BaseUserControl propertis")]
        public bool CanSelected
        {
            get { return canSelected; }
            set { canSelected = value; }
        }

        [Category("BaseUserControl propertis")]
        public bool CanHovered
        {
            get { return canHovered; }
            set { canHovered = value; }
        }

        [Category("BaseUserControl propertis")]
        public Color SelectedColor
        {
            get { return selectedColor; }
            set { selectedColor = value; }
        }

        [Category("BaseUserControl propertis")]
        public Color HoveredColor
        {
            get { return hoveredColor; }
            set { hoveredColor = value; }
        }

        [Category("BaseUserControl propertis")]
        public Color DefaultColor
        {
            get { return defaultColor; }
            set
            {
                // Unlike the other colour setters, this one pushes the colour to BackColor and
                // repaints at once; the others take effect on the next paint.
                defaultColor = value;
                base.BackColor = value;
                base.Refresh();
            }
        }

        [Category("BaseUserControl propertis")]
        public Color TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }

        [Category("BaseUserControl propertis")]
        public Color TextActiveColor
        {
            get { return textActiveColor; }
            set { textActiveColor = value; }
        }

        public BaseUserControl()                                                                //Konstruktor
        {
            InitializeComponent();
            // UserPaint with AllPaintingInWmPaint and DoubleBuffer routes drawing through OnPaint
            // into an off-screen buffer, and ResizeRedraw repaints on every resize.
            SetStyle(
                ControlStyles.ContainerControl
                | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw
                | ControlStyles.FixedWidth
                | ControlStyles.FixedHeight
                | ControlStyles.Selectable
                | ControlStyles.UserMouse
                | ControlStyles.SupportsTransparentBackColor
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.CacheText
                | ControlStyles.DoubleBuffer,
                true
                );
        }

        protected virtual void PaintHovered(Graphics g)                                          //Rysowanie obramowania dla kontrolki kiedy na niej najedziemy kursorem
        {
            if (canHovered == true && hovered == true)
            {
                // Needs at least 3 by 3 pixels for the border plus the inner tint. For example, a
                // 10x10 control gets a border from 0 to 9 and an 8x8 tint starting at (1,1).
                if (this.Width > 2 && this.Height > 2)
                {
                    g.DrawRectangle(
                        new System.Drawing.Pen(hoveredColor),
                        0,
                        0,
                        this.Width - 1,
                        this.Height - 1
                        );
                    // Alpha 30 of 255 gives a light wash of the hover colour over whatever the
                    // lower layers drew.
                    g.FillRectangle(
                        new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(30, hoveredColor)),
                        new System.Drawing.Rectangle(1, 1, this.Width - 2, this.Height - 2)
                        );
                }
            }
        }

        protected virtual void PaintSelected(Graphics g)                             //Rysowanie tła jeśli komonenta jest zaznaczona
        {
            if (canSelected == true && selected == true)
            {
                // Covers the whole client area, hiding anything PaintDefault drew.
                g.FillRectangle(new SolidBrush(SelectedColor), new Rectangle(0, 0, this.Width, this.Height));
            }
        }

        /// <summary>
        /// Empty here; subclasses override it to draw their base layer.
        /// </summary>
        protected virtual void PaintDefault(Graphics g)                                      //Domyślne rysowanie kontrolki
        {
        }

        protected override void OnPaint(PaintEventArgs e)                                   //Zdefiniowanie kolejności rysowania w wyniku zdarzenia Paint
        {
            // base.OnPaint is not called, so subscribers to the Paint event are not invoked.
            PaintDefault(e.Graphics);
            PaintSelected(e.Graphics);
            PaintHovered(e.Graphics);
        }

        protected override void OnMouseEnter(EventArgs e)                                   //Zdefiniowanie zdarzenia MouseEnter
        {
            // The guard skips the repaint when the state is already right.
            if (hovered == false)
            {
                hovered = true;
                base.Refresh();
            }
        }

        protected override void OnMouseLeave(EventArgs e)                                   //Zdefiniowanie zdarzenia MouseLeave
        {
            if (hovered == true)
            {
                hovered = false;
                base.Refresh();
            }
        }

        /// <summary>
        /// The body is empty and base.OnClick is not called, so Click handlers attached to this
        /// control are not raised.
        /// </summary>
        protected override void OnClick(EventArgs e)                                                                            //Zdefiniowanie zdarzenia Click
        {
        }

        protected virtual void DoOnSelectEnter(object sender, EventArgs e)                      //Metoda wykonana przy zdarzeniu SelectEnter
        {
            // The text colour changes before the guard, so it follows selection even when
            // CanSelected is false.
            ChangeTextColor(textActiveColor);
            if (onSelectEnterEvent != null && canSelected == true)
            {
                onSelectEnterEvent(sender, e);
            }
        }

        protected virtual void DoOnSelectLeave(object sender, EventArgs e)                      //Metoda wykonana przy zdarzeniu SelectLeave
        {
            ChangeTextColor(textColor);
            if (onSelectLeaveEvent != null && canSelected == true)
            {
                onSelectLeaveEvent(sender, e);
            }
        }

        protected virtual void ChangeTextColor(Color color)
        {
            // Walks only two levels, direct children and their children; deeper descendants keep
            // their colour.
            foreach (Control childCtrl in this.Controls)
            {
                childCtrl.ForeColor = color;
                foreach (Control childOfChildCtrl in childCtrl.Controls)
                {
                    childOfChildCtrl.ForeColor = color;
                }
            }
        }



        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on explicit disposal, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
