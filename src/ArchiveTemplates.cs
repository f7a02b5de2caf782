/*
 * Declares enumerations with explicit zero-based numbers for the fields of users, schedules, time
 * windows, security, user groups and panel settings, plus small structs that pair a byte array
 * with an offset, item number or size. The code holds no logic and only fixes this numbering and
 * layout.
 */
using System;
using System.Windows.Forms;
using BRATEZA.ExceptionHandler;
using BRATEZA.GlobalSettings;
using BRATEZA.UTIL;
using BRATEZA.Encryption;

namespace BRATEZA.Archive
{
    #region Enumerations

    public enum User
    {
        UserId = 0,
        Name = 1,
        Description = 2,
        PassCode = 3,
        AccessCardData = 4,
        CheckSum = 5
    }

    /// <summary>
    /// Start and end times alternate per day from Monday, so day d (Monday being 0) has its start
    /// at 3 + 2d and its end at 4 + 2d; for example, Wednesday (d = 2) gives 7 and 8.
    /// </summary>
    public enum Schedule
    {
        SkdId = 0,
        Name = 1,
        Description = 2,
        MondayStartTime = 3,
        MondayEndTime = 4,
        TuesdayStartTime = 5,
        TuesdayEndTime = 6,
        WednesdayStartTime = 7,
        WednesdayEndTime = 8,
        ThursdayStartTime = 9,
        ThursdayEndTime = 10,
        FridayStartTime = 11,
        FridayEndTime = 12,
        SaturdayStartTime = 13,
        SaturdayEndTime = 14,
        SundayStartTime = 15,
        SundayEndTime = 16,
        DaysOfWeek = 17,
        SingleSlot = 18
    }

    public enum TimeWindowData
    {
        GUID = 0,
        ID = 1,
        Name = 2,
        Description = 3,
        StartTime = 4,
        StopTime = 5,
        Type = 6,
        Status = 7,
        DayOfWeek = 8
    }

    public enum SecurityData
    {
        SecurityID = 0,
        SecurityName = 1,
        MinimumLevel = 2
    }

    public enum UserGroup
    {
        UserGrpId = 0,
        Name = 1,
        Description = 2,
        Authority = 3
    }

    public enum UOMPanelSettings
    {
        ActionMask = 0,
        PanelID = 1
    }

    #endregion

    #region Structures

    /// <summary>
    /// These structs are value types, but byteArray fields are references, so copying a struct
    /// shares the same array.
    /// </summary>
    internal struct STOCTag
    {
        public string m_sVersionInfo;
        public byte[] byArray;
        public int Offset;
    }

    /// <summary>
    /// With no access modifier, this struct defaults to internal, like its neighbours.
    /// </summary>
    struct STOCEntry
    {
        public string key;
        public int Offset;
        public int ItemNo;
        public byte[] byArray;
    }

    internal struct SPanelNotes
    {
        public int SizeofPanelData;
        public byte[] byArray;
    }

    #endregion

}
