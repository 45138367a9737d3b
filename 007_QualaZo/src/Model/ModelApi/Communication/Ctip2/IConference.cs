/*
 * Describes a conference as an object that raises PropertyChanged, with its Parts held in a
 * BindingList, so both property changes and list changes can reach bound views.
 */
using System;
using System.ComponentModel;
using QualaZo.Model.Communication.Protocols.Ctip2;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public interface IConference : INotifyPropertyChanged
    {
        IConferenceId ConfId { get; }
        string Number { get; }
        string Comment { get; set; }
        /// <summary>
        /// There are two status pairs: CState and CType use the Ctip2 conference enums, while State
        /// and Type use EGroupState and EGroupType.
        /// </summary>
        EConfState? CState { get; }
        EConfType? CType { get; }
        BindingList<IConferencePart> Parts { get; }
        string Src_Id { get; }
        string Dst_Id { get; }
        string Group_Id { get; }
        EGroupState? State { get; }
        EGroupType? Type { get; }
        void CopyNoNullContant(IConference source);
        void SetCommand(Object cmd);        
    }
}
