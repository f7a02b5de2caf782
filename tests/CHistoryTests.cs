/*
 * Every test starts with two panels, each with one history event at the same date: Shop of type 7
 * with "Alarm" and Bank of type 1 with "Arm". The tests run export-history and expect the file's
 * extension to choose XML or CSV. They check the XML element order, the date format for each panel
 * type, the CSV quoting and header, and the filter argument.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;

using BRATEZA.DataBaseManager;
using BRATEZA.DataStorage;
using BRATEZA.UTIL;

namespace BRATEZA.Archive.Tests
{
    /// <summary>
    /// The history export to XML and to CSV.
    /// </summary>
    public class CHistoryTests : CTestHelper
    {
        #region Data Members
        /// <summary>
        /// A fixed date; the expected texts are built from it with the CUtility formats, so the
        /// tests hold under any culture.
        /// </summary>
        private static readonly DateTime EVENT_DATE = new DateTime(2024, 5, 6, 7, 8, 9);
        #endregion

        #region Constructor
        public CHistoryTests()
        {
            // AddPanel returns the GUID that links the event to its panel.
            AddHistory(AddPanel("Shop", "U", 7, new byte[] { 1 }, 0), "Shop", "Alarm", EVENT_DATE);
            AddHistory(AddPanel("Bank", "U", 1, new byte[] { 1 }, 0), "Bank", "Arm", EVENT_DATE);
        }
        #endregion

        #region Jobs
        [Fact]
        public void ExportHistoryToXmlWritesTheSixNamedFieldsOfEachEvent()
        {
            string sFile = WorkFile("history.xml");

            Assert.Equal(0, Run(new[] { "export-history", sFile }));

            XmlDocument oXml = new XmlDocument();
            oXml.Load(sFile);
            Assert.Equal(2, oXml.SelectNodes("/Historys/History").Count);
            XmlNode oShop = oXml.SelectSingleNode("/Historys/History[Panel_Name='Shop']");
            Assert.Equal(new[] { "Panel_Name", "Date_Time", "Event", "Account", "Area", "Details" },
                new[] { oShop.ChildNodes[0].Name, oShop.ChildNodes[1].Name, oShop.ChildNodes[2].Name,
                    oShop.ChildNodes[3].Name, oShop.ChildNodes[4].Name, oShop.ChildNodes[5].Name });
            Assert.Equal("Alarm", oShop["Event"].InnerText);
            // AddHistory gives every event account 1234, area 2 and details "Door 1".
            Assert.Equal("1234", oShop["Account"].InnerText);
            // Panel type 1 shows its date without the year, the others with it.
            Assert.Equal(EVENT_DATE.ToString(CUtility.GetDateTimeFormatWithoutSec()), oShop["Date_Time"].InnerText);
            Assert.Equal(EVENT_DATE.ToString(CUtility.GetDateTimeFormatWithoutYearAndSec()),
                oXml.SelectSingleNode("/Historys/History[Panel_Name='Bank']/Date_Time").InnerText);
            Assert.Contains("History Export Complete", m_oMessages);
        }

        [Fact]
        public void ExportHistoryToCsvWritesHeaderAndOneQuotedLineAnEvent()
        {
            string sFile = WorkFile("history.csv");

            Assert.Equal(0, Run(new[] { "export-history", sFile }));

            string[] sLines = File.ReadAllLines(sFile);
            Assert.Equal("\"Panel Name\",\"Date/Time\",\"Event\",\"Account\",\"Area\",\"Details\"", sLines[0]);
            // The header plus one line for each of the two events.
            Assert.Equal(3, sLines.Length);
            Assert.Contains("\"Shop\",\"" + EVENT_DATE.ToString(CUtility.GetDateTimeFormatWithoutSec()) + "\",\"Alarm\",\"1234\",\"2\",\"Door 1\"", sLines);
        }
        #endregion

        #region Rules
        [Fact]
        public void FilterSelectsEventsAndNoMatchWritesNoFile()
        {
            string sFile = WorkFile("bank.csv");
            // The filter is the third argument; only the Bank event passes, giving the header plus
            // one line.
            Assert.Equal(0, Run(new[] { "export-history", sFile, "PanelName = 'Bank'" }));
            Assert.Equal(2, File.ReadAllLines(sFile).Length);
            Assert.StartsWith("\"Bank\"", File.ReadAllLines(sFile)[1]);

            // The extension is upper case here. No matching event means no file is written, a "No
            // data to export" message is shown, and the exit code is still 0.
            string sNone = WorkFile("none.XML");
            Assert.Equal(0, Run(new[] { "export-history", sNone, "PanelName = 'Nobody'" }));
            Assert.False(File.Exists(sNone));
            Assert.Contains("No data to export", m_oMessages);
        }
        #endregion
    }
}
