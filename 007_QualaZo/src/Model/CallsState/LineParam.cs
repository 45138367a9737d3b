/*
 * A plain mutable holder for one line's parameters: an id, a comment, an object number, an
 * optional state and a pass flag, each read and written through a property that does no checking.
 */
namespace QualaZo.Model.CallsState
{
    public class LineParam
    {
        //////////////     fields      /////////////////////

        private string id;
        private string comment;
        private string objectNum;        
        /// <summary>
        /// Nullable, so a line can be left without any ELineParamState value at all.
        /// </summary>
        private ELineParamState? state;
        private bool isPass;


        //////////////     properties     ///////////////////

        public string Id
        {
            set { this.id = value; }
            get { return this.id; }
        }

        public string Comment
        {
            set { this.comment = value; }
            get { return this.comment; }
        }

        public string ObjectNum
        {
            set { this.objectNum = value; }
            get { return this.objectNum; }
        }

        /// <summary>
        /// linia akceptujaca nowe polaczenia(wszystkie linie swiec na zielono) lub nie
        /// </summary>
        public ELineParamState? State
        {
            set { this.state = value; }
            get { return this.state; }
        }

        /// <summary>
        /// pary wszystkie linie zaciagaja do siebie kolejki 
        /// </summary>
        public bool IsPass
        {
            set { this.isPass = value; }
            get { return this.isPass; }

        }


        //////////////      Constructors      /////////////////

        public LineParam()
        {
            Id = null;
            Comment = null;
            ObjectNum = null;
            IsPass = false;
            // default(ELineParamState?) is null, so a new line starts with no state; every
            // assignment here gives the same value the runtime already puts in a fresh field.
            State = default(ELineParamState?);
        }

    }
}
