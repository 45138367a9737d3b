namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
    using System;
    using System.Xml.Serialization;

    [XmlRoot("Dial_REQ")]
    /// <summary>
    /// Implements the <see cref="QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam"/>
    /// </summary>
    /// <seealso cref="QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam"/>
    public class DialParam : IParam
    {
        /// <summary>
        /// Gets or sets the Id
        /// Gets or sets the CR
        /// </summary>
        #region Public Properties

        public UInt16 CId { get; set; }
        public string Id { get; set; }
        public string CR { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether SpkOn
        /// </summary>
        [XmlIgnore]
        public bool? SpkOn { get; set; }

        /// <summary>
        /// Gets the SpkOn_Serialized
        /// </summary>
        [XmlElement("SpkOn")]
        public string SpkOn_Serialized
        {
            // The flag is sent only by whether the element is present. True gives an empty
            // <SpkOn/> element, while false and null both give null, so the element is left out.
            get { return SpkOn.HasValue ? SpkOn.Value ? string.Empty : null : null; }
            // XmlSerializer serializes only properties that have a public setter. The empty setter
            // meets that rule, so anything deserialized into this property is discarded.
            set { }
        }

        /// <summary>
        /// Gets or sets the PhoneType
        /// </summary>
        [XmlIgnore]
        public EPhoneType? PhoneType { get; set; }

        /// <summary>
        /// Gets the PhoneType_Serialized
        /// </summary>
        [XmlElement("PhoneType")]
        public string PhoneType_Serialized
        {
            // The enum member name is sent as text, so renaming a member changes the XML. Null
            // leaves the element out.
            get { return PhoneType.HasValue ? PhoneType.Value.ToString() : null; }
            set { }
        }

        /// <summary>
        /// Gets or sets a value indicating whether AutoDial
        /// </summary>
        [XmlIgnore]
        public bool? AutoDial { get; set; }

        /// <summary>
        /// Gets the AutoDial_Serialized
        /// </summary>
        [XmlElement("AutoDial")]
        public string AutoDial_Serialized
        {
            // Like SpkOn, only true is sent, as an empty AutoDial element.
            get { return AutoDial.HasValue ? AutoDial.Value ? string.Empty : null : null; }
            set { }
        }

        /// <summary>
        /// Gets or sets a value indicating whether ForceCall
        /// </summary>
        [XmlIgnore]
        public bool? ForceCall { get; set; }

        /// <summary>
        /// Gets the ForceCall_Serialized
        /// </summary>
        [XmlElement("ForceCall")]
        public string ForceCall_Serialized
        {
            // Only true is sent, as an empty ForceCall element; false is indistinguishable from
            // unset.
            get { return ForceCall.HasValue ? ForceCall.Value ? string.Empty : null : null; }
            set { }
        }

        /// <summary>
        /// Gets or sets the Number
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Gets or sets the RingType
        /// </summary>
        [XmlIgnore]
        public EDialRingType? RingType { get; set; }

        /// <summary>
        /// Gets the RingType_Serialized
        /// </summary>
        [XmlElement("RingType")]
        public string RingType_Serialized
        {
            // A null RingType sends no element, otherwise the member name is sent.
            get { return RingType.HasValue ? RingType.Value.ToString() : null; }
            set { }
        }

        /// <summary>
        /// Gets or sets the NrType
        /// </summary>
        [XmlIgnore]
        public ENumberType? NrType { get; set; }

        /// <summary>
        /// Gets the NrType_Serialized
        /// </summary>
        [XmlElement("NrType")]
        public string NrType_Serialized
        {
            // A null NrType sends no element, otherwise the member name is sent.
            get { return NrType.HasValue ? NrType.Value.ToString() : null; }
            set { }
        }

        /// <summary>
        /// Gets or sets the Clir
        /// </summary>
        public FalseHideField Clir { get; set; }

        /// <summary>
        /// Gets or sets the Line_Id
        /// </summary>
        public string Line_Id { get; set; }

        /// <summary>
        /// Gets or sets the Channel
        /// </summary>
        public string Channel { get; set; }

        /// <summary>
        /// Gets or sets the Group_Id
        /// </summary>
        public string Group_Id { get; set; }

        /// <summary>
        /// Gets or sets the Display
        /// </summary>
        public string Display { get; set; }
        #endregion Public Properties
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DialParam"/> class.
        /// </summary>
        public DialParam()
        {
            // These assignments match the defaults. Keeping them null means their elements are not
            // written unless they are set.
            Channel = null;
            Line_Id = null;
            CR = null;
            SpkOn = null;
        }
        #endregion Public Constructors
    }
}
