/*
 * Chooses an item template for a list: LineItem instances get LineTemplate, and every other item,
 * including null, gets ChannelTemplate. Both templates are set through the properties, and a
 * template that was never set makes SelectTemplate return null.
 */
using System.Windows;
using System.Windows.Controls;
using SeldaRix.Data;

namespace QualaZo.QualaZo_II.Tools
{
    class LineItemTemplateSelector : DataTemplateSelector
    {
        private DataTemplate lineTemplate;
        private DataTemplate channelTemplate;

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate ret = ChannelTemplate;
            if (item != null)
            {
                if (item is LineItem)
                {
                    ret = LineTemplate;
                }
            }
            return ret;
        }

        public DataTemplate LineTemplate
        {
            get { return lineTemplate; }
            set { lineTemplate = value; }
        }

        public DataTemplate ChannelTemplate
        {
            get { return channelTemplate; }
            set { channelTemplate = value; }
        }
    }
}
