using System;
using System.Configuration;
using System.IO;

namespace BRATEZA.GlobalSettings
{
    /// <summary>
    /// The folders and values that GetFolderValue returns.
    /// </summary>
    public enum FolderType
    {
        Top,
        FOLDER_ARCHIVE,
        Export
    }

    /// <summary>
    /// The program's settings, read from the appSettings of its configuration file
    /// (Archive.exe.config); a missing key takes its default.
    /// </summary>
    public class CGlobalSettings
    {
        #region Methods

        /// <summary>
        /// Returns the folder of the database, its panel data files and History.def, ending
        /// with a directory separator (key "DataBaseFolder", default "Database").
        /// </summary>
        public static string GetDataBaseFolder()
        {
            string sFolder = GetFullPath(GetSetting("DataBaseFolder", "Database"));
            if (!sFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                sFolder += Path.DirectorySeparatorChar;
            }
            return sFolder;
        }

        /// <summary>
        /// Returns a folder without a trailing separator (Top: key "TopFolder",
        /// FOLDER_ARCHIVE: key "ArchiveFolder", both defaulting to the program's folder), or
        /// the export version (Export: key "ExportVersion", default "6.0.0").
        /// </summary>
        /// <param name="eFolderType">The value wanted</param>
        public static string GetFolderValue(FolderType eFolderType)
        {
            switch (eFolderType)
            {
                case FolderType.Top:
                    return GetFullPath(GetSetting("TopFolder", "")).TrimEnd(Path.DirectorySeparatorChar);
                case FolderType.FOLDER_ARCHIVE:
                    return GetFullPath(GetSetting("ArchiveFolder", "")).TrimEnd(Path.DirectorySeparatorChar);
                default:
                    return GetSetting("ExportVersion", "6.0.0");
            }
        }

        /// <summary>
        /// Returns the value of an appSettings key, or the default when the key is missing.
        /// </summary>
        private static string GetSetting(string sKey, string sDefault)
        {
            string sValue = ConfigurationManager.AppSettings[sKey];
            return sValue ?? sDefault;
        }

        /// <summary>
        /// Takes a relative path against the program's folder.
        /// </summary>
        private static string GetFullPath(string sPath)
        {
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sPath));
        }

        #endregion
    }
}
