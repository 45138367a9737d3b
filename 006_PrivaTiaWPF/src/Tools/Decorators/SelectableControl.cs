using System;
using System.Windows;
using System.Windows.Documents;
using System.Reflection;
using System.Windows.Controls;
using PrivaTia.WPF.Tools;

namespace PrivaTia.WPF.Tools.Decorators
{
	/// <summary>
	/// This class decorates a custom control and adds to it the mechanism
	/// of selecting itself programmatically or by mouse controled by
	/// the parent window.
	///
	/// It also add to the control an adorner where you can pass as parameter
	/// the visual marker.
	/// </summary>
	public class SelectableControl : ISelectableControlDecorator
    {
		#region Constants
		#endregion

		#region Attributes
		private bool isSelectedControl = false;
		private FrameworkElement objAsFrameworkElement = null;
		private CustomAdorner adorner = null;
		/// <summary>
		/// This stays null until the first IsVisibleChanged; a non-null value marks that the
		/// handlers are attached.
		/// </summary>
		private DependencyObject topObject = null;
		private bool useAdorner = true;
		#endregion

		#region Constructors
		/// <summary>
        /// The control to customize.
		/// </summary>
		/// <param name="toDecoration">The control to decorate.</param>
        /// <param name="visualMarker">The visual element marker to use (adorner)</param>
		public SelectableControl(FrameworkElement toDecoration, FrameworkElement visualMarker)
		{
			objAsFrameworkElement = toDecoration;
            adorner = new CustomAdorner(toDecoration, visualMarker);
			HookEvents();
		}

		/// <summary>
		/// The control to customize.
		/// </summary>
		/// <param name="toDecoration">The control to decorate.</param>
        /// <param name="visualMarker">The visual element marker to use (adorner)</param>
        /// <param name="useAdorner">Use visual adorner marker</param>
        public SelectableControl(FrameworkElement toDecoration, FrameworkElement visualMarker, bool useAdorner)
			: this(toDecoration, visualMarker)
		{
			// This is assigned after the chained constructor has run. That constructor only
			// subscribes to IsVisibleChanged, so no adorner work happens before this flag is set.
			this.useAdorner = useAdorner;
		}
		#endregion

		#region Events
		/// <summary>
        /// Control selection event.
        /// This event is launched by the decorator when its object has been selected
        /// </summary>
		public static readonly RoutedEvent GainingContactsControlSelectionEvent = EventManager.RegisterRoutedEvent(
			"GainingContactsControlSelection",
			RoutingStrategy.Bubble,
			typeof(RoutedEventHandler),
			typeof(SelectableControl));

        /// <summary>
        /// Control selection event.
        /// This event reports the decorator control object when requested
        /// </summary>
        public static readonly RoutedEvent ReportSelectedContactsControlEvent = EventManager.RegisterRoutedEvent(
			"ReportSelectedContactsControl",
			RoutingStrategy.Bubble,
			typeof(ReportEventHandler),
			typeof(SelectableControl));

		#endregion

		#region Public Methods
		public FrameworkElement GetDecoratedObj()
		{
			return objAsFrameworkElement;
		}
		#endregion

		#region Publics
		/// <summary>
		/// Indicates if the visual adorner marker is used.
		/// </summary>
		public bool UseAdorner
		{
			get { return useAdorner; }
			set { useAdorner = value; }
		}

