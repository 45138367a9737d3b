/*
 * Raises a parameterless event telling listeners that the view should refresh.
 */
using System;

namespace QualaZo.Model.ModelApi.CallsState {
    internal interface IRefreshGenerator {
        event EventHandler OnRefreshViewEvent;
    }
}
