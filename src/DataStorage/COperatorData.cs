/*
 * Holds one operator as plain settable properties, the record of DataType OPERATOR;
 * TABLE_OPERATORNAME checks UserName for duplicates, and a restored operator is deleted by its
 * UserName.
 */
using System;

namespace BRATEZA.DataStorage
{
    /// <summary>
    /// An operator. Password is the plain text; the database manager stores it encrypted.
    /// </summary>
    public class COperatorData
    {
        #region Properties

        public string GUID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// What gets stored is the Base64 text from CEncryption.EncryptString, and an empty or null
        /// password becomes an empty string.
        /// </summary>
        public string Password { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime LastModified { get; set; }
        public bool Active { get; set; }
        public string Note { get; set; }
        public string Phone { get; set; }
        public short AuthorityLevel { get; set; }
        public bool Builtin { get; set; }
        public string CheckSum { get; set; }
        public int Language { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new, empty record.
        /// </summary>
        public static COperatorData Create()
        {
            // All fields start at their defaults: Active and Builtin false, AuthorityLevel and
            // Language 0, strings null.
            return new COperatorData();
        }

        #endregion
    }
}
