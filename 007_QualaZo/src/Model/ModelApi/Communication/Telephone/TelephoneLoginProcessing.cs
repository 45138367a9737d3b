/*
 * Telephone event that carries only an extension number.
 */
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Telephone;


namespace QualaZo.Model.ModelApi.Communication.Telephone
{
    /// <summary>
    /// zdarzenie: trwa logowanie
    /// </summary>
    public class TelephoneLoginProcessing : TelephoneEventArgs
    {
        #region Constructors

        /// <summary>
        /// The extension number is passed to TelephoneEventArgs unchanged.
        /// </summary>
        public TelephoneLoginProcessing(string sExtNumb)
            : base(sExtNumb)
        {
        }

        #endregion

       

    }
}
