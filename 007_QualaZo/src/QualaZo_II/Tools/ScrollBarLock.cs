/*
 * Attached property that, when set to true on a ScrollViewer, stores that viewer in one shared
 * static field; MoveScroll then scrolls that viewer vertically by a given distance. Setting the
 * property back to false leaves the stored viewer in place.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using Galrolia.Localization;

namespace QualaZo.QualaZo_II.Tools
{
	public static class ScrollBarLock
	{
		#region Dependency Property

		/// <summary>
		/// Defaults to false, so a viewer is captured only once the property is set to true.
		/// </summary>
		public static readonly DependencyProperty IsEnabledProperty =
			DependencyProperty.RegisterAttached(
			"IsEnabled",
			typeof(bool),
			typeof(ScrollBarLock),
				new UIPropertyMetadata(false, OnIsEnabledChanged));

		static RoutedPropertyChangedEventHandler<double> Item_ValueChangedHandler = new RoutedPropertyChangedEventHandler<double>(Item_ValueChanged);
		static EventHandler Item_LayoutUpdatedHandler = new EventHandler(Item_LayoutUpdated);
		static private ScrollViewer svItem = null;

		static private bool up;

		public static bool Lock
		{
			get { return ScrollBarLock.up; }
			set { ScrollBarLock.up = value; }
		}

		public static void MoveScroll(double dist)
		{
			if (svItem != null)
			{
				double newVertOffset = svItem.VerticalOffset + dist;
				// Offsets below zero are clamped, so offset 30 with dist -50 scrolls to 0; no
				// upper clamp is applied here.
				if (newVertOffset < 0)
				{
					svItem.ScrollToVerticalOffset(0);
				}
				else
				{
					svItem.ScrollToVerticalOffset(newVertOffset);
				}
			}
		}

		public static bool GetIsEnabled(ScrollViewer feItem)
		{
			return (bool)feItem.GetValue(IsEnabledProperty);
		}

		public static void SetIsEnabled(
			ScrollViewer feItem,
			bool value)
		{
			feItem.SetValue(IsEnabledProperty, value);
		}

		private static void OnIsEnabledChanged(
			DependencyObject depObj,
			DependencyPropertyChangedEventArgs e)
		{
			ScrollViewer sItem = depObj as ScrollViewer;

			if (sItem == null)
				return;

			if (!(e.NewValue is bool))
				return;

			if ((bool)e.NewValue)
			{
				// Only the most recently enabled ScrollViewer is kept; enabling another replaces
				// it.
				svItem = sItem;
			}
		}

		private static void Item_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
		}
		private static void Item_LayoutUpdated(object sender, EventArgs e)
		{
		}

		#endregion
	}
}
