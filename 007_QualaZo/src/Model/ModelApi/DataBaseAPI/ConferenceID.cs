/*
 * Wraps a conference number so that two instances with the same ID are equal and hash alike, which
 * lets them serve as dictionary keys. ToString gives the bare number.
 */
using System;

namespace QualaZo.Model.ModelApi.DataBaseAPI
{
    /// <summary>
    /// Stores information about conference ID
    /// </summary>
    [Serializable]
    public class ConferenceID
    {
        /// <summary>
        /// ID describing conference
        /// </summary>
        public uint ID { get; private set; }

        public ConferenceID(uint id)
        {
            ID = id;
        }

        public override bool Equals(object obj)
        {
            bool result = false;

            if (obj != null)
            {
                // The check uses "is", so a subclass instance with the same ID also counts as
                // equal.
                if (obj is ConferenceID)
                {
                    if ((obj as ConferenceID).ID == ID)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        public override string ToString()
        {
            return Convert.ToString(ID);
        }
    }
}
