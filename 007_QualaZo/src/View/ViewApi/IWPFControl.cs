/*
 * Builds on IUIControl: every embeddable control exposes its WPF Control through GetHandle and
 * reports visibility changes through OnSetVisibility.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.View.ViewApi
{
   public interface IWPFControl : IUIControl
   {
       event EventHandler<DataEventArgs<Boolean>> OnSetVisibility;
       Control GetHandle();
   }
}
