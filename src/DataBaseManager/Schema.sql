-- The archive database (Archive.db in the database folder), created by CDatabaseManager when the
-- file is missing. The archive reads most tables through the views below by column position, so
-- each view's columns are in the order of the matching enum in CExportXML.cs or
-- ArchiveTemplates.cs, and carry the enum's names because callers also read some by name.
-- Date columns are DATETIME and flags BOOLEAN, so that Mono.Data.Sqlite returns DateTime and bool.
-- Only the lottery counter row is seeded. LicensedPanelTypes (the licence), PanelDefType and Site
-- (RAM2 product definitions) ship empty.

BEGIN;

-- Panels (Category 'U') and templates, columns in the order of enum PanelData (0-34).
CREATE TABLE Account (
    PanelID INTEGER PRIMARY KEY AUTOINCREMENT,
    PanelType INTEGER NOT NULL DEFAULT 0,
    Name TEXT,
    Description TEXT,
    Alias TEXT,
    Address TEXT,
    City TEXT,
    State TEXT,
    ZipCode TEXT,
    Contact TEXT,
    CreateDate DATETIME,
    LastModified DATETIME,
    Active BOOLEAN,
    LastCommunication DATETIME,
    VoicePhone TEXT,
    Dataphone TEXT,
    Template TEXT,
    RomRevision TEXT,
    PIFDataFile TEXT,
    Locked INTEGER NOT NULL DEFAULT 0,
    ModemID INTEGER,
    TempPassCode TEXT,
    Category TEXT,
    AccountID TEXT,
    LastReceive DATETIME,
    LastSend DATETIME,
    TwoFishKey TEXT,
    EncryptionType INTEGER NOT NULL DEFAULT 0,
    UnattendedStatus INTEGER NOT NULL DEFAULT 0,
    ZoneOffset INTEGER,
    GUID TEXT NOT NULL UNIQUE,
    EncryptionKeyID INTEGER NOT NULL DEFAULT 0,
    DataLockID INTEGER NOT NULL DEFAULT 0,
    EntId INTEGER NOT NULL DEFAULT 0,
    ConnectionType INTEGER
);

-- Work-list rows of the panels, columns in the order of enum PanelData (35-41).
CREATE TABLE WorkList (
    WorkListGUID TEXT,
    PanelGUID TEXT,
    TimeWindowGUID TEXT,
    ProcessDate DATETIME,
    Priority INTEGER,
    ActionMask INTEGER,
    Status INTEGER
);

-- Panel notes; PanelGUID '0' with NoteTypeID 0 is the all-accounts system note.
CREATE TABLE SystemNotes (
    NoteTypeID INTEGER NOT NULL DEFAULT 0,
    NoteHeader TEXT,
    Memo TEXT,
    PanelGUID TEXT
);

-- Account numbers and areas of the panels.
CREATE TABLE PnlAccts (
    PanelGUID TEXT,
    AccountID TEXT,
    AreaNumber INTEGER NOT NULL DEFAULT 0
);

