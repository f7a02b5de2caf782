namespace BRATEZA.ConfigurationSettings
{
    /// <summary>
    /// The types of the activity log entries the archive jobs write.
    /// </summary>
    public enum eActivityTypesID
    {
        DSF_EXPORT = 1,
        RETRIEVE_PANELS_IMPORTED = 2,
        DatabaseExported = 3,
        ACTTYPE_PANEL_IMPORT = 4
    }
}
