/*
 * A conference participant that raises PropertyChanged. State, Acustic and PDelete are nullable,
 * so each may be unset.
 */
using System.ComponentModel;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public interface IConferencePart : INotifyPropertyChanged
    {
        IConferencePartId MId { get; }
        string Number { get; }
        string Comment { get; }
        EPartState? State { get; }
        ECPAcoustic? Acustic { get; }
        bool? PDelete { get; }
        void CopyNoNullContant(IConferencePart source);
    }
}
