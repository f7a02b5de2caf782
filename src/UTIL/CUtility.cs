using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace BRATEZA.UTIL
{
    /// <summary>
    /// Helpers for GUIDs and date formats.
    /// </summary>
    public class CUtility
    {
        #region Methods

        /// <summary>
        /// Returns a new GUID as text.
        /// </summary>
        public static string GetGUID()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Parses a date written in a fixed format (invariant culture) into dtValue. Empty or
        /// unparsable text leaves dtValue as it was.
        /// </summary>
        /// <param name="sText">The date as text</param>
        /// <param name="sFormat">The exact format of the text</param>
        /// <param name="dtValue">Receives the date</param>
        public static void ConvertCustomToPCFormat(string sText, string sFormat, ref DateTime dtValue)
        {
            DateTime dtParsed;
            if (DateTime.TryParseExact(sText, sFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtParsed))
            {
                dtValue = dtParsed;
            }
        }

        /// <summary>
        /// Returns the current culture's time format without seconds.
        /// </summary>
        public static string GetTimeFormatWithoutSec()
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
        }

        /// <summary>
        /// Returns the current culture's date and time format without seconds.
        /// </summary>
        public static string GetDateTimeFormatWithoutSec()
        {
            DateTimeFormatInfo oFormat = CultureInfo.CurrentCulture.DateTimeFormat;
            return oFormat.ShortDatePattern + " " + oFormat.ShortTimePattern;
        }

        /// <summary>
        /// Returns the current culture's date and time format without the year and seconds:
        /// the short date pattern with its year, and the separator beside it, removed.
        /// </summary>
        public static string GetDateTimeFormatWithoutYearAndSec()
        {
            DateTimeFormatInfo oFormat = CultureInfo.CurrentCulture.DateTimeFormat;
            string sDate = Regex.Replace(oFormat.ShortDatePattern, "^[^dM]*y+[^dM]*|[^dM]*y+[^dM]*$", "");
            return sDate + " " + oFormat.ShortTimePattern;
        }

        #endregion
    }
}