-- UOM settings of the panels (GUID is the panel's).
CREATE TABLE PanelUOM (
    GUID TEXT,
    PanelID INTEGER NOT NULL DEFAULT 0,
    ActionMask INTEGER NOT NULL DEFAULT 0
);

-- Operators, columns in the order of enum OperatorData; Password holds the encrypted text.
CREATE TABLE Operator (
    GUID TEXT,
    OperatorID INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT,
    Description TEXT,
    Address TEXT,
    City TEXT,
    State TEXT,
    ZipCode TEXT,
    UserName TEXT,
    Password TEXT,
    CreateDate DATETIME,
    LastModified DATETIME,
    Active BOOLEAN NOT NULL DEFAULT 0,
    Notes TEXT,
    Phone TEXT,
    AuthorityLevel INTEGER NOT NULL DEFAULT 0,
    BuiltIn BOOLEAN NOT NULL DEFAULT 0,
    CheckSum TEXT,
    LangID INTEGER NOT NULL DEFAULT 0
);

-- Data locks, columns in the order of enum DataLockData.
CREATE TABLE DataLock (
    ID INTEGER,
    Type INTEGER,
    Value INTEGER,
    Name TEXT
);

-- Security levels, columns in the order of enum SecurityData.
CREATE TABLE Security (
    SecurityID INTEGER,
    SecurityName TEXT,
    MinimumLevel INTEGER
);

-- Activity log.
CREATE TABLE Activity (
    GUID TEXT,
    ActivityID INTEGER PRIMARY KEY AUTOINCREMENT,
    CreateDate DATETIME,
    ActivityTypeID INTEGER,
    Category TEXT,
    GroupName TEXT,
    Details TEXT,
    PanelName TEXT,
    AccountNum TEXT,
    PanelType TEXT
);

-- Event history; PanelGUID links an event to its account.
CREATE TABLE History (
    GUID TEXT,
    HistoryID INTEGER PRIMARY KEY AUTOINCREMENT,
    EventID INTEGER,
    EventDate DATETIME,
    EventTime TEXT,
    PanelGUID TEXT,
    AccountNum TEXT,
    AreaNum TEXT,
    Details TEXT,
    CreateDate DATETIME,
    EventName TEXT,
    PanelName TEXT
);

-- Time windows, columns in the order of enum TimeWindowData.
CREATE TABLE TimeWindow (
    GUID TEXT,
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT,
    Description TEXT,
    StartTime DATETIME,
    StopTime DATETIME,
    Type INTEGER,
    Status INTEGER,
    DayOfWeek INTEGER
);

-- The counters that issue new ids: one row, there from the start.
CREATE TABLE Lottery (
    FileID INTEGER NOT NULL DEFAULT 0,
    EntID INTEGER NOT NULL DEFAULT 0,
    UserID INTEGER NOT NULL DEFAULT 0,
    HolidayID INTEGER NOT NULL DEFAULT 0,
    ScheduleID INTEGER NOT NULL DEFAULT 0,
    UserGroupID INTEGER NOT NULL DEFAULT 0
);
INSERT INTO Lottery (FileID, EntID, UserID, HolidayID, ScheduleID, UserGroupID) VALUES (0, 0, 0, 0, 0, 0);

-- The licensed panel types: a licence check, shipped empty.
CREATE TABLE LicensedPanelTypes (
    PanelTypeId INTEGER
);

-- RAM2 product definitions, shipped empty: the panel type id of a product's PanelType text.
CREATE TABLE PanelDefType (
    ProductID INTEGER,
    PanelType TEXT,
    PanelTypeId INTEGER
);

-- RAM2 product definitions, shipped empty: the panel data definition of a panel type.
CREATE TABLE Site (
    ProductID INTEGER,
    PanelTypeId INTEGER,
    PifDefinition TEXT
);

-- Every account with its work-list row: enum PanelData (42 columns).
CREATE VIEW PanelViewTable AS
    SELECT Account.*, WorkList.*
    FROM Account LEFT JOIN WorkList ON WorkList.PanelGUID = Account.GUID;

-- The panels only (Category 'U'), as PanelViewTable.
CREATE VIEW PanelTable AS
    SELECT * FROM PanelViewTable WHERE Category = 'U';

-- Panel notes: enum PanelNotes, then PanelGUID.
CREATE VIEW PanelNotesTable AS
    SELECT NoteTypeID, NoteHeader, Memo, PanelGUID FROM SystemNotes;

-- Panel accounts: enum Account, then PanelGUID.
CREATE VIEW PanelAccountAreaTable AS
    SELECT AccountID, AreaNumber, PanelGUID FROM PnlAccts;

-- Panel accounts as the DSF stores them: PanelGUID first.
CREATE VIEW PANEL_AccountedFor AS
    SELECT PanelGUID, AccountID, AreaNumber FROM PnlAccts;

CREATE VIEW OperatorViewTable AS
    SELECT GUID, OperatorID, Name, Description, Address, City, State, ZipCode, UserName, Password,
        CreateDate, LastModified, Active, Notes, Phone, AuthorityLevel, BuiltIn, CheckSum, LangID
    FROM Operator;

CREATE VIEW DataLockTable AS
    SELECT ID, Type, Value, Name FROM DataLock;

CREATE VIEW SecurityTable AS
    SELECT SecurityID, SecurityName, MinimumLevel FROM Security;

CREATE VIEW ActivityReportTable AS
    SELECT GUID, ActivityID AS AcitivityID, CreateDate, ActivityTypeID AS ID, Category,
        GroupName AS "Group", Details, PanelName, AccountNum, PanelType
    FROM Activity;

-- History: enum HistoryData; PanelID is the id of the event's account, when it is there.
CREATE VIEW HistoryReportTable AS
    SELECT History.GUID AS GUID, History.HistoryID AS HistoryID, History.EventID AS EventID,
        History.EventDate AS EventDate, History.EventTime AS EventTime,
        History.PanelGUID AS PanelGUID, Account.PanelID AS PanelID,
        History.AccountNum AS AccountNum, History.AreaNum AS AreaNum, History.Details AS Details,
        History.CreateDate AS CreateDate, History.EventName AS EventName,
        History.PanelName AS PanelName
    FROM History LEFT JOIN Account ON Account.GUID = History.PanelGUID;

-- History as exported: the six display fields (R5M_HISTORY_LIST_FIELD_NAME_1..6), then the type
-- of the event's account. A history filter ("Where ...") is appended to a SELECT on this view.
CREATE VIEW HistoryList AS
    SELECT History.PanelName AS PanelName, History.EventDate AS EventDate,
        History.EventName AS EventName, History.AccountNum AS AccountNum,
        History.AreaNum AS AreaNum, History.Details AS Details, Account.PanelType AS PanelType
    FROM History LEFT JOIN Account ON Account.GUID = History.PanelGUID;

CREATE VIEW TimeWindowsViewTable AS
    SELECT GUID, ID, Name, Description, StartTime, StopTime, Type, Status, DayOfWeek
    FROM TimeWindow;

COMMIT;
