/*
 * Asks the favourite-groups controller to add a list of phone-book groups, passing the caller's
 * OnResult handler along. Execute hands the command to the facade. The callback skips a null or
 * empty Groups list; otherwise it stores the controller's own Boolean answer in isDone, which
 * Execute returns.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.PhoneCTI;
using SeldaRix.Data;
using System;
using System.Collections.Generic;

namespace QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteGroupsControllerCommands
{
	class AddGroupsFromBookCmd : IFavoriteGroupsControllerCmd
	{
		public OnResultHandler OnResult;

		List<Group> _Groups;
		public List<Group> Groups
		{
			get { return _Groups; }
			set { _Groups = value; }
		}

		private IFavoriteGroupsControllerElement facade = null;
		private bool isDone = false;

		public AddGroupsFromBookCmd(IFavoriteGroupsControllerElement facade)
		{
			if (facade != null)
			{
				this.facade = facade;
			}
			else
			{
				throw new ArgumentNullException();
			}
		}

		public void VisitFavoriteGroupsController(IFavoriteGroupsControllerPhone controller)
		{
			if (Groups != null && Groups.Count > 0)
			{
				isDone = controller.AddGroupsFromBook(Groups, OnResult);
			}
		}

		public bool Execute()
		{
			facade.ServeFavoriteGroupsController(this);
			return isDone;
		}
	}
}
