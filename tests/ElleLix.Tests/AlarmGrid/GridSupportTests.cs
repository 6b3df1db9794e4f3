// Tests of the alarm grid's support code as the grid uses it: the saved database password
// (DesCryptogram) and the alarm database checks against the historian stand-in (NetworkUtil).
using System;
using ElleLix.AlarmGrid.Common.Constants;
using ElleLix.AlarmGrid.Common.Util;
using ElleLix.HistClient.Database;
using Xunit;

namespace ElleLix.Tests.AlarmGrid
{
    /// <summary>Support code of the alarm grid.</summary>
    public class GridSupportTests
    {
        [Fact]
        public void SavedPassword_LoadsBackAsTheGridReadsIt()
        {
            string saved = DesCryptogram.Encryption("s3cret pässword", DesCryptogram.DesKeyValue, false);

            Assert.DoesNotContain("s3cret", saved);
            Assert.Equal("s3cret pässword", DesCryptogram.FromBinaryToText(DesCryptogram.Decryption(saved, DesCryptogram.DesKeyValue, true)));
            Assert.Equal("", DesCryptogram.FromBinaryToText(DesCryptogram.Decryption(
                DesCryptogram.Encryption("", DesCryptogram.DesKeyValue, false), DesCryptogram.DesKeyValue, true)));
        }

        [Fact]
        public void SavedPassword_DamagedOrOtherKey_LoadsEmpty()
        {
            string saved = DesCryptogram.Encryption("password", DesCryptogram.DesKeyValue, false);

            Assert.Equal("", DesCryptogram.Decryption("not hex", DesCryptogram.DesKeyValue, true));
            Assert.Equal("", DesCryptogram.Decryption(saved.Substring(2), DesCryptogram.DesKeyValue, true));
            Assert.NotEqual("password", DesCryptogram.Decryption(saved, "otherkey", false));
        }

        [Fact]
        public void CheckSQLConnection_FindsTheAlarmViewsAndCreateInitViewKeepsThem()
        {
            SQLMode mode;
            bool dbExists;
            string partner;
            bool connected = NetworkUtil.CheckSQLConnection("", "localhost", "A2ALMDB", "", null,
                SQLServerAuthenticationMode.WindowsIntegratedMode, out mode, out dbExists, out partner);

            Assert.True(connected);
            Assert.True(dbExists);
            Assert.Equal(SQLMode.Detailed, mode);
            Assert.Equal("HISTORIAN2", partner);
            Assert.True(NetworkUtil.CreateInitView("", "localhost", "A2ALMDB", "", null,
                SQLServerAuthenticationMode.WindowsIntegratedMode, "this script is not run"));
        }

        [Fact]
        public void CheckSQLConnection_RefusedLogon_ReachesTheServerButFails()
        {
            SQLMode mode;
            bool dbExists;
            string partner;
            bool connected = NetworkUtil.CheckSQLConnection("", "localhost", "A2ALMDB", "nobody", Util.StringToSecureConvt("wrong"),
                SQLServerAuthenticationMode.SqlServerMode, out mode, out dbExists, out partner);

            Assert.False(connected);
            Assert.True(dbExists);
            Assert.Equal(SQLMode.Error, mode);
        }

        [Fact]
        public void IsUnifiedHistorian_TrueForTheHistoriansOwnDatabase()
        {
            using (ISQLDataProvider dataProvider = new aaSQLDataProvider())
            {
                dataProvider.ServerName = "localhost";
                dataProvider.DBName = "Runtime";
                dataProvider.IntegratedSecurity = true;

                Assert.True(NetworkUtil.IsUnifiedHistorian(dataProvider));
            }
        }
    }
}
