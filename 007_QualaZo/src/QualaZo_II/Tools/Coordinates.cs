using System.Windows;
using QualaZo.QualaZo_II.Tools;
using System.Xml.Serialization;
using System.Windows.Threading;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Class for containing two coordinate values. Mainly x, y coordinates.
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    public class Coordinates<T1, T2>
    {
        /// <summary>
        /// Pos1 and Pos2 may hold different types; the constructor is the only place they are set.
        /// </summary>
        public Coordinates(T1 pos1, T2 pos2)
        {
            this.Pos1 = pos1;
            this.Pos2 = pos2;
        }

        /// <summary>
        /// Y pos
        /// </summary>
        public T1 Pos1 { get; private set; }

        /// <summary>
        /// X pos
        /// </summary>
        public T2 Pos2 { get; private set; }
    }
}