        /// <summary>
        /// Indicates if the object is currently the only one that is selected
        /// </summary>
		public bool IsSelectedControl
		{
			get
			{
				return isSelectedControl;
			}
			set
			{
				// The flag is stored before the event is raised, so the own-event check finds it
				// already true and does not raise again.
				isSelectedControl = value;
				AddAdorner(value);
				RaiseSelection(value);
			}
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// This function launches the SelectableControl event.
		/// </summary>
		/// <param name="isSelseted">True if the control must to be selected.</param>
		protected void RaiseSelection(bool isSelseted)
		{
			RaiseSelection(isSelseted, objAsFrameworkElement);
		}

        /// <summary>
        /// This function launches the SelectableControl event.
        /// </summary>
        /// <param name="isSelseted">True if the control must to be selected.</param>
        /// <param name="source">The event source.</param>
        protected void RaiseSelection(bool isSelseted, FrameworkElement source)
        {
            // Only gaining selection is announced. Other instances clear themselves on receiving
            // it, so deselection raises nothing.
            if (isSelseted)
                source.RaiseEvent(new RoutedEventArgs(GainingContactsControlSelectionEvent, source));
        }

		/// <summary>
		/// Handles the parent click.
		/// </summary>
		/// <param name="e">The event argument</param>
		protected virtual void OnParentMouseDown(RoutedEventArgs e)
		{ }

		/// <summary>
		/// Handles the mouse button down.
		/// </summary>
		/// <param name="e">The event argument</param>
		protected virtual void OnMouseDown(RoutedEventArgs e)
		{
            // Only clicks whose Source or OriginalSource is the decorated element select it. A
            // click from a child whose Source stays that child does not.
            if (e.Source == objAsFrameworkElement || e.OriginalSource == objAsFrameworkElement)
            {
                RiseSelection();
                // Marking the event handled does not stop the parent handler, which was added with
                // handledEventsToo.
                e.Handled = true;
            }
		}

        private void RiseSelection()
        {
            IsSelectedControl = true;
        
            Type objType = objAsFrameworkElement.GetType();
            PropertyInfo propIsSelected = null;

            try
            {
                // GetProperty throws when the type has more than one IsSelected, and SetValue
                // throws for a read-only or non-bool property. The catch drops both, leaving only
                // IsSelectedControl set.
                propIsSelected = objType.GetProperty("IsSelected");
                if (propIsSelected != null)
                {
                    propIsSelected.SetValue(objAsFrameworkElement, true, null);
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
		/// Add the adorner to paint the selection.
		/// </summary>
		/// <param name="paint"></param>
		private void AddAdorner(bool paint)
		{
			if (useAdorner)
			{
				// This returns null while no adorner layer is above the element, such as before it
				// is in a window. Nothing is then drawn until a later visibility change repeats
				// the call.
				AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(objAsFrameworkElement);

				if (adornerLayer != null)
				{
					// Any exception from Add or Remove is dropped, so setting the same state
					// twice, or deselecting a control that was never marked, reports no error.
					try
					{
						if (paint)
						{
							adornerLayer.Add(adorner);
						}
						else
						{
							adornerLayer.Remove(adorner);
						}
					}
					catch (System.ArgumentNullException)
					{ }
					catch (System.ArgumentException)
					{ }
					catch (System.Exception)
					{ }
				}
			}
		}

		/// <summary>
		/// Function to register the object to the visibility change.
		/// </summary>
		private void HookEvents()
		{
			objAsFrameworkElement.IsVisibleChanged += DoOnIsVisibleChanged;
		}

		/// <summary>
		/// Put the object to listen the propietary events.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e">The event argument</param>
		private void DoOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Hooking is deferred to the first visibility change and done once. All handlers pass
			// handledEventsToo, so events already marked handled still arrive.
			if (topObject == null)
			{
				topObject = TopLevelControl.Get(objAsFrameworkElement);//top level container, to skip into its childs

				((UIElement)topObject).AddHandler(GainingContactsControlSelectionEvent, new RoutedEventHandler(DoOnGainingContactsControl), true);

				((UIElement)topObject).AddHandler(ReportSelectedContactsControlEvent, new ReportEventHandler(DoOnReportSelectedContactsControl), true);

				objAsFrameworkElement.AddHandler(FrameworkElement.MouseDownEvent, new RoutedEventHandler(DoOnMouseDown), true);

				// The parent is read only once. Moving the element to another parent later leaves
				// this handler on the old one.
				if (objAsFrameworkElement.Parent != null && objAsFrameworkElement.Parent is UIElement)
					((UIElement)objAsFrameworkElement.Parent).AddHandler(FrameworkElement.MouseDownEvent, new RoutedEventHandler(DoOnParentMouseDown), true);

                //
                // Tabs
                //
                TabItem itm = objAsFrameworkElement as TabItem;
                // Only a header that is itself a UIElement gets this handler. Its clicks select
                // without checking their source.
                if (itm != null &&  (itm.Header is UIElement))
                    (itm.Header as UIElement).AddHandler(FrameworkElement.MouseDownEvent, new RoutedEventHandler(DoOnHeaderMouseDown), true);

            }

			// This runs again on every visibility change, hiding included. A selected control
			// re-asserts itself so others deselect, and the marker is added once an adorner layer
			// exists.
			RaiseSelection(IsSelectedControl);
			AddAdorner(IsSelectedControl);
		}
        
		/// <summary>
		/// Handles the parent click.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="ras">The event argument</param>
		private void DoOnParentMouseDown(object sender, RoutedEventArgs ras)
		{
			OnParentMouseDown(ras);
		}

		/// <summary>
		/// Handles the mouse button down.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="ras">The event argument</param>
		private void DoOnMouseDown(object sender, RoutedEventArgs ras)
		{
			OnMouseDown(ras);
		}

        /// <summary>
        /// Handles the tabitem header click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ras">The event argument</param>
        private void DoOnHeaderMouseDown(object sender, RoutedEventArgs ras)
        {
            RiseSelection();
        }

		/// <summary>
		/// Initialize to inactive status the object if any other object in the
		/// same form/hierarchy whants to be active.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="ras">The event argument</param>
		private void DoOnGainingContactsControl(object sender, RoutedEventArgs ras)
		{
			// The selection event is raised with this element as its source, so a match means it
			// is our own event, and every other instance hooked to the same top object deselects.
			// A subclass calling RaiseSelection(true) directly reaches the else branch, and the
			// guard stops the nested raise from repeating.
			if (!ras.OriginalSource.Equals(objAsFrameworkElement))
				IsSelectedControl = false;
			else if (!IsSelectedControl)
				IsSelectedControl = true;
		}

		/// <summary>
		/// Handles the report request.
		/// If the control is selected it reports itself as the object.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="ras">Event argument</param>
		private void DoOnReportSelectedContactsControl(object sender, ReportRutedEventArgs ras)
		{
			// It answers only when selected, initialized and still attached to a parent. Every
			// instance under the top object runs this handler, so the last qualifying one sets
			// ReportObject.
			if (IsSelectedControl && objAsFrameworkElement.IsInitialized && objAsFrameworkElement.Parent != null)
				ras.ReportObject = objAsFrameworkElement;
		}
		#endregion
	}
}
