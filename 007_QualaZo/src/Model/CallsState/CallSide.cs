namespace QualaZo.Model.CallsState
{
    /// <summary>
    /// A party a call was connected with before a transfer replaced it.
    /// </summary>
    public class CallSide
    {
        public CallSide(string number, string comment)
        {
            Number = number;
            Comment = comment;
        }

        public string Number { get; private set; }
        public string Comment { get; private set; }
    }
}
