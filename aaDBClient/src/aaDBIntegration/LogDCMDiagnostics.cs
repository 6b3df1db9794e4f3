/*
 * Writes connection-manager diagnostics to the info log as readable text. Each entry point fetches
 * a DataSet from either the manager or a single connection, logs a header line (a fixed banner or
 * a caller-supplied message), then hands the tables to LogTable, which writes one line of column
 * names and one line per row. Every entry point does nothing on a null source or a null DataSet,
 * and the single-table ones also do nothing on an empty DataSet. Any exception is turned into a
 * warning instead of reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using ElleLix.Diagnostics;
using ElleLix.Database.ConnectionManager;

namespace aaDBIntegration
{
    internal class LogDCMDiagnostics
    {
        /// <summary>
        /// Logs every table of the full diagnostics set in order, treating the first as global
        /// manager state and each later one as a connection.
        /// </summary>
        internal static void LogAllDiagnostics(DCMConnectionMgr dcmManager)
        {
            try
            {
                if (dcmManager != null)
                {
                    //Get aaDCM's diagnostics.
                    DataSet dataSet = dcmManager.GetAllDiagnostics();
                    if (dataSet != null)
                    {
                        //Iterate aaDCM diagnostcs returned to us.
                        int tableIndex = -1;
                        foreach (DataTable table in dataSet.Tables)
                        {
                            tableIndex++;

                            //Handle different type of tables returned.
                            if (tableIndex == 0) //First table is for global aaDCM state
                            {
                                Logger.LogInfo(strGlobalDiagMessage); //Print message that allows us to crack readings.
                            }
                            else
                            {
                                //All other tables are for connections.
                                Logger.LogInfo(string.Format(strConnectionDiagMessage, "[" + tableIndex.ToString() + "]")); //Print connection diagnostic message.
                            }

                            LogTable(table); //Log table contents.
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(string.Format("Failed to retrieve all aaDCM diagnostics, reason: '{0}'", e.Message));
            }
        }

        /// <summary>
        /// Logs only the first table of the manager's diagnostics set; any further tables returned
        /// are ignored.
        /// </summary>
        internal static void LogGlobalDiagnostics(DCMConnectionMgr dcmManager, string strCustomLogMessage)
        {
            try
            {
                if (dcmManager != null)
                {
                    DataSet dataSet = dcmManager.GetDiagnostics();
                    if (dataSet != null && dataSet.Tables.Count > 0)
                    {
                        DataTable dataTable = dataSet.Tables[0];

                        //Print message that allow us to strack readings.
                        string strLogMessage = strGlobalDiagMessage;
                        // An empty custom message keeps the default banner, and any other value
                        // replaces it.
                        if (strCustomLogMessage != "")
                        {
                            strLogMessage = strCustomLogMessage;
                        }
                        Logger.LogInfo(strLogMessage);

                        //Log table contents.
                        LogTable(dataTable);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(string.Format("Failed to global aaDCM diagnostics, reason: '{0}'", e.Message));
            }
        }

        internal static void LogConnectionDiagnostics(DCMConnection dcmConnection, string strCustomLogMessage)
        {
            try
            {
                if (dcmConnection != null)
                {
                    //Get aaDCM's diagnostics.
                    DataSet dataSet = dcmConnection.GetDiagnostics();
                    if (dataSet != null && dataSet.Tables.Count > 0)
                    {
                        DataTable dataTable = dataSet.Tables[0];

                        //Print message that allow us to strack readings.
                        string strLogMessage = string.Format(strConnectionDiagMessage, "");
                        if (strCustomLogMessage != "")
                        {
                            strLogMessage = strCustomLogMessage;
                        }
                        Logger.LogInfo(strLogMessage);

                        //Log table contents.
                        LogTable(dataTable);

                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(string.Format("Failed to retrieve DCM connection diagnostics, reason: '{0}'", e.Message));
            }
        }

        /// <summary>
        /// Writes one log line of column names, then one log line per row, reusing a single builder
        /// that is emptied after each line; every name and value is followed by a comma and a
        /// space.
        /// </summary>
        static void LogTable(DataTable table)
        {
            // Print the table contents but format the DateTime so we can read'em.
            StringBuilder strBuilder = new StringBuilder();

            //Add column names.
            foreach (DataColumn column in table.Columns)
            {
                strBuilder.Append(column.ColumnName);
                strBuilder.Append(", ");
            }
            Logger.LogInfo(strBuilder.ToString());
            strBuilder.Remove(0, strBuilder.Length);

            foreach (DataRow row in table.Rows)
            {
                foreach (object item in row.ItemArray)
                {
                    if (item is System.DateTime)
                    {
                        DateTime dateTime = (DateTime)item;
                        // Uses a twelve-hour clock with milliseconds after a colon and an AM/PM
                        // marker, so a time of 14:05:09.123 is written as 02:05:09:123 PM after
                        // the month/day/year part.
                        strBuilder.Append(dateTime.ToString("MM/dd/yyyy hh:mm:ss:fff tt"));
                        strBuilder.Append(", ");
                    }
                    else
                    {
                        // DBNull cells render as an empty string here.
                        strBuilder.Append(item.ToString());
                        strBuilder.Append(", ");
                    }
                }

                strBuilder.Remove(strBuilder.Length - 1, 1);
                Logger.LogInfo(strBuilder.ToString());
                strBuilder.Remove(0, strBuilder.Length);
            }
        }

        private static string strGlobalDiagMessage = "----Global aaDCM Diagnostics----";
        /// <summary>
        /// The {0} placeholder takes either a bracketed table index or an empty string.
        /// </summary>
        private static string strConnectionDiagMessage = "----aaDCM Diagnostics for connection object{0}----";
    }
}
