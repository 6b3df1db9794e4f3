/*
 * Holds one static DBInternal instance for the assembly. That instance sets the logger identity
 * and registers three custom log flags used by its logging helpers. It keeps two lookup tables
 * that map generated GUID strings to commands and to transactions, so an ID can be resolved back
 * to its wrapper. Each table is locked on itself for every read, insert and remove. Lookups return
 * null for unknown IDs and for entries whose DCM object is missing or invalid. The nested
 * operation data classes pair an operation delegate with a processed flag and a connection or DCM
 * command.
 */
using System;
using System.Collections;
using ElleLix.Database.ConnectionManager;
using ElleLix.Diagnostics;

namespace aaDBClient
{
    /// <summary>
    /// This class is used as part of the implementation of aaDBIntegration.aaDbImplementation
    /// </summary>
    /// 
    internal class aaDbImplementation
    {
        /// <summary>
        /// Constructor, note that this should not be called by any user, as this is a singleton
        /// </summary>
        public aaDbImplementation()
        {
        }

        #region Member Fields
        /// <summary>
        /// The static initializer builds the instance once, which runs the logger setup in the
        /// DBInternal constructor.
        /// </summary>
        public static DBInternal m_dbInternal = new DBInternal();
        #endregion // Member Fields
    }

    internal class DBInternal
    {
        #region Member Variables

        // Operation delegate and associated class
        private delegate void OperationCommand(OperationData Data);

        /// <summary>
        /// These flag values come from LogRegisterCustomFlag and are passed to LogCustom by the
        /// three logging helpers below.
        /// </summary>
        private int flagQueueOperation;
        private int flagConnection;
        private int flagCommand;

        // Command and Transaction Lookup Tables
        Hashtable htCommands = new Hashtable();
        /// <summary>
        /// Both tables are keyed by strings from GetNewHandle, one holding aaDBCommand values and
        /// the other aaDBTransaction values. Each is guarded by a lock on the table object.
        /// </summary>
        Hashtable htTransactions = new Hashtable();

        #endregion // Member Variables

        /// <summary>
        /// Constructor, note that this should not be called by any user, as this is a singleton
        /// </summary>
        public DBInternal()
        {
            // The identity is set before the custom flags are registered.
            Logger.LogSetIdentityName("aaDBIntegration");

            flagQueueOperation = Logger.LogRegisterCustomFlag("QueueOperation");
            flagConnection = Logger.LogRegisterCustomFlag("ConnectionManagement");
            flagCommand = Logger.LogRegisterCustomFlag("Command");
        }

        public void Shutdown()
        {
        }

        /// <summary>
        /// Every exception is caught so that none escapes the finalizer thread, where an unhandled
        /// exception would end the process.
        /// </summary>
        ~DBInternal()
        {
            try
            {
                Logger.LogStartStop("The ~DBInternal destructor is called.");

                Shutdown();
                Logger.LogStartStop("~DBInternal after Join() ");

                Logger.LogStartStop("The ~DBInternal destructor complete.");
            }
            catch (Exception ex)
            {
                Logger.LogStartStop(String.Format("~DBInternal() exception message: {0}", ex.Message));
            }
        }

        // Setup for Command Lookup (to support events from the DCM) 

        private String GetNewHandle(Hashtable hTable)
        {
            // A new GUID string is drawn until it is absent from the table. Callers hold the
            // table's lock, so the check and the insert that follows cannot interleave with
            // another insert.
            Guid newHandle = Guid.NewGuid();
            String retValue = newHandle.ToString();

            while (hTable.Contains(retValue))
            {
                newHandle = Guid.NewGuid();
                retValue = newHandle.ToString();
            }
            return retValue;
        }

        // Provide internal access to Command Table
        internal void PersistCommand(aaDBCommand dbCommand)
        {
            lock (htCommands)
            {
                // Only a command without an ID is registered, so persisting the same command twice
                // does not create a second entry.
                if (dbCommand.CommandID == null)
                {
                    dbCommand.CommandID = GetNewHandle(htCommands);
                    htCommands[dbCommand.CommandID] = dbCommand;
                }
            }
        }

