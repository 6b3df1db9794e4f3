/*
 * Hands out database connections, commands and transactions, and exposes the connection manager's
 * diagnostics. Connections requested through GetConnection are cached in one of three static
 * hashtables, one per connection type, keyed by the exact connection string, so repeated calls
 * with the same string get the same object, while CreateConnection builds a fresh one on each
 * call. Commands, transactions and shutdown are delegated to a shared internal implementation. The
 * diagnostics methods fetch the manager singleton and then log, return or reset its data.
 */
using System;
using System.Data;

using ElleLix.Diagnostics;

using aaDBClient;
using ElleLix.Database.ConnectionManager;

namespace aaDBIntegration
{
	public class aaDBAccess
	{
        /// <summary>
        /// Keys are compared with default string equality, so two connection strings that differ
        /// only in case or spacing map to separate cached connections.
        /// </summary>
        internal static System.Collections.Hashtable g_ReusedSQLConnections = new System.Collections.Hashtable(); 
        internal static System.Collections.Hashtable g_ReusedOLEConnections = new System.Collections.Hashtable(); 
        internal static System.Collections.Hashtable g_ReusedOracleConnections = new System.Collections.Hashtable(); 
        internal static int g_ConnectionDiagnosticSequence = 1;

        /// <summary>
        /// Caches in the SQL table but creates the connection without a type, so a later typed Sql
        /// request with the same string returns this untyped connection.
        /// </summary>
        public static aaDBConnection GetConnection(string ConnectionString)
		{
            aaDBConnection connRet = null;

            // Lookup and insertion happen under one lock on the table, so two threads asking for
            // the same new string cannot both add it; Add would throw on a duplicate key.
            lock (g_ReusedSQLConnections) 
            { 
                if (g_ReusedSQLConnections.Contains(ConnectionString)) 
                { 
                    return (aaDBConnection)g_ReusedSQLConnections[ConnectionString]; 
                } 
                connRet = CreateConnection(ConnectionString); 
                g_ReusedSQLConnections.Add(ConnectionString, connRet); 
              } 
              // Runs only for a newly created connection, giving it a reference to the table that
              // holds it; cache hits return before reaching this line.
              connRet.ReferencedByReuse = g_ReusedSQLConnections;
              return connRet; 
		}

        //Typically we don't need a specified connection type unless we want specialized behaviour with
        //DCM (like multiprotocol handling or ACE (Access Database Engine) try character set for translations
        public static aaDBConnection GetConnection(string ConnectionString, aaDBConnectionType ConnectionType)
        {
            System.Collections.Hashtable hashTable = null;

            switch (ConnectionType)
            {
                case aaDBConnectionType.Sql:
                    hashTable = g_ReusedSQLConnections;
                    break;

                case aaDBConnectionType.OleDb:
                    hashTable = g_ReusedOLEConnections;
                    break;

                case aaDBConnectionType.Oracle:
                    hashTable = g_ReusedOracleConnections;
                    break;
            }

            // A type other than Sql, OleDb or Oracle leaves the table null, so the connection is
            // created uncached after a warning and each call gets a new object.
            if (hashTable != null)
            {
            	aaDBConnection connRet = null;

                lock (hashTable)
                {
                    if (hashTable.Contains(ConnectionString))
                    {
                        return (aaDBConnection) hashTable[ConnectionString];
                    }
                    connRet = CreateConnection(ConnectionString, ConnectionType);
                    hashTable.Add(ConnectionString, connRet);
                }
                connRet.ReferencedByReuse = hashTable;
                return connRet;
            }
            Logger.LogWarning("GetConnection called with unknown connection type");
            return CreateConnection(ConnectionString, ConnectionType);
        }        

        public static aaDBConnection CreateConnection(string ConnectionString)
		{
			return new aaDBConnection(ConnectionString);
		}

        public static aaDBConnection CreateConnection(string ConnectionString, aaDBConnectionType ConnectionType)
        {
            return new aaDBConnection(ConnectionString, ConnectionType);
        }

        internal static int GetNextConnectionSequence()
        {
        	// Post-increment returns the current value before advancing it, so the first call
        	// yields 1 and the next yields 2.
        	return g_ConnectionDiagnosticSequence++;
        }

        public static aaDBCommand GetCommand(string CommandID)
        {		
			return aaDbImplementation.m_dbInternal.GetCommand(CommandID);
        }

		public static void RemoveCommand(string CommandID)
		{		
			aaDBCommand dbCmd = aaDbImplementation.m_dbInternal.GetCommand(CommandID);

			// Removal works by disposing the command found under the ID; if the lookup yields
			// null, nothing happens.
			if (dbCmd != null)
				dbCmd.Dispose();
		}
		
        public static aaDBTransaction GetTransaction(string TransactionID)
		{
			return aaDbImplementation.m_dbInternal.GetTransaction(TransactionID);			
		}
		
		public static void RemoveTransaction(string TransactionID)
		{	
			aaDBTransaction dbTrans = aaDbImplementation.m_dbInternal.GetTransaction(TransactionID);

			if (dbTrans != null)
				dbTrans.Dispose();
		}
		
		public static void Shutdown()
		{			
			aaDbImplementation.m_dbInternal.Shutdown();
		}

        public static void LogDiagnostics()
        {
            DCMConnectionMgr dcmManager = DCMConnectionMgr.Instance();
            // Exceptions raised while gathering or logging the diagnostics are caught inside
            // LogAllDiagnostics.
            if (dcmManager != null)
            {
                LogDCMDiagnostics.LogAllDiagnostics(dcmManager);
            }
        }

        public static DataSet GetDiagnostics()
        {
            try
            {
                DCMConnectionMgr dcmManager = DCMConnectionMgr.Instance();
                if (dcmManager != null)
                {
                    return dcmManager.GetAllDiagnostics();
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning("Failed to retrieve aaDCM diagnostics, exception: " + e.Message);
            }

            // A null result means either that there was no manager instance or that a failure was
            // already logged as a warning.
            return null;
        }

        public static void ResetDiagnostics()
        {
            try
            {
                DCMConnectionMgr dcmManager = DCMConnectionMgr.Instance();
                if (dcmManager != null)
                {
                    dcmManager.ResetAllDiagnostics();
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning("Failed to reset aaDCM diagnostics, exception: " + e.Message);
            }
        }
	}
}
