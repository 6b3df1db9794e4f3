/*
 * Turns alarm state, type and class names into numeric IDs, returned as strings for localization
 * lookups. Find fills the three tables on its first call, guarded by m_bInit. It then picks a
 * table by column and looks the name up.
 */
using System;
using System.Collections;

using ElleLix.AlarmGrid.Common.Log;

namespace ElleLix.AlarmGrid.Common.Localization
{
    public static class AlarmUniqueID
    {
        private static bool m_bInit;

        private static Hashtable m_StatID;

        private static Hashtable m_ClassID;

        private static Hashtable m_TypeID;

        /// <summary>
        /// IDs run from 1000 to 1027 and no value repeats across the three tables, so ROC, DSC and
        /// SPC get one ID as a type and another as a class (ROC is 1013 as a type, 1023 as a
        /// class).
        /// </summary>
        private static void InitAlarmIDTable()
        {
            m_StatID = new Hashtable();
            m_ClassID = new Hashtable();
            m_TypeID = new Hashtable();

            m_StatID.Add("UNACK_RTN", (uint)1000);
            m_StatID.Add("ACK_RTN", (uint)1001);
            m_StatID.Add("UNACK", (uint)1002);
            m_StatID.Add("ACK", (uint)1003);
            m_StatID.Add("UNACK_ALM", (uint)1004);
            m_StatID.Add("ACK_ALM", (uint)1005);

            m_TypeID.Add("SPC", (uint)1006);
            m_TypeID.Add("HIHI", (uint)1007);
            m_TypeID.Add("HI", (uint)1008);
            m_TypeID.Add("LO", (uint)1009);
            m_TypeID.Add("LOLO", (uint)1010);
            m_TypeID.Add("MINDEV", (uint)1011);
            m_TypeID.Add("MAJDEV", (uint)1012);
            m_TypeID.Add("ROC", (uint)1013);
            m_TypeID.Add("DSC", (uint)1014);
            m_TypeID.Add("OPR", (uint)1015);
            m_TypeID.Add("LGC", (uint)1016);
            m_TypeID.Add("DDE", (uint)1017);
            m_TypeID.Add("SYSTEM", (uint)1018);
            m_TypeID.Add("USER", (uint)1019);
            m_TypeID.Add("PROT", (uint)1020);
            m_TypeID.Add("LOGON_FAILED", (uint)1021);

            m_ClassID.Add("DEV", (uint)1022);
            m_ClassID.Add("ROC", (uint)1023);
            m_ClassID.Add("DSC", (uint)1024);
            m_ClassID.Add("EVENT", (uint)1025);
            m_ClassID.Add("VALUE", (uint)1026);
            m_ClassID.Add("SPC", (uint)1027);
        }

        /// <summary>
        /// Returns "0" when the name is absent, when the column is not Class, State or Type, or
        /// when the lookup throws. Keys match case-sensitively, so Find(AlarmColumn.State, "ACK")
        /// gives "1003" while "ack" gives "0".
        /// </summary>
        public static string Find(AlarmColumn column, string name)
        {
            // Without this first-call setup the tables would still be null and every lookup would
            // throw.
            if (!m_bInit)
            {
                InitAlarmIDTable();
                m_bInit = true;
            }
            uint ID = 0;

            try
            {
                if (column == AlarmColumn.Class)
                {
                    if (m_ClassID.ContainsKey(name))
                        ID = (uint)m_ClassID[name];
                }
                else if (column == AlarmColumn.State)
                {
                    if (m_StatID.ContainsKey(name))
                        ID = (uint)m_StatID[name];
                }
                else if (column == AlarmColumn.Type)
                {
                    if (m_TypeID.ContainsKey(name))
                        ID = (uint)m_TypeID[name];
                }
            }
            catch (System.Exception e)
            {
                // A null name makes ContainsKey throw ArgumentNullException, which ends here, so
                // the caller gets "0" after the error is logged.
                ID = 0;
                Logger.GetLog().Trace("AlarmUniqueID.Find: " + e.ToString());
            }
            return ID.ToString();
        }

    }
}
