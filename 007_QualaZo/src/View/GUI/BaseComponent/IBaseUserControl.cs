/*
 * Defines a hoverable, selectable control: flags allowing hover and selection, the current hovered
 * and selected state, colors for each state and for text, and two events typed by the delegates
 * below.
 */
using System;
using System.Drawing;

namespace QualaZo.View.GUI.BaseComponent
{
    internal interface IBaseUserControl
    {
        #region localization

        bool CanHovered { get; set; }
        bool CanSelected { get; set; }
        Boolean Hovered { get; set; }
        Boolean Selected { get; set; }
        Color DefaultColor { get; set; }
        Color HoveredColor { get; set; }
        Color SelectedColor { get; set; }
        Color TextActiveColor { get; set; }
        Color TextColor { get; set; }
        event SelectEnter onSelectEnter;
        event SelectLeave onSelectLeave;

        #endregion
    }

    /// <summary>
    /// SelectEnter and SelectLeave share the usual sender and EventArgs signature.
    /// </summary>
    public delegate void SelectEnter(object sender, EventArgs e);

    public delegate void SelectLeave(object sender, EventArgs e);
}
