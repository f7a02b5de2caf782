/*
 * Holds one account as plain settable properties with no checks, the record that DataType PANEL
 * names; the fields from WorkListGUID to WorkListStatus carry its work-list row.
 */
using System;

namespace BRATEZA.DataStorage
{
    /// <summary>
    /// An account (panel or template) row, with the work-list row that goes with it.
    /// </summary>
    public class CAccountData
    {
        #region Properties

        /// <summary>
        /// The panel GUID that deletes of DataType PANEL go by; notes and panel accounts point back
        /// to it through their PanelGUID.
        /// </summary>
        public string GUID { get; set; }
        public short PanelType { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Address { get; set; }
        public string Contact { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime LastModified { get; set; }
        public DateTime LastCommunication { get; set; }
        public string VoicePhone { get; set; }
        public string DataPhone { get; set; }
        public string Template { get; set; }
        public string RomRevision { get; set; }
        public string PifDataFile { get; set; }
        public int Locked { get; set; }
        public string TempPassCode { get; set; }
        /// <summary>
        /// "U" marks a panel and any other value a template, so this decides whether a duplicate
        /// Name is checked among panels (TABLE_PANEL) or templates (TABLE_TEMPLATE).
        /// </summary>
        public string Category { get; set; }
        public string AccountID { get; set; }
        public DateTime LastRecieve { get; set; }
        public DateTime LastSend { get; set; }
        public string TwoFishKey { get; set; }
        public int EncryptionType { get; set; }
        public short UnattendedStatus { get; set; }
        public short ZoneOffset { get; set; }
        public int EncryptionKey { get; set; }
        public int Datalock { get; set; }
        public int EntID { get; set; }
        public int ConnectionType { get; set; }
        public string WorkListGUID { get; set; }
        public string TimeWindowAssignment { get; set; }
        public DateTime WorkListProcessDate { get; set; }
        public int WorkListPriority { get; set; }
        public int PanelSyncOption { get; set; }
        public int WorkListStatus { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new, empty record.
        /// </summary>
        public static CAccountData Create()
        {
            // Nothing is set: strings are null, numbers 0 and dates DateTime.MinValue, so the
            // caller fills every field it needs.
            return new CAccountData();
        }

        #endregion
    }
}
