/*
 * Adds no members to ProgressBar; the constructor only loads ValueProgressBarStyle.xaml into the
 * control's own resources and applies the style keyed ValueProgressBarStyle, rethrowing any
 * failure.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace PrivaTia.WPF.Awizo
{
    public class ValueProgressBar : ProgressBar
    {
        public ValueProgressBar()
        {
            try
            {
                //Define Resource file name        
                this.Resources.Source =
                    new Uri("PrivaTia.WPF;component/Awizo/Themes/ValueProgressBarStyle.xaml",
                    UriKind.RelativeOrAbsolute);

                //and apply style for this control
                this.Style = Resources["ValueProgressBarStyle"] as Style;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
    }
}
