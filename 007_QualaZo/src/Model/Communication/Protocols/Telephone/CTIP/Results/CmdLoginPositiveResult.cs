/*
 * Carries five values as plain get/set properties over private backing fields, with no checks, so
 * null strings and any enum value pass through unchanged.
 */
using QualaZo.Model.ModelApi.Communication;

namespace QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results
{
    /// <summary>
    /// Extends CmdPositiveResult and exposes these values through ICmdLogiPositiveResult, spelled
    /// as it stands.
    /// </summary>
    internal class CmdLoginPositiveResult : CmdPositiveResult, ICmdLogiPositiveResult
    {
        /// <summary>
        /// Left unassigned, this enum field holds its zero value.
        /// </summary>
        private LicType _licenceType;
        public LicType LicenceType
        {
            get
            {
                return _licenceType;
            }
            set
            {
                _licenceType = value;
            }
        }

        /// <summary>
        /// String fields stay null until a setter runs, so readers should expect null.
        /// </summary>
        private string _centralType;
        public string CentralType
        {
            get
            {
                return _centralType;
            }
            set
            {
                _centralType = value;
            }
        }

        private string _softVersion;
        public string SoftVersion
        { 
            get
            {
                return _softVersion;
            }
            set
            {
                _softVersion = value;
            }
        }

        private string _CTIPVersion;
        public string CTIPVersion
        {
            get
            {
                return _CTIPVersion;
            }
            set
            {
                _CTIPVersion = value;
            }
        }

        /// <summary>
        /// PhoneType is used as both the property name and its type.
        /// </summary>
        private PhoneType _phoneType;
        public PhoneType PhoneType
        {
            get
            {
                return _phoneType;
            }
            set
            {
                _phoneType = value;
            }
        }
    }
}
