namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    public enum CallRequest
    {
        /// <summary>
        /// Implicit numbering from 0: AnswerTheCall is 0 and MobilePhoneRetrieve is 19; inserting a
        /// member shifts every later value.
        /// </summary>
        AnswerTheCall,
        EndTheCall,
        StopRinging,
        DisconnectAll,
        CallTo,//Partner Number
        ParkTheCall,
        UnparkTheCall,
        Hold,
        RetrieveHolded,
        TransferTheCall,
        TransferTo,//Partner Number
        HoldedAndCalled,//Partner Number - secondary call id
        ReplaceSubscribers,
        Ignore,
        MCID,
        BeginRecording, //Filename
        EndRecording,
        ShowCallWindow,
        SendMessage, //Text
        MobilePhoneRetrieve
    }
}
