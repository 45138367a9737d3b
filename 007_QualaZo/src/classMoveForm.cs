using System.Drawing;
using System.Windows.Forms;

namespace QualaZo
{
    /// <summary>
    /// Drag helper of the borderless forms: while the left button is held it gives how far the
    /// cursor went since the last reading, as "old minus new", so the form subtracts it.
    /// </summary>
    class classMoveForm
    {
        private bool mouseDown = false;
        private Point last;

        public void PushMouseDown()
        {
            mouseDown = true;
            last = Cursor.Position;
        }

        public void PushMouseUp()
        {
            mouseDown = false;
        }

        public int deltaMoveX
        {
            get
            {
                if (!mouseDown)
                    return 0;
                int x = Cursor.Position.X;
                int delta = last.X - x;
                last.X = x;
                return delta;
            }
        }

        public int deltaMoveY
        {
            get
            {
                if (!mouseDown)
                    return 0;
                int y = Cursor.Position.Y;
                int delta = last.Y - y;
                last.Y = y;
                return delta;
            }
        }
    }
}
