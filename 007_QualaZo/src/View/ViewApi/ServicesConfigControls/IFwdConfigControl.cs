/*
 * Dialog contract whose two string lists, StatusSource and TypeSource, supply the options for
 * SelectedStatus and SelectedType, alongside the Number, RingCount and ShowConfOnActiv values, all
 * shown through ShowDialog.
 */
using System;
using System.Collections.Generic;

namespace QualaZo.View.ViewApi.ServicesConfigControls
{
    public interface IFwdConfigControl : IWindow, IUIControl
    {
        IEnumerable<String> StatusSource
        {
            get;
            set;
        }
        String SelectedStatus
        {
            get;
            set;
        }
        IEnumerable<String> TypeSource
        {
            get;
            set;
        }
        String SelectedType
        {
            get;
            set;
        }
        string Number
        {
            get;
            set;
        }
        /// <summary>
        /// RingCount is a string, so any numeric conversion happens outside this contract.
        /// </summary>
        string RingCount
        {
            get;
            set;
        }
        Boolean ShowConfOnActiv
        {
            get;
            set;
        }
        bool ShowDialog();
    }
}
