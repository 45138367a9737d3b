/*
 * Paints a two-band background onto a form or a button during a Paint event. The top band shades
 * from Color1 to Color2 at ColorAngle, and the band below is filled solid with Color2. The
 * variants differ only in how the top band's height is found: as a percentage of form height using
 * integer division, as a fixed pixel height (25 in the default variant), or as a percentage of
 * button height using double division. The two rectangles are instance fields that every call
 * overwrites, and each call disposes both of its brushes after filling.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QualaZo.View.GUI.Graphic.Draw
{
	internal class DrawingGradient
	{
		private Rectangle rBackgroundOne = new Rectangle(0, 0, 0, 0);
		private Rectangle rBackgroundTwo = new Rectangle(0, 0, 0, 0);
		
		private Color _Color1 = Color.White;
		private Color _Color2 = Color.FromArgb(101, 101, 101);
		private float _ColorAngle = 90;
		
		public Color Color1
		{
			get {return _Color1;}
			set {_Color1 = value;}
		}
		
		public Color Color2
		{
			get {return _Color2;}
			set {_Color2 = value;}
		}
		
		public float ColorAngle
		{
			get {return _ColorAngle;}
			set {_ColorAngle = value;}
		}
		
		public DrawingGradient()
		{
			_Color1 = Color.White;
			_Color2 = Color.FromArgb(101, 101, 101);
			_ColorAngle = 90;
		}
		
		public DrawingGradient(Color Color1, Color Color2, float ColorAngle)
		{
			_Color1 = Color1;
			_Color2 = Color2;
			_ColorAngle = ColorAngle;
		}
		
		public void OnPaintGradient2Form(Form form, PaintEventArgs pevent, int percent)
		{
			try
			{
				// A zero-size control is skipped because a LinearGradientBrush cannot be built on
				// an empty rectangle.
				if(form.Width <= 0 || form.Height <= 0) {return;}
				
				Graphics g = pevent.Graphics;
				
				rBackgroundOne.X = 0;
				rBackgroundOne.Y = 0;
				rBackgroundOne.Width = form.Width;
				// Integer division drops the fraction. A 250 px form at 20 percent gives 2 * 20 =
				// 40 px, not 50. A form under 100 px high gives 0, which is raised to 1.
				rBackgroundOne.Height = ((form.Height / 100) * percent > 0)?(form.Height / 100) * percent:1;
				
				// Rectangle is a struct, so this copies the top band; changing the copy leaves
				// rBackgroundOne as it is.
				rBackgroundTwo = rBackgroundOne;
				rBackgroundTwo.Y = rBackgroundOne.Height;
				// Top is 0 here, so the second band's height is the whole form height. The part
				// that runs past the bottom edge is clipped.
				rBackgroundTwo.Height = ((form.Height - rBackgroundOne.Top) > 0)?(form.Height - rBackgroundOne.Top):1;
				
				LinearGradientBrush backgroundOne = new LinearGradientBrush(rBackgroundOne, _Color1, _Color2, _ColorAngle);
				// Using the same color at both ends makes this gradient brush a solid fill.
				LinearGradientBrush backgroundTwo = new LinearGradientBrush(rBackgroundTwo, _Color2, _Color2, _ColorAngle);
				
				g.FillRectangle(backgroundOne, rBackgroundOne);
				g.FillRectangle(backgroundTwo, rBackgroundTwo);
				
				// Brushes hold GDI+ resources, so each paint releases its two brushes at once.
				backgroundOne.Dispose();
				backgroundTwo.Dispose();
			}
			finally
			{}
		}
		
		public void OnPaintGradient2PixelHeightForm(Form form, PaintEventArgs pevent, int pixelHeight)
		{
			try
			{
				if(form.Width <= 0 || form.Height <= 0) {return;}
				
				Graphics g = pevent.Graphics;
				
				rBackgroundOne.X = 0;
				rBackgroundOne.Y = 0;
				rBackgroundOne.Width = form.Width;
				// A zero or negative pixel height is raised to 1 to keep the top rectangle
				// non-empty.
				rBackgroundOne.Height = (pixelHeight > 0)?pixelHeight:1;
				
				rBackgroundTwo = rBackgroundOne;
				rBackgroundTwo.Y = rBackgroundOne.Height;
				rBackgroundTwo.Height = ((form.Height - rBackgroundOne.Top) > 0)?(form.Height - rBackgroundOne.Top):1;
				
				LinearGradientBrush backgroundOne = new LinearGradientBrush(rBackgroundOne, _Color1, _Color2, _ColorAngle);
				LinearGradientBrush backgroundTwo = new LinearGradientBrush(rBackgroundTwo, _Color2, _Color2, _ColorAngle);
				
				g.FillRectangle(backgroundOne, rBackgroundOne);
				g.FillRectangle(backgroundTwo, rBackgroundTwo);
				
				backgroundOne.Dispose();
				backgroundTwo.Dispose();
			}
			finally
			{}
		}

		/********************************************************************/
		public void OnPaintGradientDefaultForm(Form form, PaintEventArgs pevent){
	  	// The default layout uses a fixed 25 px gradient band at the top.
	  	OnPaintGradient2PixelHeightForm(form, pevent, 25);
	  }
		
		public void OnPaintGradient2Button(Button button, PaintEventArgs pevent, int percent)
		{
			try
			{
				if(button.Width <= 0 || button.Height <= 0) {return;}
				
				Graphics g = pevent.Graphics;
				
				rBackgroundOne.X = 0;
				rBackgroundOne.Y = 0;
				rBackgroundOne.Width = button.Width;
				// Double division keeps the fraction: a 30 px button at 40 percent gives a 12 px
				// band. As in the form variants, a zero or negative result is raised to 1.
				rBackgroundOne.Height = ((int)((button.Height / 100d) * percent) > 0)?(int)((button.Height / 100d) * percent):1;
				
				rBackgroundTwo = rBackgroundOne;
				rBackgroundTwo.Y = rBackgroundOne.Height;
				// No lower bound is needed here: the earlier size check and a Top of 0 make this
				// equal to the positive button height.
				rBackgroundTwo.Height = button.Height - rBackgroundOne.Top;
				
				LinearGradientBrush backgroundOne = new LinearGradientBrush(rBackgroundOne, _Color1, _Color2, _ColorAngle);
				LinearGradientBrush backgroundTwo = new LinearGradientBrush(rBackgroundTwo, _Color2, _Color2, _ColorAngle);
				
				g.FillRectangle(backgroundOne, rBackgroundOne);
				g.FillRectangle(backgroundTwo, rBackgroundTwo);
				
				backgroundOne.Dispose();
				backgroundTwo.Dispose();
			}
			finally
			{}
		}
	}
}
