using System;

namespace BRATEZA.ExceptionHandler
{
    /// <summary>
    /// Thrown when a record asked for is not in the database.
    /// </summary>
    public class NoRecordException : Exception
    {
        #region Constructors

        /// <summary>
        /// Creates the exception with the default message.
        /// </summary>
        public NoRecordException() : base("No matching record was found.")
        {
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        /// <param name="sMessage">Message telling which record is missing</param>
        public NoRecordException(string sMessage) : base(sMessage)
        {
        }

        #endregion
    }
}
