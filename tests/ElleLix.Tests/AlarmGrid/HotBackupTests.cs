// Tests of the hot-backup pair lookup the grid makes for a query name: HotBackupHelper reading
// the HMI application's Provacc.ini. The test does the host's part: it names the application
// folder the HMI would report.
using System;
using System.IO;
using System.Reflection;
using ElleLix.AlarmGrid.Common.HotBackUp;
using ElleLix.AlarmGrid.Common.Localization;
using Xunit;

namespace ElleLix.Tests.AlarmGrid
{
    /// <summary>Hot-backup pairs from Provacc.ini.</summary>
    public class HotBackupTests : IDisposable
    {
        /// <summary>
        /// A private static field of AlmCmtLocalization. The tests set it to the folder where they
        /// write Provacc.ini, in place of the application folder the host would report.
        /// </summary>
        private static readonly FieldInfo AppPathField =
            typeof(AlmCmtLocalization).GetField("m_InTouchAppPath", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// A new, uniquely named folder for each test instance, so one test never reads another
        /// test's ini file.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "ellelix-hmi-" + Guid.NewGuid().ToString("N"));

        public HotBackupTests()
        {
            Directory.CreateDirectory(m_Folder);
            // The field is static and shared by the whole process. It keeps this folder until
            // Dispose sets it back to null.
            AppPathField.SetValue(null, m_Folder);
        }

        public void Dispose()
        {
            AppPathField.SetValue(null, null);
            // Recursive, so the folder is removed together with the ini file written into it.
            Directory.Delete(m_Folder, true);
        }

        private void WriteProvacc(string text)
        {
            File.WriteAllText(Path.Combine(m_Folder, "Provacc.ini"), text);
        }

        [Fact]
        public void GetHotBackup_ReadsPrimaryAndAlternate()
        {
            // Pumps is the second of two listed pairs. Doubled backslashes in the literal become
            // \\NODE1\Plant!Pumps. The lookup below uses lower-case "pumps" and is still expected
            // to find the pair, and Alt01 is expected to become AltQuery.
            WriteProvacc("[HotBackupPairs]\r\nCount=2\r\nPair1=Boilers\r\nPair2=Pumps\r\n\r\n"
                + "[Pumps]\r\nPrimary=\\\\NODE1\\Plant!Pumps\r\nAlt01=\\\\NODE2\\Plant!Pumps\r\n");

            HotBackupItem item = new HotBackupHelper().GetHotBackup("pumps");

            Assert.NotNull(item);
            Assert.Equal(@"\\NODE1\Plant!Pumps", item.PrimaryQuery);
            Assert.Equal(@"\\NODE2\Plant!Pumps", item.AltQuery);
        }

        [Fact]
        public void GetHotBackup_NameNotListedAsPairGivesNone()
        {
            // A [Pumps] section exists, but no PairN entry names it. The test expects the section
            // alone not to count as a hot-backup pair.
            WriteProvacc("[HotBackupPairs]\r\nCount=1\r\nPair1=Boilers\r\n\r\n"
                + "[Pumps]\r\nPrimary=\\\\NODE1\\Plant!Pumps\r\nAlt01=\\\\NODE2\\Plant!Pumps\r\n");

            Assert.False(new HotBackupHelper().CheckHotBackupExist("Pumps"));
        }

        [Fact]
        public void GetHotBackup_PairWithoutAlternateGivesNone()
        {
            // The pair is listed and has a Primary entry but no Alt01 key; GetHotBackup is
            // expected to return null rather than an item without an alternate.
            WriteProvacc("[HotBackupPairs]\r\nCount=1\r\nPair1=Pumps\r\n\r\n[Pumps]\r\nPrimary=\\\\NODE1\\Plant!Pumps\r\n");

            Assert.Null(new HotBackupHelper().GetHotBackup("Pumps"));
        }
    }
}
