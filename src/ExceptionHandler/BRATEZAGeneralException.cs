using System;

namespace BRATEZA.ExceptionHandler
{
    /// <summary>
    /// The program's general error: a message for the user, with the exception that caused
    /// it kept as the inner exception.
    /// </summary>
    public class BRATEZAGeneralException : Exception
    {
        #region Constructors

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        /// <param name="sMessage">Message for the user</param>
        public BRATEZAGeneralException(string sMessage) : base(sMessage)
        {
        }

        /// <summary>
        /// Creates the exception with a message and the exception that caused it.
        /// </summary>
        /// <param name="sMessage">Message for the user</param>
        /// <param name="oInnerException">The exception that caused this one</param>
        public BRATEZAGeneralException(string sMessage, Exception oInnerException)
            : base(sMessage, oInnerException)
        {
        }

        #endregion
    }
}
