namespace QualaZo.Model.Logs
{
    using System;

    /// <summary>
    /// Implements the <see cref="QualaZo.Model.Logs.IVOIPLogItem"/>
    /// </summary>
    /// <seealso cref="QualaZo.Model.Logs.IVOIPLogItem"/>
    internal class VOIPLogItem : IVOIPLogItem
    {
        /// <summary>
        /// Holds message
        /// </summary>
        #region Protected Fields

        private string message;

        /// <summary>
        /// Holds level
        /// </summary>
        private int level;
        #endregion Protected Fields
        #region Public Properties

        /// <summary>
        /// Gets level
        /// </summary>
        public int Level
        {
            // Level is set only by the constructor, so it cannot change afterwards. No range is
            // enforced here.
            get { return level; }
        }

        /// <summary>
        /// Gets message
        /// </summary>
        public string Message
        {
            // The message is held exactly as passed, and may be null.
            get { return message; }
        }
        #endregion Public Properties
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VOIPLogItem"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="level">The level.</param>
        public VOIPLogItem(string message, int level)
        {
            // Both fields are assigned only here, so an instance is read-only after construction.
            this.message = message;
            this.level = level;
        }
        #endregion Public Constructors
        #region Public Methods

        /// <summary>
        /// The ToString
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        public override String ToString()
        {
            // Only the message is returned and the level is left out, so a null message gives
            // null.
            return Message;
        }
        #endregion Public Methods
    }
}