        internal aaDBCommand GetCommand(String CommandId)
        {
            aaDBCommand retCommand = null;
            try
            {
                lock (htCommands)
                {
                    retCommand = (aaDBCommand)htCommands[CommandId];
                    // An entry whose DCM command is null or invalid is reported as null but stays
                    // in the table until RemoveCommand is called.
                    if (retCommand == null || retCommand.m_dcmCommand == null || retCommand.m_dcmCommand.isValid == false)
                    {
                        retCommand = null;
                    }
                }
            }
            catch (Exception e)
            {
                // A null ID makes the Hashtable indexer throw ArgumentNullException; it ends up
                // here, and the method returns null.
                Logger.LogWarning(String.Format("Unable to get aaDBCommand with Id:{0}, error:{1}", CommandId, e.Message));
            }
            return retCommand;
        }

        internal void RemoveCommand(String commandId)
        {
            try
            {
                lock (htCommands)
                {
                    // Removing an unknown ID does nothing; only a null ID throws, and that
                    // exception is logged below.
                    htCommands.Remove(commandId);
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(String.Format("RemoveCommand: Unable to find aaDBCommand with Id:{0}, error:{1}", commandId, e.Message));
            }
        }

        // Provide internal access to Transaction Table
        internal void PersistTransaction(aaDBTransaction dbTransaction)
        {
            lock (htTransactions)
            {
                // As with commands, a transaction is entered only once, when it first receives its
                // ID.
                if (dbTransaction.TransactionID == null)
                {
                    dbTransaction.TransactionID = GetNewHandle(htTransactions);
                    htTransactions[dbTransaction.TransactionID] = dbTransaction;
                }
            }
        }

        internal aaDBTransaction GetTransaction(String TransactionId)
        {
            aaDBTransaction retTransaction = null;
            try
            {
                lock (htTransactions)
                {
                    retTransaction = (aaDBTransaction)htTransactions[TransactionId];
                    // Unknown IDs and transactions whose DCM transaction is null or invalid both
                    // give null, and such an entry stays in the table.
                    if (retTransaction == null || retTransaction.m_dcmTransaction == null || retTransaction.m_dcmTransaction.isValid == false)
                    {
                        retTransaction = null;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(String.Format("Unable to get aaDBTransaction with Id:{0}, error:{1}", TransactionId, e.Message));
            }
            return retTransaction;
        }

        internal void RemoveTransaction(String TransactionId)
        {
            try
            {
                lock (htTransactions)
                {
                    // Removing an ID that is absent has no effect; a null ID throws and is logged
                    // below.
                    htTransactions.Remove(TransactionId);
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning(String.Format("RemoveTransaction: Unable to find aaDBTransaction with Id:{0}, error:{1}", TransactionId, e.Message));
            }
        }

        internal void LogCustomQueueOperation(String strMessage)
        {
            // The message is logged under the custom flag registered in the constructor.
            Logger.LogCustom(flagQueueOperation, strMessage);
        }
        internal void LogCustomConnection(String strMessage)
        {
            Logger.LogCustom(flagConnection, strMessage);
        }
        internal void LogCustomCommand(String strMessage)
        {
            Logger.LogCustom(flagCommand, strMessage);
        }

        // Support classes

        private class OperationData
        {
            /// <summary>
            /// Each operation carries the delegate to run. bProcessed starts false in the
            /// constructor, and the subclasses add the connection or DCM command to act on.
            /// </summary>
            public OperationCommand operCommand;   // Which command
            public bool bProcessed;              // Completed?

            // Constructor just used to store Command and status.  Subclasses add data.
            public OperationData(OperationCommand Command)
            {
                operCommand = Command;
                bProcessed = false;
            }
        }


        // A subclass of OperationData for a Connection operation.
        private class ConnectionOperData : OperationData
        {
            internal aaDBConnection m_connection;

            // Construct Connection Operation Data
            public ConnectionOperData(OperationCommand Command, aaDBConnection conn) : base(Command)
            {
                m_connection = conn;
            }
        }

        private class CommandOperData : OperationData
        {
            internal DCMCommand m_dcmCommand;

            public CommandOperData(OperationCommand Command, DCMCommand dcmCommand) : base(Command)
            {
                m_dcmCommand = dcmCommand;
            }
        }
    }
}
