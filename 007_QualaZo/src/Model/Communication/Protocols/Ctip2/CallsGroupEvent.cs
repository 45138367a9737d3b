using System;


namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    /// <summary>
    /// This class is a helper class for Group.Req, Group_New.Req, Group_Change.Req, Group_Delete.Req and
    /// Group_Add_Member.Req requests. This class describes the information about child calls in a group 
    /// in such requests.
    /// </summary>
    class CallsGroupEvent
    {
        /// <summary>
        /// Plain holder with no checks. Any field may be null, including the nullable state and
        /// type, when the message leaves it out.
        /// </summary>
        private string sSrcId;
        private string sDstId;
        private string sGroupId;
        private EGroupState? sgState;
        private EGroupType? sgType;
        /// <summary>
        /// Default constructor
        /// </summary>
        public CallsGroupEvent()
        {
        }

        /// <summary>
        /// Source caller identification - represents the caller call-id.
        /// </summary>
        public string Src_Id
        {
            get { return sSrcId; }
            set { sSrcId = value; }
        }

        /// <summary>
        /// Destination caller identification - represents the callee call-id.
        /// </summary>
        public string Dst_Id
        {
            get { return sDstId; }
            set { sDstId = value; }
        }

        /// <summary>
        /// Specifies group identification.
        /// </summary>
        public string GroupId
        {
            get { return sGroupId; }
            set { sGroupId = value; }
        }

        /// <summary>
        /// Defines the state of group.
        /// </summary>
        public EGroupState? State
        {
            get { return sgState; }
            set { sgState = value; }
        }

        /// <summary>
        /// Defines the type of group.
        /// </summary>
        public EGroupType? Type
        {
            get { return sgType; }
            set { sgType = value; }
        }
    }
}
