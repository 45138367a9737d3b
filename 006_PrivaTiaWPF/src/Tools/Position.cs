/*
 * Holds a grid row and column, both -1 until set, that can be frozen by setting IsSealed; while it
 * is sealed, setting Row or Column throws an Exception with the message IsSealed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PrivaTia.WPF.Tools
{
    //postioning in grid control
    public class Position
    {
        public Position()
        {
            this.IsSealed = false;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the object is still unsealed when row
        /// and column are assigned.
        /// </summary>
        public Position(int row, int column)
            : this()
        {
            this.Row = row;
            this.Column = column;
        }

        #region fields
        private bool _isSealed;
        private int row = -1;
        private int column = -1;
        #endregion //fields

        #region properties
        public int Row
        {
            get { return this.row; }

            set
            {
                if (!this.IsSealed)
                    this.row = value;
                else
                    throw new Exception("IsSealed");
            }
        }

        public int Column
        {
            get { return this.column; }

            set
            {
                if (!this.IsSealed)
                    this.column = value;
                else
                    throw new Exception("IsSealed");
            }
        }

        /// <summary>
        /// This setter has no check of its own, so a sealed Position can be unsealed again by
        /// setting false.
        /// </summary>
        public bool IsSealed
        {
            get { return _isSealed; }
            set { _isSealed = value; }
        }
        #endregion //properties
    }
}
