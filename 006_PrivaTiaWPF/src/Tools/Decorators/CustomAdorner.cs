using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace PrivaTia.WPF.Tools.Decorators
{
    /// <summary>
    /// Adorner drawing the given visual marker over the whole adorned element. The marker lets
    /// mouse clicks through to the element.
    /// </summary>
    public class CustomAdorner : Adorner
    {
        private readonly UIElement visualMarker;

        public CustomAdorner(UIElement adornedElement, UIElement visualMarker)
            : base(adornedElement)
        {
            this.visualMarker = visualMarker;
            this.visualMarker.IsHitTestVisible = false;
            AddVisualChild(visualMarker);
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return visualMarker;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The marker covers the adorned element's own area.
            visualMarker.Arrange(new Rect(AdornedElement.RenderSize));
            return finalSize;
        }
    }
}
