/*
 * Drives the multi-select panel. It collects elements, shows or hides the panel through commands,
 * and hands the chosen list to a callback. The constructor subscribes to app-mode changes and to
 * the control's cancel, confirm and remove events, then binds an observable collection to the
 * control. Entering multi mode stores the callback, adds the given elements without duplicating
 * numbers and shows the panel; leaving multi mode hides it. Confirm passes a copy of a non-empty
 * list to the callback. Confirm and cancel both end multi-select and clear the collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using QualaZo.Controller.ViewController.Commands.MultiControllCommands;
using QualaZo.Controller.Commands;
using QualaZo.View.ViewApi;
using QualaZo.Controller.Model.PhoneStateController.Commands;
using QualaZo.Controller.ViewController.MainUIControllerCommands;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.ViewController;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
	class PhoneCTIMultiController : WpfGuiController, IMultiController
	{
		#region Private items
		private MultiElementsListHandler OnMultiElementsListHandler;
		private ObservableCollection<IMultiElement> itemsCollection = null;
		private CommandFactory cFactory = null;
		private IMultiControl control = null;
		#endregion Private items

		public PhoneCTIMultiController(IMultiControl control, CommandFactory cFactory)
		{
			if (null != control && null != cFactory)
			{
				this.control = control;
				this.cFactory = cFactory;
				InitMultiSelectChangesHook();
				InitEventsHook();


				itemsCollection = new ObservableCollection<IMultiElement>();
				// The control displays this same collection instance, so Add, Remove and Clear
				// appear in the view directly.
				this.control.ObjectsCollection = itemsCollection;
			}
			else
				throw new ArgumentNullException();
		}
		#region IMultiController Members

		public void MultiEntered(string comment, System.Collections.Generic.List<IMultiElement> includeElements, MultiElementsListHandler e)
		{
			// Each entry replaces the stored callback, so only the latest caller receives the
			// confirmed list.
			OnMultiElementsListHandler = e;
			if (null != includeElements)
			{
				foreach (IMultiElement element in includeElements)
				{
					Add(element);
				}
			}
			SetMultiVisibilityCmd cmd = cFactory.MainUIControllerCommandsFactory.GetSetMultiVisibilityCmd();
			cmd.IsVisible = true;
			cmd.Execute();

			// The comment is set after the panel is made visible.
			control.Comment = comment;
		}

		/// <summary>
		/// Add new element to selection list.
		/// within multi mode
		/// </summary>
		/// <param name="element">elemnt identified uniqly by its number</param>
		public void Add(IMultiElement element)
		{
			// Duplicates are judged by Number. For example, with "101" and "102" listed, adding
			// another "102" only selects the existing item.
			IMultiElement contained = Contains(element);
			if (null == contained)
			{
				itemsCollection.Add(element);
				control.SelectedItem = element;
			}
			else
			{
				control.SelectedItem = contained;
			}
		}

		private IMultiElement Contains(IMultiElement element)
		{
			IMultiElement result = null;
			try
			{
				// First throws when nothing matches, and the catch turns that into null. An
				// element with a null Number never matches, so it is always added. A listed item
				// with a null Number also ends the search through the catch, and the new element
				// is then added.
				result = itemsCollection.First(i => { if (null != element.Number) return i.Number.Equals(element.Number); else return false; });

			}
			catch (Exception)
			{

				result = null;
			}

			return result;
		}
		#endregion

		#region IMultiControllerElement Members

		public void ServeMultiController(IMultiCtrlCmd cmd)
		{
			cmd.VisitMultiController(this);
		}
		#endregion

		#region WPF ui controller Members
		internal override IWPFControl GetUserControl()
		{
			return control;
		}

		public void RestoreState()
		{
			control.RestoreState();
		}
		#endregion
		#region Interestings event hookups

		private void InitMultiSelectChangesHook()
		{
			AddAppModeObserverCmd cmd = cFactory.PhoneStateCtrlCmdsFactory.GetAddAppModeObserverCmd();
			cmd.MultiModeHandler = new EventHandler<DataEventMultiArgs<bool, string, List<IMultiElement>, MultiElementsListHandler>>(DoOnAddAppModeChanged);
			cmd.Execute();

		}

		private void DoOnAddAppModeChanged(object sender, DataEventMultiArgs<bool, string, List<IMultiElement>, MultiElementsListHandler> e)
		{
			// Data1 true means entering multi mode; Data2 is the comment, Data3 the initial
			// elements and Data4 the callback.
			if (e.Data1)
			{
				MultiEntered(e.Data2, e.Data3, e.Data4);
			}
			else
			{
				// Leaving multi mode only hides the panel; the collected items stay until confirm
				// or cancel clears them.
				SetMultiVisibilityCmd cmd = cFactory.MainUIControllerCommandsFactory.GetSetMultiVisibilityCmd();
				cmd.IsVisible = false;
				cmd.Execute();
			}
		}

		private void InitEventsHook()
		{
			control.OnCancel += new EventHandler(control_OnCancel);
			control.OnConfirm += new EventHandler(control_OnConfirm);
			control.OnRemove += new EventHandler<DataEventArgs<IMultiElement>>(control_OnRemove);
		}

		private void control_OnRemove(object sender, DataEventArgs<IMultiElement> e)
		{
			// Removal matches the element itself, not its Number as Add does.
			if (itemsCollection.Contains(e.Data))
			{
				itemsCollection.Remove(e.Data);
			}
		}

		private void control_OnConfirm(object sender, EventArgs e)
		{
			// An empty selection skips the callback but still leaves multi-select.
			if (null != itemsCollection && itemsCollection.Count > 0)
			{
				if (null != OnMultiElementsListHandler)
				{
					// ToList hands over a copy, so the Clear in LiveMulti does not empty the list
					// the callback received.
					OnMultiElementsListHandler(itemsCollection.ToList());
				}
			}
			LiveMulti();
		}

		private void control_OnCancel(object sender, EventArgs e)
		{
			LiveMulti();
		}

		private void LiveMulti()
		{
			// Asks the phone state controller to leave multi-select before dropping the collected
			// items.
			MultiSelectCmd cmd = cFactory.PhoneStateCtrlCmdsFactory.GetMultiSelectCmd();
			cmd.EnterMultiSelect = false;
			cmd.Execute();
			itemsCollection.Clear();
		}
		#endregion Interestings event hookups
	}
}
