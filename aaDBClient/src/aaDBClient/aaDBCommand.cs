namespace aaDBClient
{
   using System;
   using System.Data;
   using ElleLix.Database.ConnectionManager;
   using ElleLix.Diagnostics;

   /// <summary>
   /// Wraps a DCM command object, holding its parameters, its execution state and the dataset
   /// returned on execution, so the command state can be queried while an asynchronous call runs
   /// </summary>
   public class aaDBCommand : IDisposable
   {
      /// <summary>
      /// The type of DCM execution to perform
      /// </summary>
      private enum aaDBExecuteType
      {
         /// <summary>
         /// The command executes a statement which returns no data
         /// </summary>
         NonQuery,
         
         /// <summary>
         /// The command executes a statement which returns data
         /// </summary>
         Query,
         
         /// <summary>
         /// The command executes a statement in a transaction which returns no data
         /// </summary>
         DataSetUpdate
      }
      
      /// <summary>
      /// Used to store the result of query execution, can be used independently from the command here
      /// </summary>
      internal class QueryResults : IDisposable
      {

         /// <summary>
         /// True once the data set has been changed by the client
         /// </summary>
         private bool dirty = false;

         /// <summary>
         /// The returned dataset from the DCM command
         /// </summary>
         private System.Data.DataSet dataSet = null;

         /// <summary>
         /// The row selected by the client
         /// </summary>
         private int rowNumSelected = -1;

         /// <summary>
         /// The table selected by the client
         /// </summary>
         private int tableNumSelected = -1;

         /// <summary>
         /// Collection of column names from dataSet and internal members
         /// </summary>
         private System.Collections.ArrayList columnNames = null;

         /// <summary>
         /// Remembers if Dispose() has been called before, so we can avoid repeat disposing
         /// </summary>
         private bool disposed = false;

         /// <summary>
         /// Stores the data set and clears the row and table numbers selected
         /// </summary>
         /// <param name="ds">The data set to store</param>
         public QueryResults(System.Data.DataSet ds)
         {
            // The caller keeps no other handle on this dataset, so this object owns it from here
            // and disposes it in Dispose(true).
            this.dataSet = ds;
            // Table 0 is selected up front so a fresh result is usable without a SelectTable call.
            // If the dataset is null or has no tables, both selectors stay at -1 and the returned
            // error code is ignored.
            this.SetCurrentProperties(0);
         }

         /// <summary>
         /// Sets internal state of the current rows and tables, ala the row and table numbers selected
         /// </summary>
         /// <param name="tableIndex">Index of the table to select</param>
         /// <returns>Returns an aaError indicating the result of the operation</returns>
         internal ErrorCode SetCurrentProperties(int tableIndex)
         {
            // Starts as InvalidTableNum so an out-of-range index falls through with that code.
            // Only a non-null dataset with a valid index turns it into Success.
            ErrorCode error = ErrorCode.InvalidTableNum;

            if (this.dataSet != null)
            {
               // Valid indexes are 0..Tables.Count-1. For example, with 2 tables, 0 and 1 pass and
               // 2 or -1 are rejected without changing the current selection.
               if(tableIndex >= 0 && this.dataSet.Tables.Count > tableIndex)
               {
                  // copy the currently selected rows to local storage
                  this.tableNumSelected = tableIndex;

                  // initialize local stores from the dataset
                  this.columnNames = new System.Collections.ArrayList();

                  // determine the current row
                  if (this.RowCount > 0)
                  {
                     // tableNumSelected must already hold the new index here, because RowCount
                     // reads the row count of whatever table is currently selected.
                     this.rowNumSelected = 0;
                  }
                  else
                  {
                     // -1 marks "no current row". GetCurrentRow, DeleteCurrentRow and the cell
                     // setters all test for it before they index into Rows.
                     this.rowNumSelected = -1;
                  }

                  // collect the column names
                  foreach (System.Data.DataColumn col in this.dataSet.Tables[this.tableNumSelected].Columns)
                  {
                     // The names are rebuilt on every table switch, so ColumnNames always
                     // describes the currently selected table and never a mix of two tables.
                     this.columnNames.Add(col.ColumnName);
                  }

                  // reset the error code
                  error = ErrorCode.Success;
               }
            }
            else
            {
               // Only this branch logs. An out-of-range index is left for the caller to report,
               // which SelectTable does.
               Logger.LogWarning("Cannot set table number, returned dataset is null");
               error = ErrorCode.DatasetIsNull;
            }

            return error;
         }

         /// <summary>
         /// Retrieves an arbitrary row from the result set
         /// </summary>
         /// <param name="rowNum">Index of expected row, 0..getRows()-1</param>
         /// <returns>The result set of the specified row</returns>
         internal System.Data.DataRow GetRow(int rowNum)
         {
            // An out-of-range index returns null instead of letting DataRowCollection throw, so
            // the public GetRow can log and return null.
            if (rowNum >= 0 && rowNum < this.RowCount)
            {
               // This returns the live row inside the dataset, so any change made through it lands
               // in the data that a later save sends.
               return this.dataSet.Tables[this.tableNumSelected].Rows[rowNum];
            }

            return null;
         }

         /// <summary>
         /// Retrieves the structure of the current record
         /// </summary>
         /// <returns>Data structure participating in community of that particular table row</returns>
         internal System.Data.DataRow GetCurrentRow()
         {
            // Only the row selector is checked here. The table selector is assumed to be valid
            // whenever a row is selected, which SetCurrentProperties ensures.
            if (this.rowNumSelected >= 0)
            {
               // rows are encapsulated into a table
               return this.dataSet.Tables[this.tableNumSelected].Rows[this.rowNumSelected];
            }

            // A null result means no row is selected, for example an empty table or a table with
            // no rows left after deletion.
            return null;
         }

         /// <summary>
         /// Deletes the current row
         /// </summary>
         /// <returns>aaError object reflecting success or failure to perform the operation</returns>
         internal ErrorCode DeleteCurrentRow()
         {
            // A null dataset is reported separately from an empty one, so callers can tell a
            // failed or non-query execution apart from a query that returned no rows.
            if (this.dataSet != null)
            {
               // With no current row there is nothing to delete. This also covers a table that
               // came back empty.
               if (this.rowNumSelected > -1)
               {
                                  // select the current table to work on
                  System.Data.DataTable table = this.dataSet.Tables[this.tableNumSelected];

                  // delete the actual row
                  table.Rows[this.rowNumSelected].Delete();

                  // set the flag to identify committing the changes should be done
                  this.dirty = true;

                  // now adjust down the row selector if it falls beyond the table row count
                  if (table.Rows.Count <= this.rowNumSelected)
                  {
                     // demote the row count by one
                     this.rowNumSelected--;
                  }
               }
               else
               {
                  // Nothing is deleted and dirty stays unchanged on this path.
                  return ErrorCode.DatasetIsEmpty;
               }

               // Success is returned whether the row was removed outright or only marked as
               // Deleted.
               return ErrorCode.Success;
            }

            return ErrorCode.DatasetIsNull;
         }

         
         /// <summary>
         /// Adds a new row to the result set or data set associated with this class object.
         /// </summary>
         /// <returns>aaError object indicating success or failure to perform the operation</returns>
         internal ErrorCode AddNewRow()
         {
            // AddNewRow needs only a selected table, not a selected row, so rows can be added to a
            // result that came back with zero rows.
            if (this.dataSet != null)
            {
               // tableNumSelected is -1 only when the dataset had no tables at construction time.
               if (this.tableNumSelected > -1)
               {
                  // NewRow takes its columns from this table's schema. Cells without a column
                  // default are left as DBNull.
                  System.Data.DataTable table = this.dataSet.Tables[this.tableNumSelected];

                  // create a new data row, empty
                  System.Data.DataRow row = table.NewRow();

                  // add it to the table
                  table.Rows.Add(row);

                  // set the flag to identify committing the changes should be done
                  this.dirty = true;

                  // point the selected row number to the new row
                  this.RowNumSelected = table.Rows.Count - 1;
               }
               else
               {
                  // There is no table to add to, so the dataset is left untouched.
                  return ErrorCode.DatasetIsEmpty;
               }

               // The new row is now selected. Following SetCurrentRowColumn calls fill in this
               // row.
               return ErrorCode.Success;
            }

            // No dataset means the command has no query results to edit.
            return ErrorCode.DatasetIsNull;
         }
         
         /// <summary>
         /// Sets the value of the cell in the currently selected row and named column
         /// </summary>
         /// <param name="columnName">Name of the column to set the property in</param>
         /// <param name="newValue">The value to set the property to</param>
         /// <returns>aaError object indicating success or failure to perform the operation</returns>
         internal ErrorCode SetCurrentRowColumnByName(string columnName, object newValue)
         {
            // Both selectors must be set, because the cell is addressed as the current table, then
            // the current row, then the named column.
            if (this.dataSet != null)
            {
               // -1 in either selector means there is no cell to write, which the caller sees as
               // DatasetIsEmpty.
               if (this.tableNumSelected > -1 && this.rowNumSelected > -1)
               {
                  // The DataRow indexer throws ArgumentException for an unknown column name or for
                  // a value that cannot be stored in the column's type. The public wrapper catches
                  // this.
                  System.Data.DataTable table = this.dataSet.Tables[this.tableNumSelected];

                  // The indexer returns DBNull rather than null for an empty cell, so empty cells
                  // still get overwritten here.
                  if (table.Rows[this.rowNumSelected][columnName] != null)
                  {
                     // If the row was Unchanged, this assignment marks it Modified, so the next
                     // DataSetUpdate includes it.
                     table.Rows[this.rowNumSelected][columnName] = newValue;

                     // set the flag to identify committing the changes should be done
                     this.dirty = true;
                  }
               }
               else
               {
                  // No selection means no cell exists to change.
                  return ErrorCode.DatasetIsEmpty;
               }

               // Success is also returned when the null guard skipped the write.
               return ErrorCode.Success;
            }

            // A null dataset means there are no query results to edit.
            return ErrorCode.DatasetIsNull;
         }

         /// <summary>
         /// Sets the value of the property in the currently selected row and column number
         /// </summary>
         /// <param name="columnNum">Index of the column to set the property at</param>
         /// <param name="newValue">The value to set the property to</param>
         /// <returns>aaError object indicating success or failure to perform the operation</returns>
         internal ErrorCode SetCurrentRowColumnByIndex(int columnNum, object newValue)
         {
            // This mirrors SetCurrentRowColumnByName but addresses the column by its zero-based
            // position.
            if (this.dataSet != null)
            {
               // Both selectors must be valid before the cell can be addressed.
               if (this.tableNumSelected > -1 && this.rowNumSelected > -1)
               {
                  // A column index outside 0..Columns.Count-1 throws IndexOutOfRangeException. The
                  // public wrapper reports that as InvalidColValue.
                  System.Data.DataTable table = this.dataSet.Tables[this.tableNumSelected];

                  // The indexer never returns null for an existing cell, because empty cells read
                  // as DBNull.
                  if (table.Rows[this.rowNumSelected][columnNum] != null)
                  {
                     // A value of the wrong type throws ArgumentException, which the public
                     // wrapper maps to MissingParameter.
                     table.Rows[this.rowNumSelected][columnNum] = newValue;

                     // set the flag to identify committing the changes should be done
                     this.dirty = true;
                  }
               }
               else
               {
                  // No selection means no cell exists to change.
                  return ErrorCode.DatasetIsEmpty;
               }

               // The operation reports success once the cell has been written.
               return ErrorCode.Success;
            }

            // A null dataset means there are no query results to edit.
            return ErrorCode.DatasetIsNull;
         }
         
         /// <summary>
         /// Gets or sets the index of the current row.
         /// </summary>
         public int RowNumSelected
         {
            get
            {
               // -1 means no row is selected.
               return this.rowNumSelected;
            }

            set
            {
               // No range check is made here. SelectRow validates the index before assigning it,
               // and AddNewRow assigns Rows.Count - 1.
               this.rowNumSelected = value;
            }
         }

         /// <summary>
         /// Gets or sets the index of the current table in the data set
         /// </summary>
         public int TableNumSelected
         {
            get
            {
               // -1 means the dataset had no tables.
               return this.tableNumSelected;
            }

            set
            {
               // Assigning this directly does not rebuild columnNames or reset the row.
               // SetCurrentProperties does both.
               this.tableNumSelected = value;
            }
         }

         /// <summary>
         /// Provides read access to the dataset returned by the query
         /// </summary>
         public System.Data.DataSet Dataset
         {
            get
            {
               // This is the live dataset, so edits made through it are what the save methods
               // send. It is null after Dispose.
               return this.dataSet;
            }
         }

         /// <summary>
         /// Retrieves the list of column names in the result set
         /// </summary>
         internal System.Collections.ArrayList ColumnNames
         {
            get
            {
               // Null until a table has been selected, and null again after Dispose.
               return this.columnNames;
            }
         }

         /// <summary>
         /// Gets the number of rows in the result set
         /// </summary>
         internal int RowCount
         {
            get
            {
               // The count is read from the selected table, so it changes with SelectTable. A
               // dataset with no tables counts as 0.
               if (this.dataSet != null && this.dataSet.Tables.Count > 0)
               {
                  // This indexes with tableNumSelected, which must be a valid table index whenever
                  // at least one table exists.
                  return this.dataSet.Tables[this.tableNumSelected].Rows.Count;
               }

               return 0;
            }
         }
         
         /// <summary>
         /// Gets the number of tables in the result set
         /// </summary>
         internal int TableCount
         {
            get
            {
               // A null dataset and an empty table collection both report 0 tables.
               if (this.dataSet != null && this.dataSet.Tables.Count > 0)
               {
                  return this.dataSet.Tables.Count;
               }

               return 0;
            }
         }


         // ----------------------------------------------------------------------------
         // IDisposable handlers
         //
         #region Public IDisposable members

         /// <summary>
         /// Public interface to IDisposable.Dispose
         /// </summary>
         public void Dispose()
         {
            // Releases the dataset and column names now. SuppressFinalize follows because
            // Dispose(true) has already done all the cleanup.
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
         }
         #endregion

         #region Protected IDisposable members

         /// <summary>
         /// Protected IDisposable implementation
         /// </summary>
         /// <param name="disposing">True if this is from the interface-level Dispose function; otherwise false</param>
         protected void Dispose(bool disposing)
         {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                  // If disposing equals true, dispose all managed and unmanaged resources.
                  if (disposing)
                  {
                     // The dataset may be null when the command returned none. In that case there
                     // is nothing to release.
                     if (this.dataSet != null)
                     {
                        this.dataSet.Dispose();
                     }

                     // clear the column name collection
                     if (this.columnNames != null)
                     {
                        // The list is cleared in case an aaDBRow built from it still holds a
                        // reference.
                        this.columnNames.Clear();
                     }
                  }

               // Note disposing has been done.
               this.disposed = true;

            }

            // null out references we own
            this.dataSet = null;
            // The references are dropped even on a repeat call, so every property sees null after
            // any Dispose call.
            this.columnNames = null;
         }
         #endregion
      } // class QueryResults
      
      /// <summary>
      /// The underlying engine command object
      /// </summary>
      internal DCMCommand m_dcmCommand;
      
      /// <summary>
      /// When true the command has been prepared to a point where it will return a dataset,
      /// but not necessarily has yet been executed
      /// </summary>
      private bool m_bReturnDataset;
      
      /// <summary>
      /// Indicates the execute type the command was created with.  Statements created as
      /// queries cannot be made DataSetUpdates and vice versa
      /// </summary>
      private aaDBExecuteType m_OriginalExecuteType = aaDBExecuteType.Query;
      
      /// <summary>
      /// Holds the command ID
      /// </summary>
      private string m_Id;
      
      /// <summary>
      /// Object to hold the result of a query
      /// </summary>
      internal QueryResults m_QueryData;
      
      /// <summary>
      /// Holds SQL error string
      /// </summary>
      internal string m_sqlError = string.Empty;
      
      /// <summary>
      /// Parameter collection for this command object
      /// </summary>
      private aaDBParameters m_parameters;
       
      /// <summary>
      /// Holds the execution state of the command
      /// </summary>
      internal aaDBCommandState m_commandState = aaDBCommandState.Created;
      
      /// <summary>
      /// The connection object we're associated with
      /// </summary>
      internal aaDBConnection m_connection;

      /// <summary>
      /// True when this is a transactional command
      /// </summary>
      internal bool m_bTransactional;

      /// <summary>
      /// If this is part of a transaction, this is a reference to that object
      /// </summary>
      internal aaDBTransaction m_Transaction;

      /// <summary>
      /// Remembers if Dispose() has been called before, so we can avoid repeat disposing
      /// </summary>
      private bool disposed;


      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="CommandText">String of command to execute, either SQL or the name of a stored procedure</param>
      /// <param name="CommandType">The type of command to execute</param>
      /// <param name="ReturnDataset">True if this command returns data</param>
      /// <param name="dcmConnection">The underlying engine connection object</param>
      internal aaDBCommand(string CommandText, aaDBCommandType CommandType, bool ReturnDataset, DCMConnection dcmConnection)
      {
         // Convert the bool into its numerically identical enum value since
         //  we'd declare this code anyway
         this.m_OriginalExecuteType = (aaDBExecuteType)Convert.ToInt32(ReturnDataset);

         // Construct a command object from the DCM
         this.m_dcmCommand = dcmConnection.CreateCommand(this.ConvertExecuteTypeToDCM(this.m_OriginalExecuteType));

         // InternalConstruct must run after the DCM command exists, because it sets Tag and
         // subscribes ExecuteCompleted on m_dcmCommand. Without it, completion callbacks could not
         // find this wrapper.
         InternalConstruct(CommandText, CommandType, ReturnDataset, dcmConnection);

         // Non-transactional commands may call ExecuteSync, ExecuteAsync and SaveChanges directly.
         // The transactional constructor sets this to true, which blocks those calls.
         this.m_bTransactional = false;
      }


      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="CommandText">String of command to execute, either SQL or the name of a stored procedure</param>
      /// <param name="CommandType">The type of command to execute</param>
      /// <param name="ReturnDataset">True if this command returns data</param>
      /// <param name="dcmConnection">The underlying engine connection object</param>
      /// <param name="dcmTransaction">Associated transaction object</param>
      internal aaDBCommand(string CommandText, aaDBCommandType CommandType, bool ReturnDataset, DCMConnection dcmConnection, DCMTransaction dcmTransaction)
      {
         // Convert the bool into its numerically identical enum value since
         //  we'd declare this code anyway
         this.m_OriginalExecuteType = (aaDBExecuteType)Convert.ToInt32(ReturnDataset);

         // Construct a command object from the DCM
         this.m_dcmCommand = dcmTransaction.CreateCommand(this.ConvertExecuteTypeToDCM(this.m_OriginalExecuteType));

         // Same setup as the plain constructor, except the DCM command came from the transaction.
         // The later flag marks it as driven by that transaction.
         InternalConstruct(CommandText, CommandType, ReturnDataset, dcmConnection);

         // With this flag set, the public Execute, Cancel and SaveChanges methods return
         // TransactionalCmdExecution instead of running.
         this.m_bTransactional = true;
      }
      
      
      /// <summary>
      /// Construct either an DCM command or a transactional DCM command object
      /// </summary>
      /// <param name="CommandText">String of command to execute, either SQL or the name of a stored procedure</param>
      /// <param name="CommandType">The type of command to execute</param>
      /// <param name="ReturnDataset">True if this command returns data</param>
      /// <param name="dcmConnection">The underlying engine connection object</param>
      private void InternalConstruct(string CommandText, aaDBCommandType CommandType, bool ReturnDataset, DCMConnection dcmConnection)
      {
         // Clears any error text left from earlier use, so LastExecutionError starts empty.
         m_sqlError = string.Empty;
         // m_bReturnDataset gates every result-reading and editing method. When it is false, those
         // methods return null or CommandCanReturnFalse.
         m_bReturnDataset = ReturnDataset;

         // Put us into the tag so we can easily reference the encapsulating object in async calls
         this.m_dcmCommand.Tag = this;

         // Map aaDBCommandType into DCMCommandType
         switch (CommandType)
         {
            // SqlStatement maps to a text command, so CommandText is sent as a SQL statement.
            case aaDBCommandType.SqlStatement:
               this.m_dcmCommand.CommandType = DCMCommandType.Text;
               break;
            // StoredProcedure commands cannot be saved back, because both SaveChanges methods
            // reject this command type.
            case aaDBCommandType.StoredProcedure:
               this.m_dcmCommand.CommandType = DCMCommandType.StoredProcedure;
               break;
         }

         // Pipe in arguments to engine command
         this.m_dcmCommand.CommandText = CommandText;
         
         // Instantiate this command's parameter set
         this.m_parameters = new aaDBParameters();
         
         // set the initial command state
         this.m_commandState = aaDBCommandState.Created;
         
         // register our notification callback
         this.m_dcmCommand.ExecuteCompleted += new DCMCommandExecuteCompletedEventHandler(DCMCommand_ExecuteCompleted);
      }
      
      
      /// <summary>
      /// Handles notification from the DCM that the command has finished, either with
      /// success or failure.  This updates the command state and the command-internal
      /// data members.  Note that the data returned from the engine will be replaced
      /// with an empty dataset after it is put into this command's data member.  We
      /// save the resources in this object rather than having two copies
      /// </summary>
      /// <param name="sender">Sender of the notification.  Null indicates this is synchronous and not from the DCM</param>
      /// <param name="e">DCM command completion notification</param>
      internal void DCMCommand_ExecuteCompleted(object sender, DCMCommandExecuteCompletedEventArgs e)
      {
         // Everything is wrapped in a try because this can run on a DCM callback thread, where an
         // escaped exception would have no caller to catch it.
         try
         {
            // sender is null when ExecuteSync or SaveChangesSync calls this directly, and non-null
            // when the DCM raises the event.
            Logger.LogTrace("DCMCommand_ExecuteCompleted callback from DCM");

            // This value is applied only by the Completed path. Failed and Canceled set the state
            // themselves and return early.
            aaDBCommandState newCommandState = aaDBCommandState.Queued;

            // see if we've been disposed already, in which case there's nothing to do here
            if (this.m_dcmCommand == null || !this.m_dcmCommand.isValid)
            {
               // Reached when Dispose has already nulled or disposed the DCM command before a late
               // callback arrives.
               Logger.LogWarning("Callback from DCM, but DCM command object is invalid");
               // Forcing Canceled ends the polling loop in Dispose, which waits only while the
               // state is Queued.
               this.m_commandState = aaDBCommandState.Canceled;
               return;
            }

            // first set the sqlError on the connection based on this command's status and the connection's status
            // need to validate our DCM objects as we go along...
            DCMConnection tmpConn = this.m_dcmCommand.Connection;
            // The connection is checked before its Tag is read, because a disposed DCM connection
            // may no longer be usable.
            if (tmpConn != null && tmpConn.isValid)
            {
               // The Tag holds the wrapping aaDBConnection, set by that class the same way this
               // class sets its own Tag.
               aaDBConnection conn = (aaDBConnection)tmpConn.Tag;
                     
               if (conn != null)
               {
                  // The connection error is refreshed on every completion. It is set while the
                  // connection is down and cleared once the connection is up again.
                  if (tmpConn.ConnectionStatus != DCMConnectionStatus.Connected)
                  {
                     // first priority is to retrieve the error from the DCM callback
                     if (e != null && e.Error != null)
                     {
                        // e is null for synchronous completions, so this source is available only
                        // on the asynchronous path.
                        conn.ConnectionError = e.Error.Message;
                     }
                     // otherwise get any error stored in the command
                     else if (this.m_dcmCommand.CommandStatus == DCMCommandStatus.Failed)
                     {
                        // CommandException is read only when CommandStatus is Failed.
                        conn.ConnectionError = this.m_dcmCommand.CommandException.Message;
                     }
                     // final choice is to generate an error indicator
                     else if (conn.ConnectionError == string.Empty)
                     {
                        // An error the connection already holds is kept. The generic text is used
                        // only when the connection has no error yet.
                        conn.ConnectionError = "Connection not connected during command completion";
                     }
                  }
                  else
                  {
                     // A connected state wipes any stale connection error left from an earlier
                     // failure.
                     conn.ConnectionError = string.Empty;
                  }
               }
            }
            
            // The SQL error is reset before the status is examined, so a success never reports a
            // previous failure's text.
            this.m_sqlError = string.Empty;
                  
            switch (this.m_dcmCommand.CommandStatus)
            {
               // Completed applies to queries, non-queries and dataset updates alike. SetResults
               // decides whether there is a result to keep.
               case DCMCommandStatus.Completed:
                  // copy the dataset returned by the DCM to our local member
                  this.SetResults();
                  
                  // The new state is applied only after the DCM dataset has been swapped out
                  // below.
                  newCommandState = aaDBCommandState.Completed;
                  break;

               // The Failed path returns before the dataset swap below, so CommandDataSet keeps
               // whatever the DCM left in it.
               case DCMCommandStatus.Failed:
                  // This makes sure a null CommandException leaves the error empty rather than
                  // stale.
                  this.m_sqlError = string.Empty;

                  // Try to get the temp exception
                  if (this.m_dcmCommand.CommandException != null)
                  {
                     this.m_sqlError = this.m_dcmCommand.CommandException.Message;
                  }

                  // Setting Failed here ends the Dispose polling loop and makes
                  // ProcessCommandResults return StatementFailed.
                  this.m_commandState = aaDBCommandState.Failed;
                  return;

               // SetCanceled already swaps out the dataset and sets Canceled. The assignment after
               // it repeats the same state.
               case DCMCommandStatus.Canceled:
                  this.SetCanceled();

                  this.m_commandState = aaDBCommandState.Canceled;
                  return;

               // Covers statuses other than Completed, Failed and Canceled, such as a command
               // still executing. The command state is left as it is.
               default:
                  // A direct synchronous call with any other status is silent. Only a DCM-raised
                  // event with such a status is logged.
                  if (sender != null)
                  {
                     Logger.LogWarning(string.Format("Unexpected DCM Command status, ignored {0}", this.m_dcmCommand.CommandStatus.ToString()));
                  }
                  return;
            }

            // Ensure the dataset gets cleared out since we've already made a copy in our member,
            // just on the slim chance we're gonna get called again, though that should not
            // realistically happen from the DCM
            if (this.m_dcmCommand.CommandDataSet != null)
            {
               // SetResults has handed the original dataset to QueryResults. Swapping in an empty
               // one means the DCM command no longer points at the data this object now owns and
               // may dispose.
               this.m_dcmCommand.CommandDataSet = new System.Data.DataSet();
            }

            // The Completed state is published last, so a thread polling ExecutionState sees
            // Completed only after m_QueryData is in place.
            this.m_commandState = newCommandState;
         }
         catch (Exception ex)
         {
            // Any exception is only logged, so in that case the command state stays where it was.
            Logger.LogError(string.Format("Caught exception processing DCMCommand_ExecuteCompleted: '{0}'", ex.Message));
         }
      }
      
      
      /// <summary>
      /// Prepares this object for execution by removing the dataset and ensuring the
      /// command text is in accord with the parameters
      /// </summary>
      /// <returns>ErrorCode success or otherwise failure to execute</returns>
      internal ErrorCode SetDCMParameters()
      {
         // Validate our parameters.  We are fail if we have an un-used parameter after
         // we finish adding expected parameters
         if (this.m_parameters.Validate() == true)
         {
            // set the parameters into the underlying engine command
            if (this.m_parameters.Count() > 0)
            {
               // Reached only when at least one parameter exists. A command with no parameters
               // succeeds without touching the DCM command.
               if (this.m_dcmCommand.isValid)
               {
                  // first erase all entries since we're building them with our indexed method as was asked of us
                  this.m_dcmCommand.Parameters.Clear();
                  // Parameters are added in collection order. For indexed OleDb parameters this
                  // order is the positional order the statement binds to.
                  for (int i = 0; i < this.m_parameters.Count(); i++)
                  {
                     // The stored DCM parameter object is added itself, so output values written
                     // by the DCM can be read back through Parameters later.
                     aaDBParameter tempParam = (aaDBParameter)this.m_parameters.parameters[i];

                     // The same DCM parameter objects are re-added on every execution, so values
                     // set between runs carry over.
                     this.m_dcmCommand.Parameters.Add(tempParam.m_dcmParameter);
                  }
               }
               else
               {
                  Logger.LogWarning("SetDCMParameters() has no valid DCM command");
                  this.m_sqlError = "DCM Command is invalid";
                  // An invalid DCM command fails preparation, and PrepareForExecution then marks
                  // the command Failed.
                  return ErrorCode.DCMObjectInvalid;
               }
            }

            // Validation passed, and either parameters were copied or there were none.
            return ErrorCode.Success;
         }

         // fail
         Logger.LogWarning("SetDCMParameters() failed to validate, must declare all parameters");
         // This text becomes LastExecutionError, so callers can see why execution did not start.
         this.m_sqlError = "Must declare all parameters";
         // PrepareForExecution turns this failure into the Failed command state.
         return ErrorCode.MissingParameter;
      }
      
      
      /// <summary>
      /// Prepare the command for execution
      /// </summary>
      /// <returns>aaError, success unless we failed</returns>
      internal ErrorCode PrepareForExecution()
      {
         // validate and set parameters in our engine object
         ErrorCode error = this.SetDCMParameters();
   
         // On a parameter failure the previous results are kept, because disposal below happens
         // only after validation succeeds.
         if (error != ErrorCode.Success)
         {
            // Setting Failed makes ProcessCommandResults report StatementFailed instead of
            // exposing the old data as fresh.
            this.m_commandState = aaDBCommandState.Failed;
            return error;
         }
   
         // The previous results are disposed, which invalidates any dataset reference a caller
         // obtained from GetDataset before re-executing.
         if (this.m_QueryData != null)
         {
            this.m_QueryData.Dispose();
            // Nulling the field ensures that a failed or canceled run leaves no stale results for
            // the read methods.
            this.m_QueryData = null;
         }
               
         // set the execute type to the original value (we could have been muttated into
         //  DataSetUpdate from query while a prior command was executing);
         this.m_dcmCommand.ExecuteType = this.ConvertExecuteTypeToDCM(this.m_OriginalExecuteType);
   
         // The command is ready for Execute or ExecuteAsync.
         return ErrorCode.Success;
      }
      
      /// <summary>
      /// Sets internal state variables in the event that the DCM has been commanded to
      /// cancel an existing command execution.
      /// </summary>
      internal void SetCanceled()
      {
         // if this is a non-query there are no result rows to clear
         if (this.m_dcmCommand.CommandDataSet != null)
         {
            // clear out the dataset if one exists
            this.m_dcmCommand.CommandDataSet = new System.Data.DataSet();
         }

         // SetCanceled leaves m_QueryData alone. PrepareForExecution has already cleared it for
         // the canceled run.
         this.m_commandState = aaDBCommandState.Canceled;
      }

      /// <summary>
      /// Returns the native DCM execute type representation of the passed in enumed value
      /// </summary>
      /// <param name="Type">The aaDBExecuteType</param>
      /// <returns>The DCMExecuteType</returns>
      private DCMExecuteType ConvertExecuteTypeToDCM(aaDBExecuteType Type)
      {
         // The two enums are mapped case by case instead of being cast, so their numeric values do
         // not need to line up.
         switch (Type)
         {
            case aaDBExecuteType.DataSetUpdate:
               return DCMExecuteType.DataSetUpdate;
            case aaDBExecuteType.NonQuery:
               return DCMExecuteType.NonQuery;
            case aaDBExecuteType.Query:
               // Both the listed Query case and the fallback below return Query.
               return DCMExecuteType.Query;
         }
         // Caller should never pass in a value out of the aaDBExecuteType type
         return DCMExecuteType.Query;
      }
      
      /// <summary>
      /// Provides access to the ID for this object
      /// </summary>
      internal string CommandID
      {
       // Null until PersistCommand assigns an ID through GetID.
       get
       {
        return this.m_Id;
       }
       
         // Set by the internal registry when the command is persisted. Dispose uses it to remove
         // the command again.
         set 
         {
            this.m_Id = value;
         }
      }

      
      /// <summary>
      /// Sets us into a Completed state and saves off the result into a more flexible
      /// data storage area for access by external clients
      /// </summary>
      internal void SetResults()
      {
         // Create a new object to hold our results
         if (this.m_dcmCommand.ExecuteType == DCMExecuteType.Query)
         {
            // Only Query executions replace m_QueryData. After a DataSetUpdate the edited dataset
            // stays where it is, because the save methods skip PrepareForExecution.
            this.m_QueryData = new QueryResults(this.m_dcmCommand.CommandDataSet);
         }
      } // SetResults

      /// <summary>
      /// Gets the result of the operation
      /// </summary>
      /// <returns>An ErrorCode object indicating the result of the operation</returns>
      private ErrorCode ProcessCommandResults()
      {
         // Disposed is checked first inside ExecutionState, so a disposed command falls through to
         // the default branch below.
         switch (this.ExecutionState)
         {
            case aaDBCommandState.Created:
            case aaDBCommandState.Queued:
               // Callers must wait for completion. Queued covers the whole window of an
               // asynchronous run.
               return ErrorCode.StatementNotReady;

            case aaDBCommandState.Failed:
               // The read and edit methods return null or StatementFailed here, and
               // LastExecutionError holds the cause.
               return ErrorCode.StatementFailed;

            case aaDBCommandState.Completed:
            // Canceled and Disposed also reach Success. The callers then find m_QueryData null and
            // report that instead.
            default:
               break;
         }

         return ErrorCode.Success;
      }

      #region Public Methods


      /// <summary>
      /// Provides access to the unique identifier for this object
      /// </summary>
      /// <returns>The ID, which for all intents and purposes is the object's address</returns>
      public string GetID()
      {
         // A disposed command cannot be re-registered, so an empty ID is returned.
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.GetID: This object is disposed, and cannot be used");
            return string.Empty;
         }

         // load the ID into the internal object
         aaDbImplementation.m_dbInternal.PersistCommand(this);
         // m_Id is read after PersistCommand, which assigns it.
         return this.m_Id;
      }

      /// <summary>
      /// Sets a parameter for a SQL statement or stored procedure call that uses the "character" type..
      /// the type conversion to native will be handled by aaDBCommand
      /// </summary>
      /// <param name="ParameterName">String identifying the parameter as declared in the SQL text or stored procedure</param>
      /// <param name="ParameterValue">Value to provide as the parameter</param>
      /// <param name="ParameterDirection">The direction type of this parameter in the statement</param>
      /// <param name="Length">Length of the string or character data to be passed as the parameter</param>
      /// <returns>Zero if the parameter is set, negative otherwise</returns>
      public int SetCharParameterByName(string ParameterName, object ParameterValue, aaDBParameterDirection ParameterDirection, int Length)
      {
         // Any failure while configuring the parameter, including DCM calls, is turned into -1 by
         // the catch below.
         try
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.SetCharParameterByName: This object is disposed, and cannot be used");
               return (int)ErrorCode.CommandIsDisposed;
            }

            // must use SetCharParameterByIndex when using OleDB
            if (this.m_dcmCommand.Connection.ProviderType == DCMProviderType.OleDb)
            {
               Logger.LogWarning("SetCharParameterByName() cannot be used on command objects created by OleDb-style connections, use SetCharParameterByIndex()");
               return (int)ErrorCode.CharParameterWithProvider;
            }

            // A name that is already registered updates the existing parameter instead of adding a
            // duplicate.
            aaDBParameter parameter = this.m_parameters.GetParameter(ParameterName);

            // A null value is passed through as a null parameter value, while DBNull.Value becomes
            // its string form through ToString.
            string value = null;

            // don't call .ToString if we've been passed a null since we'll cause a null-ref exception that way
            if (ParameterValue != null)
            {
               value = ParameterValue.ToString();
            }

            if (parameter != null)
            {
               // The existing name is kept (skip is true), so only the type, direction, value and
               // size change.
               this.SetupDCMParameter(ParameterName, value, ParameterDirection, DbType.String, ref parameter.m_dcmParameter, true);
               // Size is set after SetupDCMParameter, which leaves Size untouched, and it applies
               // to updated and new parameters alike.
               parameter.m_dcmParameter.Size = Length;
            }
            else
            {
               // New parameters come from the DCM command so they are compatible with its
               // provider.
               DCMParameter param = this.m_dcmCommand.CreateParameter();
               this.SetupDCMParameter(ParameterName, value, ParameterDirection, DbType.String, ref param, false);
               param.Size = Length;

               // The parameter is only recorded here. SetDCMParameters copies it into the DCM
               // command at execution time.
               this.m_parameters.AddParameter(param);
            }
         }
         catch (Exception ex)
         {
            Logger.LogWarning(string.Format("aaDBCommand.SetCharParameterByName failed attempting to configure parameter '{0}': '{1}'", ParameterName, ex.Message));
            return -1;
         }

         return 0;
      }

      /// <summary>
      /// Sets a parameter for a SQL statement or stored procedure call that uses the "character" type..
      /// the type conversion to native will be handled by aaDBCommand.  Note that DBNull.Value is
      /// implicitly handled by the calling code since we're passing around objects of which DBNull.Value
      /// is a singleton
      /// </summary>
      /// <param name="Index">Index of the parameter, 1..n, as declared in the SQL text or stored procedure</param>
      /// <param name="ParameterValue">Value to provide as the parameter</param>
      /// <param name="ParameterDirection">The direction type of this parameter in the statement</param>
      /// <param name="Length">Length of the string or character data to be passed as the parameter</param>
      /// <returns>Zero if the parameter is set, negative otherwise</returns>
      public int SetCharParameterByIndex(int Index, object ParameterValue, aaDBParameterDirection ParameterDirection, int Length)
      {
         // Mirrors SetCharParameterByName for positional parameters.
         try
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.SetCharParameterByIndex: This object is disposed, and cannot be used");
               return (int)ErrorCode.CommandIsDisposed;
            }

            // can only use Index when using OleDB style parameters
            if (this.m_dcmCommand.Connection.ProviderType != DCMProviderType.OleDb)
            {
               Logger.LogWarning("SetCharParameterByIndex() cannot be used on command objects created by non-OleDb-style connections, use SetCharParameterByName()");
               return (int)ErrorCode.CharParameterNoProvider;
            }

            // The lookup is by position, so setting the same index twice updates a single
            // parameter.
            aaDBParameter parameter = this.m_parameters.GetParameter(Index);

            string value = null;

            // don't call .ToString if we've been passed a null since we'll cause a null-ref exception that way
            if (ParameterValue != null)
            {
               value = ParameterValue.ToString();
            }

            if (parameter != null)
            {
               // An existing parameter keeps its generated name, so string.Empty is passed and
               // skipped.
               this.SetupDCMParameter(string.Empty, value, ParameterDirection, DbType.String, ref parameter.m_dcmParameter, true);
                    parameter.m_dcmParameter.Size = Length;
            }
            else
            {
                    DCMParameter param = this.m_dcmCommand.CreateParameter();
               // New positional parameters get a generated name from their index, for example
               // Index 3 gives "Parameter3".
               this.SetupDCMParameter("Parameter" + Index.ToString(), value, ParameterDirection, DbType.String, ref param, false);
               param.Size = Length;

                    // The Index is stored with the parameter, so SetDCMParameters can add
                    // parameters in positional order.
                    this.m_parameters.AddParameter(param, Index);
            }
         }
         catch (Exception ex)
         {
            Logger.LogWarning(string.Format("aaDBCommand.SetCharParameterByIndex failed attempting to configure parameter[{0}]: '{1}'", Index.ToString(), ex.Message));
            return -1;
         }

         return 0;
      }

      /// <summary>
      /// Sets a parameter for a SQL statement or stored procedure call that uses the "integer" type..
      /// the type conversion to native will be handled by aaDBCommand. Note that DBNull.Value is
      /// implicitly handled by the calling code since we're passing around objects of which DBNull.Value
      /// is a singleton
      /// </summary>
      /// <param name="ParameterName">String identifying the parameter as declared in the SQL text or stored procedure</param>
      /// <param name="ParameterValue">Value to provide as the parameter</param>
      /// <param name="ParameterDirection">The direction type of this parameter in the statement</param>
      /// <returns>Zero if the parameter is set, negative otherwise</returns>
      public int SetIntParameterByName(string ParameterName, object ParameterValue, aaDBParameterDirection ParameterDirection)
      {
         try
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.SetIntParameterByName: This object is disposed, and cannot be used");
               return (int)ErrorCode.CommandIsDisposed;
            }

            // must use SetIntParameterByIndex when using OleDB
            if (this.m_dcmCommand.Connection.ProviderType == DCMProviderType.OleDb)
            {
               Logger.LogWarning("SetIntParameterByName() cannot be used on command objects created by OleDb-style connections, use SetIntParameterByIndex()");
               return (int)ErrorCode.CharParameterWithProvider;
            }

            // Output and ReturnValue parameters are not parsed, so they start with 0 as a
            // placeholder until the DCM writes back.
            int value = 0;

            // don't call .ToString or parse the input/inputoutput value if we've been passed a null since we'd throw an exception
            if (ParameterValue != null)
            {
               // Only directions that send a value are parsed. An Output parameter given junk text
               // still succeeds with 0.
               if (ParameterDirection == aaDBParameterDirection.Input || ParameterDirection == aaDBParameterDirection.InputOutput)
               {
                  // The value is parsed from its string form. Text such as "12" gives 12, while
                  // "12.5" or anything beyond the Int32 range throws and the setter returns -1.
                  value = Convert.ToInt32(ParameterValue.ToString());
               }
            }

            // See if this parameter already exists, and update it if it does, else create it
            aaDBParameter parameter = this.m_parameters.GetParameter(ParameterName);
            // An existing parameter is updated in place rather than duplicated.
            if (parameter != null)
            {
               // The name stays as registered. Only the type, direction and value are rewritten.
               this.SetupDCMParameter(ParameterName, value, ParameterDirection, DbType.Int32, ref parameter.m_dcmParameter, true);
            }
            else
            {
               // Unknown names create a new DCM parameter owned by this command.
               DCMParameter param = this.m_dcmCommand.CreateParameter();
               this.SetupDCMParameter(ParameterName, value, ParameterDirection, DbType.Int32, ref param, false);

               // The parameter is stored for SetDCMParameters to bind at execution.
               this.m_parameters.AddParameter(param);
            }
         }
         catch (Exception ex)
         {
            Logger.LogWarning(string.Format("aaDBCommand.SetIntParameterByName failed attempting to configure parameter '{0}': '{1}'", ParameterName, ex.Message));
            return -1;
         }

         return 0;
      }

      /// <summary>
      /// Sets a parameter for a SQL statement or stored procedure call that uses the "integer" type..
      /// the type conversion to native will be handled by aaDBCommand. Note that DBNull.Value is
      /// implicitly handled by the calling code since we're passing around objects of which DBNull.Value
      /// is a singleton
      /// </summary>
      /// <param name="Index">Index of the parameter, 1..n, as declared in the SQL text or stored procedure</param>
      /// <param name="ParameterValue">Value to provide as the parameter</param>
      /// <param name="ParameterDirection">The direction type of this parameter in the statement</param>
      /// <returns>Zero if the parameter is set, negative otherwise</returns>
      public int SetIntParameterByIndex(int Index, object ParameterValue, aaDBParameterDirection ParameterDirection)
      {
         // Mirrors SetIntParameterByName, but binds by position on OleDb connections.
         try
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.SetIntParameterByIndex: This object is disposed, and cannot be used");
               return (int)ErrorCode.CommandIsDisposed;
            }

            // can only use Index when using OleDB style parameters
            if (this.m_dcmCommand.Connection.ProviderType != DCMProviderType.OleDb)
            {
               Logger.LogWarning("SetIntParameterByIndex() cannot be used on command objects created by non-OleDb-style connections, use SetIntParameterByName()");
               return (int)ErrorCode.CharParameterNoProvider;
            }

            // Placeholder for Output and ReturnValue directions, which are not parsed.
            int value = 0;

            // don't call .ToString or parse the input/inputoutput value if we've been passed a null since we'd throw an exception
            if (ParameterValue != null)
            {
               if (ParameterDirection == aaDBParameterDirection.Input || ParameterDirection == aaDBParameterDirection.InputOutput)
               {
                  // Values that are not integers or are out of range throw inside the try, and the
                  // setter returns -1.
                  value = Convert.ToInt32(ParameterValue.ToString());
               }
            }

            // One parameter per index. A repeat call updates that parameter.
            aaDBParameter parameter = this.m_parameters.GetParameter(Index);
            if (parameter != null)
            {
               // string.Empty is ignored because skipParameterName is true.
               this.SetupDCMParameter(string.Empty, value, ParameterDirection, DbType.Int32, ref parameter.m_dcmParameter, true);
            }
            else
            {
               DCMParameter param = this.m_dcmCommand.CreateParameter();
               // The generated name follows the index, for example "Parameter1" for Index 1.
               this.SetupDCMParameter("Parameter" + Index.ToString(), value, ParameterDirection, DbType.Int32, ref param, false);

               // Stored with its index so it is bound in positional order.
               this.m_parameters.AddParameter(param, Index);
            }
         }
         catch (Exception ex)
         {
            Logger.LogWarning(string.Format("aaDBCommand.SetIntParameterByIndex failed attempting to configure parameter [{0}]: '{1}'", Index, ex.Message));
            return -1;
         }

         return 0;
      }

      /// <summary>
      /// Sets a parameter for a SQL statement or stored procedure call that uses the "long" type..
      /// the type conversion to native will be handled by aaDBCommand. Note that DBNull.Value is
      /// implicitly handled by the calling code since we're passing around objects of which DBNull.Value
      /// is a singleton
      /// </summary>
      /// <param name="ParameterName">String identifying the parameter as declared in the SQL text or stored procedure</param>
      /// <param name="ParameterValue">Value to provide as the parameter</param>
      /// <param name="ParameterDirection">The direction type of this parameter in the statement</param>
      /// <returns>Zero if the parameter is set, negative otherwise</returns>
      public int SetLongParameterByName(string ParameterName, object ParameterValue, aaDBParameterDirection ParameterDirection)
      {
         // Same flow as the Int setters, but with an Int64 value.
         try
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.SetLongParameterByName: This object is disposed, and cannot be used");
               return (int)ErrorCode.CommandIsDisposed;
            }

            // must use SetLongParameterByIndex when using OleDB
            if (this.m_dcmCommand.Connection.ProviderType == DCMProviderType.OleDb)
            {
               Logger.LogWarning("SetLongParameterByName() cannot be used on command objects created by OleDb-style connections, use SetLongParameterByIndex()");
               return (int)ErrorCode.CharParameterWithProvider;
            }

            // The value stays 0 for Output and ReturnValue directions.
            long value = 0;

            // don't call .ToString if we've been passed a null since we'll cause a null-ref exception that way
            if (ParameterValue != null)
            {
               if (ParameterDirection == aaDBParameterDirection.Input || ParameterDirection == aaDBParameterDirection.InputOutput)
               {
                  // Accepts any integer text within the Int64 range. Fractional or overflowing
                  // text throws and the setter returns -1.
                  value = Convert.ToInt64(ParameterValue.ToString());
               }
            }

            // Lookup by name, so a repeat call updates the existing parameter.
            aaDBParameter parameter = this.m_parameters.GetParameter(ParameterName);
            if (parameter != null)
            {
               // The registered name is kept.
               this.SetupDCMParameter(ParameterName, value, ParameterDirection, DbType.Int64, ref parameter.m_dcmParameter, true);
            }
            else
            {
               // A new DCM parameter is created by this command.
               DCMParameter param = this.m_dcmCommand.CreateParameter();
               this.SetupDCMParameter(ParameterName, value, ParameterDirection, DbType.Int64, ref param, false);

               // Bound into the DCM command by SetDCMParameters.
               this.m_parameters.AddParameter(param);
            }
         }
         catch (Exception ex)
         {
            Logger.LogWarning(string.Format("aaDBCommand.SetLongParameterByName failed attempting to configure parameter '{0}': '{1}'", ParameterName, ex.Message));
            return -1;
         }

         return 0;
      }

      /// <summary>
      /// Sets a parameter for a SQL statement or stored procedure call that uses the "long" type..
      /// the type conversion to native will be handled by aaDBCommand. Note that DBNull.Value is
      /// implicitly handled by the calling code since we're passing around objects of which DBNull.Value
      /// is a singleton
      /// </summary>
      /// <param name="Index">Index of the parameter, 1..n, as declared in the SQL text or stored procedure</param>
      /// <param name="ParameterValue">Value to provide as the parameter</param>
      /// <param name="ParameterDirection">The direction type of this parameter in the statement</param>
      /// <returns>Zero if the parameter is set, negative otherwise</returns>
      public int SetLongParameterByIndex(int Index, object ParameterValue, aaDBParameterDirection ParameterDirection)
      {
         // The Int64 positional variant, allowed only on OleDb.
         try
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.SetLongParameterByIndex: This object is disposed, and cannot be used");
               return (int)ErrorCode.CommandIsDisposed;
            }

            // can only use Index when using OleDB style parameters
            if (this.m_dcmCommand.Connection.ProviderType != DCMProviderType.OleDb)
            {
               Logger.LogWarning("SetLongParameterByIndex() cannot be used on command objects created by non-OleDb-style connections, use SetLongParameterByName()");
               return (int)ErrorCode.CharParameterNoProvider;
            }
            
            // default to zero value
            long value = 0;

            // don't call .ToString or parse the input/inputoutput value if we've been passed a null since we'd throw an exception
            if (ParameterValue != null)
            {
               if (ParameterDirection == aaDBParameterDirection.Input || ParameterDirection == aaDBParameterDirection.InputOutput)
               {
                  // Fractional or overflowing text throws and the setter returns -1.
                  value = Convert.ToInt64(ParameterValue.ToString());
               }
            }
            
            // ask for an existing parameter
            aaDBParameter parameter = this.m_parameters.GetParameter(Index);
            
            // exists, modify it, else make a new one
            if (parameter != null)
            {
               // An existing positional parameter keeps its generated name.
               this.SetupDCMParameter(string.Empty, value, ParameterDirection, DbType.Int64, ref parameter.m_dcmParameter, true);
            }
            else
            {
               // create a new parameter, named after its index
               DCMParameter param = this.m_dcmCommand.CreateParameter();
               // For example, Index 2 becomes "Parameter2".
               this.SetupDCMParameter("Parameter" + Index.ToString(), value, ParameterDirection, DbType.Int64, ref param, false);

               // Stored with its index for positional binding.
               this.m_parameters.AddParameter(param, Index);
            }
         }
         catch (Exception ex)
         {
            Logger.LogWarning(string.Format("aaDBCommand.SetLongParameterByIndex failed attempting to configure parameter [{0}]: '{1}'", Index, ex.Message));
            return -1;
         }

         return 0;
      }

      /// <summary>
      /// Sets a parameter for a SQL statement or stored procedure call that uses the "decimal" type..
      /// the type conversion to native will be handled by aaDBCommand. Note that DBNull.Value is
      /// implicitly handled by the calling code since we're passing around objects of which DBNull.Value
      /// is a singleton
      /// </summary>
      /// <param name="ParameterName">String identifying the parameter as declared in the SQL text or stored procedure</param>
      /// <param name="ParameterValue">Value to provide as the parameter</param>
      /// <param name="ParameterDirection">The direction type of this parameter in the statement</param>
      /// <param name="precision">The maximum number of significant digits to the left and right of the decimal point</param>
      /// <param name="scale">The decilmal digits to the right of the decimal point, identical to or less than precision</param>
      /// <returns>Zero if the parameter is set, negative otherwise</returns>
      public int SetDecimalParameterByName(string ParameterName, object ParameterValue, aaDBParameterDirection ParameterDirection, Int16 precision, byte scale)
      {
         // Decimal setters also carry precision and scale, which both the update and create paths
         // apply.
         try
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.SetDecimalParameterByName: This object is disposed, and cannot be used");
               return (int)ErrorCode.CommandIsDisposed;
            }

            // must use SetDecimalParameterByIndex when using OleDB
            if (this.m_dcmCommand.Connection.ProviderType == DCMProviderType.OleDb)
            {
               Logger.LogWarning("SetDecimalParameterByName() cannot be used on command objects created by OleDb-style connections, use SetDecimalParameterByIndex()");
               return (int)ErrorCode.CharParameterWithProvider;
            }

            // The value stays 0 for directions that receive rather than send.
            decimal value = 0;

            // don't call .ToString if we've been passed a null since we'll cause a null-ref exception that way
            if (ParameterValue != null)
            {
               if (ParameterDirection == aaDBParameterDirection.Input || ParameterDirection == aaDBParameterDirection.InputOutput)
               {
                  // Parsed from text using the current culture's number format, so the decimal
                  // separator follows the culture.
                  value = Convert.ToDecimal(ParameterValue.ToString());
               }
            }

            // Lookup by name, so a repeat call updates rather than adds.
            aaDBParameter parameter = this.m_parameters.GetParameter(ParameterName);
            if (parameter != null)
            {
               this.SetupDCMParameter(ParameterName, value, ParameterDirection, DbType.Decimal, ref parameter.m_dcmParameter, true);
               // Scale and precision are reapplied on update, so a second call can change them.
               parameter.m_dcmParameter.Scale = scale;
               // The Int16 precision is cast to byte. Values 0..255 pass through unchanged, while
               // larger values keep only their low 8 bits, for example 300 becomes 44.
               parameter.m_dcmParameter.Precision = (byte)precision;
            }
            else
            {
               // Creates the parameter through the DCM command.
               DCMParameter param = this.m_dcmCommand.CreateParameter();
               this.SetupDCMParameter(ParameterName, value, ParameterDirection, DbType.Decimal, ref param, false);

               // Following is needed for all non-OleDb providers
               param.Scale = scale;
               // Same byte cast as the update path.
               param.Precision = (byte)precision;
      
               // now add it to our internal storage
               this.m_parameters.AddParameter(param);
            }
         }
         catch (Exception ex)
         {
            Logger.LogWarning(string.Format("aaDBCommand.SetDecimalParameterByName failed attempting to configure parameter '{0}': '{1}'", ParameterName, ex.Message));
            return -1;
         }

         return 0;
      }

      /// <summary>
      /// Sets a parameter for a SQL statement or stored procedure call that uses the "decimal" type..
      /// the type conversion to native will be handled by aaDBCommand. Note that DBNull.Value is
      /// implicitly handled by the calling code since we're passing around objects of which DBNull.Value
      /// is a singleton
      /// </summary>
      /// <param name="Index">Index of the parameter, 1..n, as declared in the SQL text or stored procedure</param>
      /// <param name="ParameterValue">Value to provide as the parameter</param>
      /// <param name="ParameterDirection">The direction type of this parameter in the statement</param>
      /// <param name="precision">The maximum number of significant digits to the left and right of the decimal point</param>
      /// <param name="scale">The decilmal digits to the right of the decimal point, identical to or less than precision</param>
      /// <returns>Zero if the parameter is set, negative otherwise</returns>
      public int SetDecimalParameterByIndex(int Index, object ParameterValue, aaDBParameterDirection ParameterDirection, Int16 precision, byte scale)
      {
         // The decimal positional variant, allowed only on OleDb.
         try
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.SetDecimalParameterByIndex: This object is disposed, and cannot be used");
               return (int)ErrorCode.CommandIsDisposed;
            }

            // can only use Index when using OleDB style parameters
            if (this.m_dcmCommand.Connection.ProviderType != DCMProviderType.OleDb)
            {
               Logger.LogWarning("SetDecimalParameterByIndex() cannot be used on command objects created by non-OleDb-style connections, use SetDecimalParameterByName()");
               return (int)ErrorCode.CharParameterNoProvider;
            }

            decimal value = 0;

            // don't call .ToString if we've been passed a null since we'll cause a null-ref exception that way
            if (ParameterValue != null)
            {
               if (ParameterDirection == aaDBParameterDirection.Input || ParameterDirection == aaDBParameterDirection.InputOutput)
               {
                  // Parsed using the current culture's decimal separator. Invalid text throws and
                  // the setter returns -1.
                  value = Convert.ToDecimal(ParameterValue.ToString());
               }
            }

            // Lookup by position.
            aaDBParameter parameter = this.m_parameters.GetParameter(Index);
            if (parameter != null)
            {
               this.SetupDCMParameter(string.Empty, value, ParameterDirection, DbType.Decimal, ref parameter.m_dcmParameter, true);
               // Scale and precision are reapplied on every call.
               parameter.m_dcmParameter.Scale = scale;
               // The precision cast keeps the low 8 bits of the Int16.
               parameter.m_dcmParameter.Precision = (byte)precision;
            }
            else
            {
               // A new positional DCM parameter.
               DCMParameter param = this.m_dcmCommand.CreateParameter();
               this.SetupDCMParameter("Parameter" + Index.ToString(), value, ParameterDirection, DbType.Decimal, ref param, false);

               param.Scale = scale;
               // The cast to byte applies here too.
               param.Precision = (byte)precision;

               // now add it to our internal storage
               this.m_parameters.AddParameter(param, Index);
            }
         }
         catch (Exception ex)
         {
            Logger.LogWarning(string.Format("aaDBCommand.SetDecimalParameterByIndex failed attempting to configure parameter [{0}]: '{1}'", Index, ex.Message));
            return -1;
         }

         return 0;
      }

      /// <summary>
      /// Sets a parameter for a SQL statement or stored procedure call that uses the "datetime" type..
      /// the type conversion to native will be handled by aaDBCommand. Note that DBNull.Value is
      /// implicitly handled by the calling code since we're passing around objects of which DBNull.Value
      /// is a singleton
      /// </summary>
      /// <param name="ParameterName">String identifying the parameter as declared in the SQL text or stored procedure</param>
      /// <param name="ParameterValue">Value to provide as the parameter</param>
      /// <param name="ParameterDirection">The direction type of this parameter in the statement</param>
      /// <returns>Zero if the parameter is set, negative otherwise</returns>
      public int SetDateTimeParameterByName(string ParameterName, object ParameterValue, aaDBParameterDirection ParameterDirection)
      {
         // The date/time value is passed as text, so the DCM side does the conversion to DateTime.
         try
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.SetDateTimeParameterByName: This object is disposed, and cannot be used");
               return (int)ErrorCode.CommandIsDisposed;
            }

            // must use SetDateTimeParameterByIndex when using OleDB
            if (this.m_dcmCommand.Connection.ProviderType == DCMProviderType.OleDb)
            {
               Logger.LogWarning("SetDateTimeParameterByName() cannot be used on command objects created by OleDb-style connections, use SetDateTimeParameterByIndex()");
               return (int)ErrorCode.CharParameterWithProvider;
            }

            // The DateTime type is declared while the value itself stays a string.
            DbType dbType = DbType.DateTime;

            // Unlike the numeric setters, this is not gated on direction, so an Output parameter
            // also carries any text supplied.
            string value = null;

            // don't call .ToString if we've been passed a null since we'll cause a null-ref exception that way
            if (ParameterValue != null)
            {
               value = ParameterValue.ToString();
            }

            // Lookup by name, so a repeat call updates rather than adds.
            aaDBParameter parameter = this.m_parameters.GetParameter(ParameterName);
            if (parameter != null)
            {
               // The name is kept, and type, direction and value are rewritten.
               this.SetupDCMParameter(ParameterName, value, ParameterDirection, dbType, ref parameter.m_dcmParameter, true);
            }
            else
            {
               // A new named parameter is created.
               DCMParameter param = this.m_dcmCommand.CreateParameter();
               this.SetupDCMParameter(ParameterName, value, ParameterDirection, dbType, ref param, false);

               // Bound at execution by SetDCMParameters.
               this.m_parameters.AddParameter(param);
            }
         }
         catch (Exception ex)
         {
            Logger.LogWarning(string.Format("aaDBCommand.SetDateTimeParameterByName failed attempting to configure parameter '{0}': '{1}'", ParameterName, ex.Message));
            return -1;
         }

         return 0;
      }

      /// <summary>
      /// Sets a parameter for a SQL statement or stored procedure call that uses the "datetime" type..
      /// the type conversion to native will be handled by aaDBCommand. Note that DBNull.Value is
      /// implicitly handled by the calling code since we're passing around objects of which DBNull.Value
      /// is a singleton
      /// </summary>
      /// <param name="Index">Index of the parameter, 1..n, as declared in the SQL text or stored procedure</param>
      /// <param name="ParameterValue">Value to provide as the parameter</param>
      /// <param name="ParameterDirection">The direction type of this parameter in the statement</param>
      /// <returns>Zero if the parameter is set, negative otherwise</returns>
      public int SetDateTimeParameterByIndex(int Index, object ParameterValue, aaDBParameterDirection ParameterDirection)
      {
         // The positional DateTime variant, allowed only on OleDb.
         try
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.SetDateTimeParameterByIndex: This object is disposed, and cannot be used");
               return (int)ErrorCode.CommandIsDisposed;
            }

            // can only use Index when using OleDB style parameters
            if (this.m_dcmCommand.Connection.ProviderType != DCMProviderType.OleDb)
            {
               Logger.LogWarning("SetDateTimeParameterByIndex() cannot be used on command objects created by non-OleDb-style connections, use SetDateTimeParameterByName()");
               return (int)ErrorCode.CharParameterNoProvider;
            }

            // The DateTime type is declared while the value stays text.
            DbType dbType = DbType.DateTime;

            string value = null;

            // don't call .ToString if we've been passed a null since we'll cause a null-ref exception that way
            if (ParameterValue != null)
            {
               // A null argument stays null. Anything else is sent as its string form.
               value = ParameterValue.ToString();
            }

            // Lookup by position.
            aaDBParameter parameter = this.m_parameters.GetParameter(Index);
            if (parameter != null)
            {
               // The generated name is kept.
               this.SetupDCMParameter(string.Empty, value, ParameterDirection, dbType, ref parameter.m_dcmParameter, true);
            }
            else
            {
               DCMParameter param = this.m_dcmCommand.CreateParameter();
               // The name is generated from the index.
               this.SetupDCMParameter("Parameter" + Index.ToString(), value, ParameterDirection, dbType, ref param, false);

               // Stored for positional binding.
               this.m_parameters.AddParameter(param, Index);
            }
         }
         catch (Exception ex)
         {
            Logger.LogWarning(string.Format("aaDBCommand.SetDateTimeParameterByIndex failed attempting to configure parameter [{0}]: '{1}'", Index, ex.Message));
            return -1;
         }

         return 0;
      }

      /// <summary>
      /// Sets a parameter for a SQL statement or stored procedure call that uses the "float" type..
      /// the type conversion to native will be handled by aaDBCommand. Note that DBNull.Value is
      /// implicitly handled by the calling code since we're passing around objects of which DBNull.Value
      /// is a singleton
      /// </summary>
      /// <param name="ParameterName">String identifying the parameter as declared in the SQL text or stored procedure</param>
      /// <param name="ParameterValue">Value to provide as the parameter</param>
      /// <param name="ParameterDirection">The direction type of this parameter in the statement</param>
      /// <returns>Zero if the parameter is set, negative otherwise</returns>
      public int SetFloatParameterByName(string ParameterName, object ParameterValue, aaDBParameterDirection ParameterDirection)
      {
         // Single-precision variant of the numeric setters.
         try
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.SetFloatParameterByName: This object is disposed, and cannot be used");
               return (int)ErrorCode.CommandIsDisposed;
            }

            // must use SetFloatParameterByIndex when using OleDB
            if (this.m_dcmCommand.Connection.ProviderType == DCMProviderType.OleDb)
            {
               Logger.LogWarning("SetFloatParameterByName() cannot be used on command objects created by OleDb-style connections, use SetFloatParameterByIndex()");
               return (int)ErrorCode.CharParameterWithProvider;
            }

            // The value stays 0 for Output and ReturnValue directions.
            float value = 0;

            // don't call .ToString if we've been passed a null since we'll cause a null-ref exception that way
            if (ParameterValue != null)
            {
               if (ParameterDirection == aaDBParameterDirection.Input || ParameterDirection == aaDBParameterDirection.InputOutput)
               {
                  // Parsed as Single from culture-formatted text. Values beyond Single's range
                  // throw, and the setter returns -1.
                  value = Convert.ToSingle(ParameterValue.ToString());
               }
            }

            // Lookup by name.
            aaDBParameter parameter = this.m_parameters.GetParameter(ParameterName);
            if (parameter != null)
            {
               // Updated in place under its existing name.
               this.SetupDCMParameter(ParameterName, value, ParameterDirection, DbType.Single, ref parameter.m_dcmParameter, true);
            }
            else
            {
               // A new named parameter.
               DCMParameter param = this.m_dcmCommand.CreateParameter();
               this.SetupDCMParameter(ParameterName, value, ParameterDirection, DbType.Single, ref param, false);

               // Bound at execution.
               this.m_parameters.AddParameter(param);
            }
         }
         catch (Exception ex)
         {
            Logger.LogWarning(string.Format("aaDBCommand.SetFloatParameterByName failed attempting to configure parameter '{0}': '{1}'", ParameterName, ex.Message));
            return -1;
         }

         return 0;
      }

      /// <summary>
      /// Sets a parameter for a SQL statement or stored procedure call that uses the "float" type..
      /// the type conversion to native will be handled by aaDBCommand. Note that DBNull.Value is
      /// implicitly handled by the calling code since we're passing around objects of which DBNull.Value
      /// is a singleton
      /// </summary>
      /// <param name="Index">Index of the parameter, 1..n, as declared in the SQL text or stored procedure</param>
      /// <param name="ParameterValue">Value to provide as the parameter</param>
      /// <param name="ParameterDirection">The direction type of this parameter in the statement</param>
      /// <returns>Zero if the parameter is set, negative otherwise</returns>
      public int SetFloatParameterByIndex(int Index, object ParameterValue, aaDBParameterDirection ParameterDirection)
      {
         // Positional Single variant, allowed only on OleDb.
         try
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.SetFloatParameterByIndex: This object is disposed, and cannot be used");
               return (int)ErrorCode.CommandIsDisposed;
            }

            // can only use Index when using OleDB style parameters
            if (this.m_dcmCommand.Connection.ProviderType != DCMProviderType.OleDb)
            {
               Logger.LogWarning("SetFloatParameterByIndex() cannot be used on command objects created by non-OleDb-style connections, use SetFloatParameterByName()");
               return (int)ErrorCode.CharParameterNoProvider;
            }

            float value = 0;

            // don't call .ToString if we've been passed a null since we'll cause a null-ref exception that way
            if (ParameterValue != null)
            {
               if (ParameterDirection == aaDBParameterDirection.Input || ParameterDirection == aaDBParameterDirection.InputOutput)
               {
                  // Parsed as Single, and any parse failure makes the setter return -1.
                  value = Convert.ToSingle(ParameterValue.ToString());
               }
            }

            // Lookup by position.
            aaDBParameter parameter = this.m_parameters.GetParameter(Index);
            if (parameter != null)
            {
               // The existing name is kept.
               this.SetupDCMParameter(string.Empty, value, ParameterDirection, DbType.Single, ref parameter.m_dcmParameter, true);
            }
            else
            {
               DCMParameter param = this.m_dcmCommand.CreateParameter();
               // The name is generated from the index.
               this.SetupDCMParameter("Parameter" + Index.ToString(), value, ParameterDirection, DbType.Single, ref param, false);

               // Stored for positional binding.
               this.m_parameters.AddParameter(param, Index);
            }
         }
         catch (Exception ex)
         {
            Logger.LogWarning(string.Format("aaDBCommand.SetFloatParameterByIndex failed attempting to configure parameter [{0}]: '{1}'", Index, ex.Message));
            return -1;
         }

         return 0;
      }

      /// <summary>
      /// Sets a parameter for a SQL statement or stored procedure call that uses the "double" type..
      /// the type conversion to native will be handled by aaDBCommand. Note that DBNull.Value is
      /// implicitly handled by the calling code since we're passing around objects of which DBNull.Value
      /// is a singleton
      /// </summary>
      /// <param name="ParameterName">String identifying the parameter as declared in the SQL text or stored procedure</param>
      /// <param name="ParameterValue">Value to provide as the parameter</param>
      /// <param name="ParameterDirection">The direction type of this parameter in the statement</param>
      /// <returns>Zero if the parameter is set, negative otherwise</returns>
      public int SetDoubleParameterByName(string ParameterName, object ParameterValue, aaDBParameterDirection ParameterDirection)
      {
         // Double-precision variant of the numeric setters.
         try
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.SetDoubleParameterByName: This object is disposed, and cannot be used");
               return (int)ErrorCode.CommandIsDisposed;
            }

            // must use SetDoubleParameterByIndex when using OleDB
            if (this.m_dcmCommand.Connection.ProviderType == DCMProviderType.OleDb)
            {
               Logger.LogWarning("SetDoubleParameterByName() cannot be used on command objects created by OleDb-style connections, use SetDoubleParameterByIndex()");
               return (int)ErrorCode.CharParameterWithProvider;
            }

            // The value stays 0 for directions that do not send.
            double value = 0;

            // don't call .ToString if we've been passed a null since we'll cause a null-ref exception that way
            if (ParameterValue != null)
            {
               if (ParameterDirection == aaDBParameterDirection.Input || ParameterDirection == aaDBParameterDirection.InputOutput)
               {
                  // Parsed as Double from culture-formatted text. Invalid text makes the setter
                  // return -1.
                  value = Convert.ToDouble(ParameterValue.ToString());
               }
            }

            // Lookup by name.
            aaDBParameter parameter = this.m_parameters.GetParameter(ParameterName);
            if (parameter != null)
            {
               // Updated in place.
               this.SetupDCMParameter(ParameterName, value, ParameterDirection, DbType.Double, ref parameter.m_dcmParameter, true);
            }
            else
            {
               // A new named parameter.
               DCMParameter param = this.m_dcmCommand.CreateParameter();
               this.SetupDCMParameter(ParameterName, value, ParameterDirection, DbType.Double, ref param, false);

               // Bound at execution.
               this.m_parameters.AddParameter(param);
            }
         }
         catch (Exception ex)
         {
            Logger.LogWarning(string.Format("aaDBCommand.SetDoubleParameterByName failed attempting to configure parameter '{0}': '{1}'", ParameterName, ex.Message));
            return -1;
         }

         return 0;
      }

      /// <summary>
      /// Sets a parameter for a SQL statement or stored procedure call that uses the "double" type..
      /// the type conversion to native will be handled by aaDBCommand. Note that DBNull.Value is
      /// implicitly handled by the calling code since we're passing around objects of which DBNull.Value
      /// is a singleton
      /// </summary>
      /// <param name="Index">Index of the parameter, 1..n, as declared in the SQL text or stored procedure</param>
      /// <param name="ParameterValue">Value to provide as the parameter</param>
      /// <param name="ParameterDirection">The direction type of this parameter in the statement</param>
      /// <returns>Zero if the parameter is set, negative otherwise</returns>
      public int SetDoubleParameterByIndex(int Index, object ParameterValue, aaDBParameterDirection ParameterDirection)
      {
         // Positional Double variant, allowed only on OleDb.
         try
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.SetDoubleParameterByIndex: This object is disposed, and cannot be used");
               return (int)ErrorCode.CommandIsDisposed;
            }

            // can only use Index when using OleDB style parameters
            if (this.m_dcmCommand.Connection.ProviderType != DCMProviderType.OleDb)
            {
               Logger.LogWarning("SetDoubleParameterByIndex() cannot be used on command objects created by non-OleDb-style connections, use SetDoubleParameterByName()");
               return (int)ErrorCode.CharParameterNoProvider;
            }

            double value = 0;

            // don't call .ToString if we've been passed a null since we'll cause a null-ref exception that way
            if (ParameterValue != null)
            {
               if (ParameterDirection == aaDBParameterDirection.Input || ParameterDirection == aaDBParameterDirection.InputOutput)
               {
                  // Invalid text throws and the setter returns -1.
                  value = Convert.ToDouble(ParameterValue.ToString());
               }
            }

            // Lookup by position.
            aaDBParameter parameter = this.m_parameters.GetParameter(Index);
            if (parameter != null)
            {
               // The existing name is kept.
               this.SetupDCMParameter(string.Empty, value, ParameterDirection, DbType.Double, ref parameter.m_dcmParameter, true);
            }
            else
            {
               DCMParameter param = this.m_dcmCommand.CreateParameter();
               // The name is generated from the index.
               this.SetupDCMParameter("Parameter" + Index.ToString(), value, ParameterDirection, DbType.Double, ref param, false);

               // Stored for positional binding.
               this.m_parameters.AddParameter(param, Index);
            }
         }
         catch (Exception ex)
         {
            Logger.LogWarning(string.Format("aaDBCommand.SetDoubleParameterByIndex failed attempting to configure parameter [{0}]: '{1}'", Index, ex.Message));
            return -1;
         }

         return 0;
      }

      /// <summary>
      /// Sets a parameter for a SQL statement or stored procedure call that uses the "bit" type..
      /// the type conversion to native will be handled by aaDBCommand. Note that DBNull.Value is
      /// implicitly handled by the calling code since we're passing around objects of which DBNull.Value
      /// is a singleton
      /// </summary>
      /// <param name="ParameterName">String identifying the parameter as declared in the SQL text or stored procedure</param>
      /// <param name="ParameterValue">Value to provide as the parameter, can be only one or zero</param>
      /// <param name="ParameterDirection">The direction type of this parameter in the statement</param>
      /// <returns>Zero if the parameter is set, negative otherwise</returns>
      public int SetBitParameterByName(string ParameterName, object ParameterValue, aaDBParameterDirection ParameterDirection)
      {
         // Boolean variant of the parameter setters.
         try
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.SetBitParameterByName: This object is disposed, and cannot be used");
               return (int)ErrorCode.CommandIsDisposed;
            }

            // must use SetBitParameterByIndex when using OleDB
            if (this.m_dcmCommand.Connection.ProviderType == DCMProviderType.OleDb)
            {
               Logger.LogWarning("SetBitParameterByName() cannot be used on command objects created by OleDb-style connections, use SetBitParameterByIndex()");
               return (int)ErrorCode.CharParameterWithProvider;
            }

            // The value stays false for Output and ReturnValue directions.
            bool value = false;
            if (ParameterValue != null)
            {
               if (ParameterDirection == aaDBParameterDirection.Input || ParameterDirection == aaDBParameterDirection.InputOutput)
               {
                  // Convert.ToBoolean on a string accepts only "True" or "False" in any case. A
                  // boxed 1 or 0 becomes the text "1" or "0", which throws, and the setter returns
                  // -1.
                  value = Convert.ToBoolean(ParameterValue.ToString());
               }
            }

            // Lookup by name.
            aaDBParameter parameter = this.m_parameters.GetParameter(ParameterName);
            if (parameter != null)
            {
               // Updated in place.
               this.SetupDCMParameter(ParameterName, value, ParameterDirection, DbType.Boolean, ref parameter.m_dcmParameter, true);
            }
            else
            {
               // A new named parameter.
               DCMParameter param = this.m_dcmCommand.CreateParameter();
               this.SetupDCMParameter(ParameterName, value, ParameterDirection, DbType.Boolean, ref param, false);

               // Bound at execution.
               this.m_parameters.AddParameter(param);
            }
         }
         catch (Exception ex)
         {
            Logger.LogWarning(string.Format("aaDBCommand.SetBitParameterByName failed attempting to configure parameter '{0}': '{1}'", ParameterName, ex.Message));
            return -1;
         }

         return 0;
      }

      /// <summary>
      /// Sets a parameter for a SQL statement or stored procedure call that uses the "bit" type..
      /// the type conversion to native will be handled by aaDBCommand. Note that DBNull.Value is
      /// implicitly handled by the calling code since we're passing around objects of which DBNull.Value
      /// is a singleton
      /// </summary>
      /// <param name="Index">Index of the parameter, 1..n, as declared in the SQL text or stored procedure</param>
      /// <param name="ParameterValue">Value to provide as the parameter, can be only one or zero</param>
      /// <param name="ParameterDirection">The direction type of this parameter in the statement</param>
      /// <returns>Zero if the parameter is set, negative otherwise</returns>
      public int SetBitParameterByIndex(int Index, object ParameterValue, aaDBParameterDirection ParameterDirection)
      {
         // Positional Boolean variant, allowed only on OleDb.
         try
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.SetBitParameterByIndex: This object is disposed, and cannot be used");
               return (int)ErrorCode.CommandIsDisposed;
            }

            // can only use Index when using OleDB style parameters
            if (this.m_dcmCommand.Connection.ProviderType != DCMProviderType.OleDb)
            {
               Logger.LogWarning("SetBitParameterByIndex() cannot be used on command objects created by non-OleDb-style connections, use SetBitParameterByName()");
               return (int)ErrorCode.CharParameterNoProvider;
            }

            bool value = false;
            if (ParameterValue != null)
            {
               if (ParameterDirection == aaDBParameterDirection.Input || ParameterDirection == aaDBParameterDirection.InputOutput)
               {
                  // Only "True" or "False" text parses. Any other text makes the setter return -1.
                  value = Convert.ToBoolean(ParameterValue.ToString());
               }
            }

            // Lookup by position.
            aaDBParameter parameter = this.m_parameters.GetParameter(Index);
            if (parameter != null)
            {
               // The existing name is kept.
               this.SetupDCMParameter(string.Empty, value, ParameterDirection, DbType.Boolean, ref parameter.m_dcmParameter, true);
            }
            else
            {
               DCMParameter param = this.m_dcmCommand.CreateParameter();
               // The name is generated from the index.
               this.SetupDCMParameter("Parameter" + Index.ToString(), value, ParameterDirection, DbType.Boolean, ref param, false);

               // Stored for positional binding.
               this.m_parameters.AddParameter(param, Index);
            }
         }
         catch (Exception ex)
         {
            Logger.LogWarning(string.Format("aaDBCommand.SetBitParameterByIndex failed attempting to configure parameter [{0}]: '{1}'", Index, ex.Message));
            return -1;
         }

         return 0;
      }


      /// <summary>
      /// Calls the Execute() method of the underlying object in async fashion to allow the UI to remain responsive during a
      /// query. The command is put into the Queued state before the asynchronous execution is started, so no further
      /// command can be queued or executed until it completes.
      /// </summary>
      /// <returns>Zero if successful, negative if an error occurred.</returns>
      public int ExecuteAsync()
      {
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.ExecuteAsync: This object is disposed, and cannot be used");
            return (int)ErrorCode.CommandIsDisposed;
         }

         // Transactional commands run through their transaction, so direct execution is refused.
         if (this.m_bTransactional == true)
         {
            // inappropriate usage of this method on a transactional command object
            return (int)ErrorCode.TransactionalCmdExecution;
         }

         //  Validate the message engine, even though it's checked inside the run routine, it needs to
         //  be checked here as well since this code is called by external clients, and the current error
         //  code is based off of the message engine's internal state member
         if (this.m_dcmCommand == null)
         {
            return 1004;
         }

         // The DCM command's own status is checked rather than m_commandState, because the DCM
         // knows whether a run or a cancel is still in flight.
         if (this.m_dcmCommand.isValid == true)
         {
            // Starting a second run while the DCM is executing or canceling is refused, so the
            // completion of one run cannot overwrite the results of another.
            if (this.m_dcmCommand.CommandStatus == DCMCommandStatus.Executing || this.m_dcmCommand.CommandStatus == DCMCommandStatus.Canceling)
            {
               Logger.LogWarning(string.Format("Invalid request, previous call to DCMCommand::ExecuteAsync is still in progress."));
               return (int) ErrorCode.CommandInvalidRequest;
            }

            // validate and set parameters in our engine object
            ErrorCode error = this.PrepareForExecution();
            if (error != ErrorCode.Success)
            {
               return (int) error;
            }
            
            // signal that we're in the optimistic state of the query
            // since ExecuteAsync returns immediately, we can't wait until the
            // next like in ExecuteSync
            this.m_commandState = aaDBCommandState.Queued;

            try
            {
               // Returns immediately. The result arrives through DCMCommand_ExecuteCompleted.
               this.m_dcmCommand.ExecuteAsync();
            }
            catch(InvalidOperationException)
            {
               // InvalidOperationException from the DCM is reported as an invalid request rather
               // than a generic -1.
               return (int)ErrorCode.CommandInvalidRequest;
            }
            catch (Exception)
            {
               return -1;
            }
         }
         else
         {
            Logger.LogWarning(string.Format("aaDBCommand.ExecuteAsync: DCM command object is invalid"));
            return (int)ErrorCode.DCMObjectInvalid;
         }

         return 0;
      }


      /// <summary>
      /// Cancels the asynchronous call previously made to ExecuteAsync.  It executes the
      /// cancel method of the underlying engine's CommandSubject object.  That method
      /// determines if the command is queued or currently executing, then cancels that command or
      /// queues a request to cancel that command.
      /// </summary>
      /// <returns>Zero if successful, negative if an error occurred.</returns>
      public int ExecuteAsyncCancel()
      {
         // A disposed command cannot be canceled.
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.ExecuteAsyncCancel: This object is disposed, and cannot be used");
            return (int)ErrorCode.CommandIsDisposed;
         }

         // Transactional commands are canceled through their transaction, not here.
         if (this.m_bTransactional == true)
         {
            // inappropriate usage of this method on a transactional command object
            return (int)ErrorCode.TransactionalCmdExecution;
         }

         if (this.m_dcmCommand != null && this.m_dcmCommand.isValid)
         {
            // Repeat cancels are skipped once the DCM reports Canceled. The state change itself
            // arrives through the completion callback.
            if (this.m_dcmCommand.CommandStatus != DCMCommandStatus.Canceled)
            {
               // The cancel is only requested here. The Canceled state is set when the completion
               // callback arrives.
               this.m_dcmCommand.Cancel();
            }

            // Returns 0 whether or not a cancel was actually sent.
            return 0;
         }
         else
         {
            Logger.LogWarning(string.Format("aaDBCommand.ExecuteAsyncCancel: DCM command object is invalid"));
            return (int)ErrorCode.DCMObjectInvalid;
         }
      }


      /// <summary>
      /// Executes the command synchronously, after which time the result object in our Command
      /// shift into Completed or Failed state as with ExecuteAsync
      /// </summary>
      /// <returns>Zero if successful, negative if an error occurred.</returns>
      public int ExecuteSync()
      {
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.ExecuteSync: This object is disposed, and cannot be used");
            return (int)ErrorCode.CommandIsDisposed;
         }

         // As with ExecuteAsync, transactional commands are executed by their transaction.
         if (this.m_bTransactional == true)
         {
            // inappropriate usage of this method on a transactional command object
            return (int)ErrorCode.TransactionalCmdExecution;
         }

         // This check comes before the status read below, which would otherwise touch a null or
         // disposed DCM command.
         if (this.m_dcmCommand == null || !this.m_dcmCommand.isValid)
         {
            return (int)ErrorCode.DCMObjectInvalid;
         }

         // Validate the message engine, even though it's checked inside the run routine, it needs to
         // be checked here as well since this code is called by external clients, and the current error
         // code is based off of the message engine's internal state member
         if (this.m_dcmCommand.CommandStatus == DCMCommandStatus.Executing || this.m_dcmCommand.CommandStatus == DCMCommandStatus.Canceling)
         {
            Logger.LogWarning ("Invalid request, previous call to DCMCommand::ExecuteAsync is still in progress." );
            return (int)ErrorCode.CommandInvalidRequest;
         }

         // validate and set parameters in our engine object
         ErrorCode error = this.PrepareForExecution();
         if (error != ErrorCode.Success)
         {
            return (int) error;
         }

         // Execute it synchronously.  
         try
         {
            // Blocks until the DCM finishes. No Queued state is set, because the call does not
            // return earlier.
            m_dcmCommand.Execute();
         }
         catch(InvalidOperationException)
         {
            // The state is not changed on this path.
            return (int)ErrorCode.CommandInvalidRequest;
         }
         catch (Exception)
         {
            return -1;
         }

         // We forced DCM to run synchronously above, so now we force ourselves into a command finished state.
         this.DCMCommand_ExecuteCompleted(null, null);

         return 0;
      }

      /// <summary>
      /// Retrieves the data retrieved by the most recently executed query
      /// </summary>
      /// <returns>Null if the command object is disposed, the command is still executing, or the command failed execution; the dataset otherwise</returns>
      public System.Data.DataSet GetDataset()
      {
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.GetDataset: This object is disposed, and cannot be used");
            return null;
         }

         // Commands built without ReturnDataset never expose data, even if the statement produced
         // some.
         if (this.m_bReturnDataset == false)
         {
            Logger.LogWarning("GetDataset cannot be used for a command created with ReturnDataset false");
            return null;
         }

         // Data is returned only in the Completed state (or a state ProcessCommandResults lets
         // through), never while Queued or after a failure.
         if (this.ProcessCommandResults() == ErrorCode.Success)
         {
            // Do not create a result object here, this is what we use to determine if we can even call this member

            if (this.m_QueryData != null)
            {
               // This is the live dataset owned by QueryResults. It is disposed on re-execution or
               // Dispose, so callers should not hold it across those calls.
               return this.m_QueryData.Dataset;
            }
         }

         // Also reached after a cancel or a non-query run, where no results object exists.
         return null;
      }
      
      /// <summary>
      /// Retrieves the parameter specified Index passed after the command has been executed successfully
      /// </summary>
      /// <param name="ParameterName">Name of the parameter to retrieve</param>
      /// <returns>Null if the command object is disposed, the command is still executing, or the command failed execution; the object otherwise</returns>
      public object GetParameterByName(string ParameterName)
      {
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.GetParameterByName: This object is disposed, and cannot be used");
            return null;
         }

         // Output parameter reads are gated on ReturnDataset like the other result readers.
         if (this.m_bReturnDataset == false)
         {
            Logger.LogWarning("GetParameterByName cannot be used for a command created with ReturnDataset false");
            return null;
         }

         if (this.m_dcmCommand != null && this.m_dcmCommand.isValid)
         {
            // OleDb parameters carry generated names, so they are read by position only.
            if (this.m_dcmCommand.Connection.ProviderType == DCMProviderType.OleDb)
            {
               Logger.LogWarning(string.Format("GetParameterByName('{0}') cannot be used on an OleDb-style connection, use GetParameterByIndex()", ParameterName));
               return null;
            }
            
            // This reads the DCM command's parameter collection, which SetDCMParameters filled
            // with the same objects this command stored.
            DCMParameter parameter = this.m_dcmCommand.Parameters[ParameterName];

            // Output values become visible here once the DCM has written them during execution.
            if (parameter != null && parameter.Value != null)
            {
               return parameter.Value;
            }
         }
         else
         {
            Logger.LogWarning(string.Format("aaDBCommand.GetParameterByName: DCM command object is invalid"));
         }

         return null;
      }
      
      /// <summary>
      /// Retrieves the parameter number passed after the command has been executed successfully
      /// </summary>
      /// <param name="Index">Index of the parameter, 1..n, post execution, as declared in the SQL text or stored procedure</param>
      /// <returns>Null if the command object is disposed, the command is still executing, or the command failed execution; the object otherwise</returns>
      public object GetParameterByIndex(int Index)
      {
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.GetParameterByIndex: This object is disposed, and cannot be used");
            return null;
         }

         if (this.m_bReturnDataset == false)
         {
            Logger.LogWarning("GetParameterByIndex cannot be used for a command created with ReturnDataset false");
            return null;
         }

         if (this.m_dcmCommand != null && this.m_dcmCommand.isValid)
         {
            // Positional reads are allowed only on OleDb, matching the index-based setters.
            if (this.m_dcmCommand.Connection.ProviderType != DCMProviderType.OleDb)
            {
               Logger.LogWarning(string.Format("GetParameterByIndex({0}) cannot be used on a non-OleDb-style connection, use GetParameterByName()", Index));
               return null;
            }

            // The index is 1-based, so 0 and negatives are rejected before the conversion.
            if (Index < 1)
            {
               Logger.LogWarning(string.Format("GetParameterByIndex({0}): invalid index, must be greater than or equal to 1", Index));
               return null;
            }

            DCMParameter parameter = null;
            try
            {
               // Do the 1-based to 0-based index conversion here
               parameter = this.m_dcmCommand.Parameters[Index - 1];
            }
            catch (IndexOutOfRangeException)
            {
               // An index past the parameter count is reported as null rather than as an
               // exception.
               Logger.LogWarning(string.Format("GetParameterByIndex({0}): invalid index, must be less than or equal to the number of parameters added", Index));
               return null;
            }
            
            // A null value is reported as null, the same as a missing parameter.
            if (parameter != null && parameter.Value != null)
            {
               return parameter.Value;
            }
         }
         else
         {
            Logger.LogWarning(string.Format("aaDBCommand.GetParameterByIndex: DCM command object is invalid"));
         }

         return null;
      }

    
      /// <summary>
      /// Sets the current table to the specified index
      /// </summary>
      /// <param name="TableNumber">Index of the table to set as current</param>
      /// <returns>Zero if the TableNumber is valid, negative otherwise</returns>
      public int SelectTable(int TableNumber)
      {
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.SelectTable: This object is disposed, and cannot be used");
            return (int)ErrorCode.CommandIsDisposed;
         }

         if (this.m_bReturnDataset == false)
         {
            Logger.LogWarning("SelectTable cannot be used for a command created with ReturnDataset false");
            return (int)ErrorCode.CommandCanReturnFalse;
         }

         // Table selection requires finished results. Queued and Failed return their error codes
         // unchanged.
         ErrorCode error = this.ProcessCommandResults();

         if (error == ErrorCode.Success)
         {
            if (this.m_QueryData == null)
            {
               error = ErrorCode.DatasetIsNull;
            }
            else
            {
               // invoke the table selection manipulation
               error = this.m_QueryData.SetCurrentProperties(TableNumber);
               // Other codes, such as DatasetIsNull, are returned without this log line.
               if (error == ErrorCode.InvalidTableNum)
               {
                  Logger.LogWarning(string.Format("SelectTable: TableNumber {0} is either negative or greater than the TableCount in the returned data, {1}, and is invalid", TableNumber, this.m_QueryData.TableCount));
               }
            }
         }

         return (int)error;
      }
      
      /// <summary>
      /// Selects the row in the result set specified by RowNumber
      /// </summary>
      /// <param name="RowNumber">Index of the row to select</param>
      /// <returns>Zero if the row index is valid, negative otherwise</returns>
      public int SelectRow(int RowNumber)
      {
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.SelectRow: This object is disposed, and cannot be used");
            return (int)ErrorCode.CommandIsDisposed;
         }

         if (this.m_bReturnDataset == false)
         {
            Logger.LogWarning("SelectRow cannot be used for a command created with ReturnDataset false");
            return (int)ErrorCode.CommandCanReturnFalse;
         }

         // Row selection applies to the table that is currently selected.
         ErrorCode error = this.ProcessCommandResults();

         if (error == ErrorCode.Success)
         {
            if (this.m_QueryData == null)
            {
               error = ErrorCode.DatasetIsNull;
            }
            else
            {
               // check for a valid row number
               if (RowNumber >= 0 && RowNumber < this.m_QueryData.RowCount)
               {
                  // Assigned directly because the range was just validated.
                  this.m_QueryData.RowNumSelected = RowNumber;
               }
               else
               {
                  Logger.LogWarning(string.Format("SelectRow: RowNumber {0} is either negative or greater than the RowCount of the returned data, {1}, and is invalid", RowNumber, this.m_QueryData.RowCount));

                  // An invalid request leaves the previous selection unchanged.
                  error = ErrorCode.InvalidRowNum;
               }
            }
         }

         return (int)error;
      }
      
      /// <summary>
      /// Gets a new (detached) row object independent of current selected row.
      /// </summary>
      /// <param name="RowNumber">Index of the row to return</param>
      /// <returns>Null if indeed the result set is empty, otherwise a dataset object copy representing the current row</returns>
      public aaDBRow GetRow(int RowNumber)
      {
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.GetRow: This object is disposed, and cannot be used");
            return null;
         }

         if (this.m_bReturnDataset == false)
         {
            Logger.LogWarning("GetRow cannot be used for a command created with ReturnDataset false");
            return null;
         }

         // Stays null for every failure path. Each path logs its own reason.
         aaDBRow Row = null;

         // ensure the command was executed and the data is available before trying to use it...
         if (this.ProcessCommandResults() == ErrorCode.Success)
         {
            if (this.m_QueryData == null)
            {
               // a very good (error) indicator here
               Logger.LogWarning("aaDBCommand.GetRow(" + RowNumber.ToString() + ") called either before the command has been executed or for a command that does not return results");
            }
            else
            {
               // extract the row, wrap it in our object, and return it to the client...
               DataRow aRow = this.m_QueryData.GetRow(RowNumber);
               // A null row means RowNumber was outside 0..RowCount-1 for the selected table.
               if (aRow != null)
               {
                  // The column names of the selected table are passed along, so the wrapper lines
                  // up values by name.
                  Row = new aaDBRow(aRow, this.m_QueryData.ColumnNames);
               }
               else
               {
                  Logger.LogWarning("aaDBCommand.GetRow(" + RowNumber.ToString() + ") has an invalid row number");
               }
            }
         }
         
         return Row;
      }
      
      /// <summary>
      /// Retrieves the boxed contents of the cell in the specified column of the
      /// current row in the currently selected table
      /// </summary>
      /// <param name="ColumnNumber">Zero-based Index of the column to query</param>
      /// <returns>Boxed contents of the specified column in the selected row, returns null if the command is disposed or the connection has no data</returns>
      public object GetCurrentRowColumnByIndex(int ColumnNumber)
      {
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.GetCurrentRowColumnByIndex: This object is disposed, and cannot be used");
            return null;
         }

         if (this.m_bReturnDataset == false)
         {
            Logger.LogWarning("GetCurrentRowColumnByIndex cannot be used for a command created with ReturnDataset false");
            // Note that this returns the error code as a boxed int rather than null.
            return (int)ErrorCode.CommandCanReturnFalse;
         }

         object returnValue = null;
         // ensure the command was executed and the data is available before trying to use it...
         if (this.ProcessCommandResults() == ErrorCode.Success && ColumnNumber >= 0)
         {
            if (this.m_QueryData == null)
            {
               // a very good (error) indicator here
               Logger.LogWarning( "aaDBCommand.GetCurrentRowColumnByIndex(" + ColumnNumber.ToString() + ") called either before the command has been executed or for a command that does not return results");
            }
            else
            {
               // Walk to the current row and extract the value of the specified column by index
               DataRow row = this.m_QueryData.GetCurrentRow();

               // check for a valid response
               if ((row != null) && (ColumnNumber < this.m_QueryData.ColumnNames.Count))
               {
                  // Empty database values come back as DBNull, not null.
                  try
                  {
                     returnValue = row[ColumnNumber];
                  }
                  catch (Exception ex)
                  {
                     Logger.LogWarning(string.Format("aaDBCommand.GetCurrentRowColumnByIndex failed attempting to retrieve column[{0}] from DataSet: '{1}'", ColumnNumber, ex.Message));
                  }
               }
               else
               {
                  Logger.LogWarning("aaDBCommand.GetCurrentRowColumnByIndex(" + ColumnNumber.ToString() + ") has an invalid column number");
               }
            }
         }
         
         return returnValue;
      }
      
      /// <summary>
      /// Retrieves the boxed contents of the cell in the specified column of the
      /// current row in the currently selected table
      /// </summary>
      /// <param name="ColumnName">Name of the column to query</param>
      /// <returns>Boxed contents of the specified column in the selected row, returns null if the command is disposed or the connection has no data</returns>
      public object GetCurrentRowColumnByName(string ColumnName)
      {
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.GetCurrentRowColumnByName: This object is disposed, and cannot be used");
            return null;
         }

         if (this.m_bReturnDataset == false)
         {
            Logger.LogWarning("GetCurrentRowColumnByName cannot be used for a command created with ReturnDataset false");
            // This path returns the error code boxed as an int, not null.
            return (int)ErrorCode.CommandCanReturnFalse;
         }

         object returnValue = null;
         if (this.ProcessCommandResults() == ErrorCode.Success)
         {
            if (this.m_QueryData == null)
            {
               // a very good (error) indicator here
               Logger.LogWarning("aaDBCommand.GetCurrentRowColumnByName('" + ColumnName + "') called either before the command has been executed or for a command that does not return results");
            }
            else
            {
               // The try covers an unknown column name (ArgumentException) and reading a row
               // marked Deleted, which DataRow refuses.
               try
               {
                  // Walk to the current row and extract the value of the specified column by name
                  DataRow row = this.m_QueryData.GetCurrentRow();

                  // row could be full of non-existent columns if the query returned nothing
                  if (row != null)
                  {
                     // Empty cells read as DBNull.
                     returnValue = row[ColumnName];
                  }
                  else
                  {
                     Logger.LogWarning("aaDBCommand.GetCurrentRowColumnByName('" + ColumnName + "') called while the DataSet is empty");
                  }
               }
               catch (Exception ex)
               {
                  Logger.LogWarning(string.Format("aaDBCommand.GetCurrentRowColumnByName failed attempting to retrieve column '{0}' from DataSet: '{1}'", ColumnName, ex.Message));
               }
            }
         }

         return returnValue;
      }
      
      /// <summary>
      /// Deletes the current row from the retrieved data
      /// </summary>
      /// <returns>Zero if successful, negative if an error occurred.</returns>
      public int DeleteCurrentRow()
      {
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.DeleteCurrentRow: This object is disposed, and cannot be used");
            return (int)ErrorCode.CommandIsDisposed;
         }

         if (this.m_bReturnDataset == false)
         {
            Logger.LogWarning("DeleteCurrentRow cannot be used for a command created with ReturnDataset false");
            return (int)ErrorCode.CommandCanReturnFalse;
         }

         // Edits are accepted only on completed results, never while a run is queued or after one
         // failed.
         ErrorCode retVal = this.ProcessCommandResults();

         if (retVal == ErrorCode.Success)
         {
            if (this.m_QueryData == null)
            {
               retVal = ErrorCode.DatasetIsNull;
            }
            else
            {
               // Delete the currently selected row
               retVal = this.m_QueryData.DeleteCurrentRow();
            }
         }

         return (int)retVal;
      }
      
      /// <summary>
      /// Adds a new record to the return dataset
      /// </summary>
      /// <returns>Zero if successful, negative if an error occurred.</returns>
      public int AddRow()
      {
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.AddRow: This object is disposed, and cannot be used");
            return (int)ErrorCode.CommandIsDisposed;
         }

         if (this.m_bReturnDataset == false)
         {
            Logger.LogWarning("AddRow cannot be used for a command created with ReturnDataset false");
            return (int)ErrorCode.CommandCanReturnFalse;
         }

         // Requires completed results, as the other editing methods do.
         ErrorCode retVal = this.ProcessCommandResults();

         if (retVal == ErrorCode.Success)
         {
            if (this.m_QueryData == null)
            {
               retVal = ErrorCode.DatasetIsNull;
            }
            else
            {
               // Add the new row and select it
               retVal = this.m_QueryData.AddNewRow();
            }
         }

         return (int)retVal;
      }

      /// <summary>
      /// Sets the value of the specified column number in the current row to NewValue.
      /// </summary>
      /// <param name="ColumnNumber">Zero-based column index</param>
      /// <param name="NewValue">The new data for the cell at the identified row and column</param>
      /// <returns>Zero if successful, negative if an error occurred.</returns>
      public int SetCurrentRowColumnByIndex(int ColumnNumber, object NewValue)
      {
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.SetCurrentRowColumnByIndex: This object is disposed, and cannot be used");
            return (int)ErrorCode.CommandIsDisposed;
         }

         if (this.m_bReturnDataset == false)
         {
            Logger.LogWarning("SetCurrentRowColumnByIndex cannot be used for a command created with ReturnDataset false");
            return (int)ErrorCode.CommandCanReturnFalse;
         }

         ErrorCode retVal = this.ProcessCommandResults();

         if (retVal == ErrorCode.Success)
         {
            if (this.m_QueryData == null)
            {
               retVal = ErrorCode.DatasetIsNull;
            }
            else
            {
               // The DataRow indexer throws on a bad index or an incompatible type. Both are
               // turned into error codes here.
               try
               {
                  // Assign the new value in the specified column and row
                  retVal = this.m_QueryData.SetCurrentRowColumnByIndex(ColumnNumber, NewValue);
               }
               catch (ArgumentException argEx)
               {
                  Logger.LogWarning("SetCurrentRowColumnByIndex: Wrong data type setting column[" + ColumnNumber.ToString() + "]: " + argEx.Message);
                  // A type mismatch is reported as MissingParameter, and its message goes into
                  // LastExecutionError.
                  retVal = ErrorCode.MissingParameter;
                  this.m_sqlError = argEx.Message;
               }
               catch (Exception ex)
               {
                  Logger.LogWarning(string.Format("aaDBCommand.SetCurrentRowColumnByIndex failed setting column[{0}]: '{1}'", ColumnNumber, ex.Message));
                  // Other failures, such as an index out of range, become InvalidColValue.
                  retVal = ErrorCode.InvalidColValue;
               }
            }
         }
         
         return (int)retVal;
      }
      
      /// <summary>
      /// Sets the value of the specified column number in the current row to NewValue.
      /// </summary>
      /// <param name="ColumnName">String reference to the column name</param>
      /// <param name="NewValue">The new data for the cell at the identified row and column</param>
      /// <returns>Zero if successful, negative if an error occurred.</returns>
      public int SetCurrentRowColumnByName(string ColumnName, object NewValue)
      {
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.SetCurrentRowColumnByName: This object is disposed, and cannot be used");
            return (int)ErrorCode.CommandIsDisposed;
         }

         if (this.m_bReturnDataset == false)
         {
            Logger.LogWarning("SetCurrentRowColumnByName cannot be used for a command created with ReturnDataset false");
            return (int)ErrorCode.CommandCanReturnFalse;
         }

         ErrorCode retVal = this.ProcessCommandResults();

         if (retVal == ErrorCode.Success)
         {
            if (this.m_QueryData == null)
            {
               retVal = ErrorCode.DatasetIsNull;
            }
            else
            {
               // The DataRow indexer throws on unknown names or incompatible types. Both become
               // error codes here.
               try
               {
                  // Assign the new value in the specified column and row
                  retVal = this.m_QueryData.SetCurrentRowColumnByName(ColumnName, NewValue);
               }
               catch (ArgumentException argEx)
               {
                  Logger.LogWarning("SetCurrentRowColumnByName: Wrong data type setting column['" + ColumnName + "']: " + argEx.Message);
                  // The mismatch message is kept in LastExecutionError for the caller.
                  retVal = ErrorCode.MissingParameter;
                  this.m_sqlError = argEx.Message;
               }
               catch (Exception ex)
               {
                  Logger.LogWarning(string.Format("aaDBCommand.SetCurrentRowColumnByName failed setting column['{0}']: '{1}'", ColumnName, ex.Message));
                  // Any other failure, such as writing to a row marked Deleted, becomes
                  // InvalidColValue.
                  retVal = ErrorCode.InvalidColValue;
               }
            }
         }
         
         return (int)retVal;
      }

      #region SetCurrentRow

      /// <summary>
      /// Updates the current row in the query result set.  If any value is
      /// invalid, the entire row will reject and the command object will
      /// remain unchanged
      /// </summary>
      /// <param name="Row">
      /// Row to use as source data
      /// </param>
      /// <returns>
      /// Zero if successful, nonzero if failure
      /// </returns>
      public int SetCurrentRow(aaDBRow Row)
      {
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.SetCurrentRow: This object is disposed, and cannot be used");
            return (int)ErrorCode.CommandIsDisposed;
         }

         if (this.m_bReturnDataset == false)
         {
            Logger.LogWarning("SetCurrentRow cannot be used for a command created with ReturnDataset false");
            return (int)ErrorCode.CommandCanReturnFalse;
         }

         // Names and values are paired by position, so both lists must have the same length.
         if (Row.columnNames.Count != Row.columnValues.Count)
         {
            Logger.LogWarning( string.Format("SetCurrentRow: Number of column names is {0} and number of column values is {1}, must be the same", 
               Row.columnNames.Count, Row.columnValues.Count));
            return (int)ErrorCode.InvalidCurrentRow;
         }

            // Columns are written one at a time through the same path as
            // SetCurrentRowColumnByName, so each write runs the same state and type checks.
            for (int i = 0; i < Row.ColumnCount; i++)
            {
               // Values are matched by column name, not by position, so the row may list columns
               // in any order that the table knows.
               int returnValue = this.SetCurrentRowColumnByName((string)Row.columnNames[i], Row.columnValues[i]);

               if (returnValue != 0)
               {
               Logger.LogWarning( string.Format("SetCurrentRow: Aborting, failure on the {0}th column, '{1}': ErrorCode={2}", 
                  i, Row.columnNames[i], returnValue));

                  // RejectChanges acts on the whole dataset. It undoes every pending edit,
                  // addition and deletion since the last load or accept, not only this row's
                  // partial writes.
                  if (this.m_QueryData != null)
                  {
                     this.m_QueryData.Dataset.RejectChanges();
                  }

                  // The failing column's error code is returned unchanged.
                  return returnValue;
            }
         }

         return (int)ErrorCode.Success;
      }

      #endregion


      /// <summary>
      /// Saves changes made to the current dataset with an asynchronous call.
      /// </summary>
      /// <returns>Zero if successful, negative if an error occurred.</returns>
      public int SaveChangesAsync()
      {
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.SaveChangesAsync: This object is disposed, and cannot be used");
            return (int)ErrorCode.CommandIsDisposed;
         }

         if (this.m_bTransactional == true)
         {
            // inappropriate usage of this method on a transactional command object
            return (int)ErrorCode.TransactionalCmdExecution;
         }

         // command may not still be executing
         if (this.m_commandState == aaDBCommandState.Queued)
         {
            Logger.LogWarning( string.Format("Invalid request, previous call to DCMCommand::ExecuteAsync is still in progress.") );
            return (int)ErrorCode.CommandInvalidRequest;
         }

         if (this.m_bReturnDataset == false)
         {
            Logger.LogWarning("SaveChangesAsync cannot be used for a command created with ReturnDataset false");
            return (int)ErrorCode.CommandCanReturnFalse;
         }

         if (this.m_dcmCommand != null && this.m_dcmCommand.isValid)
         {
            // must not be a stored procedure
            if (this.m_dcmCommand.CommandType == DCMCommandType.StoredProcedure)
            {
               return (int)ErrorCode.InvalidCmdNotAQuery;
            }

            // set the new type of execution
            this.m_dcmCommand.ExecuteType = DCMExecuteType.DataSetUpdate;
            
            // get the data set and put it into the command object
            if (this.m_QueryData == null)
            {
               Logger.LogWarning("SaveChangesAsync has no returned data");
               return (int)ErrorCode.CommandCanReturnFalse;
            }

            // The DCM now holds the same dataset QueryResults owns. The completion handler swaps
            // in an empty one afterwards, so the two do not stay shared.
            this.m_dcmCommand.CommandDataSet = m_QueryData.Dataset;
            
            // signal that we're in the optimistic state of the query
            // since ExecuteAsync returns immediately, we can't wait until the
            // next like in ExecuteSync
            this.m_commandState = aaDBCommandState.Queued;
            
            try
            {
               // Returns immediately, and the outcome arrives through DCMCommand_ExecuteCompleted.
               this.m_dcmCommand.ExecuteAsync();
            }
            catch(InvalidOperationException)
            {
               // InvalidOperationException is reported as an invalid request.
               return (int)ErrorCode.CommandInvalidRequest;
            }
            catch (Exception)
            {
               return -1;
            }
         }
         else
         {
            Logger.LogWarning(string.Format("aaDBCommand.SaveChangesAsync: DCM command object is invalid"));
            return (int)ErrorCode.DCMObjectInvalid;
         }

         return 0;
      }

      /// <summary>
      /// Saves changes made to the current dataset synchronously
      /// </summary>
      /// <returns>Zero if successful, negative if an error occurred.</returns>
      public int SaveChangesSync()
      {
         if (this.disposed == true)
         {
            Logger.LogWarning("aaDBCommand.SaveChangesSync: This object is disposed, and cannot be used");
            return (int)ErrorCode.CommandIsDisposed;
         }

         if (this.m_bTransactional == true)
         {
            // inappropriate usage of this method on a transactional command object
            return (int)ErrorCode.TransactionalCmdExecution;
         }

         // command may not still be executing
         if (this.m_commandState == aaDBCommandState.Queued)
         {
            Logger.LogWarning(string.Format("Invalid request, previous call to DCMCommand::ExecuteAsync is still in progress."));
            return (int)ErrorCode.CommandInvalidRequest;
         }

         if (this.m_bReturnDataset == false)
         {
            Logger.LogWarning("SaveChangesSync cannot be used for a command created with ReturnDataset false");
            return (int)ErrorCode.CommandCanReturnFalse;
         }

         if (this.m_dcmCommand != null && this.m_dcmCommand.isValid)
         {
            // must not be a stored procedure
            if (this.m_dcmCommand.CommandType == DCMCommandType.StoredProcedure)
            {
               return (int)ErrorCode.InvalidCmdNotAQuery;
            }
            
            // set the new type of execution
            this.m_dcmCommand.ExecuteType = DCMExecuteType.DataSetUpdate;
            
            // get the data set and put it into the command object
            if (this.m_QueryData == null)
            {
               Logger.LogWarning("SaveChangesSync has no returned data");
               return (int)ErrorCode.CommandCanReturnFalse;
            }

            // The dataset is handed over by reference. The completion handler replaces it
            // afterwards.
            this.m_dcmCommand.CommandDataSet = m_QueryData.Dataset;

            // Execute it synchronously.  
            try
            {
               // Blocks until the update has been applied or has failed.
               m_dcmCommand.Execute();
            }
            catch(InvalidOperationException)
            {
               // The state is left unchanged on this path.
               return (int)ErrorCode.CommandInvalidRequest;
            }
            catch (Exception)
            {
               return -1;
            }

            // We forced DCM to run synchronously above, so now we force ourselves into a command finished state.
            this.DCMCommand_ExecuteCompleted(null, null);
         }
         else
         {
            Logger.LogWarning(string.Format("aaDBCommand.SaveChangesAsync: DCM command object is invalid"));
            return (int)ErrorCode.DCMObjectInvalid;
         }

         return 0;
      }
      #endregion


      #region Public Properties
      /// <summary>
      /// Gets the state of the command
      /// </summary>
      public aaDBCommandState ExecutionState
      {
         get
         {
            // Disposed takes priority over any stored state, so callers can see that the object is
            // dead.
            if (this.disposed == true)
            {
               return aaDBCommandState.Disposed;
            }

            return this.m_commandState;
         }
      }

      /// <summary>
      /// Gets the last SQL error created by a failed command execution
      /// </summary>
      public string LastExecutionError
      {
         get
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.LastExecutionError: This object is disposed, and cannot be used");
               return string.Empty;
            }

            // Empty after a success, because completion resets it. The parameter and cell setters
            // can also fill it.
            return this.m_sqlError;
         }
      }

      /// <summary>
      /// Gets the number of rows returned by a query, or the number of rows affected by a non-query
      /// </summary>
      public int RowCount
      {
         get
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.RowCount: This object is disposed, and cannot be used");
               return 0;
            }

            // Counts are reported only for results that are ready. Queued or Failed commands
            // report 0.
            if (this.ProcessCommandResults() == ErrorCode.Success)
            {
               // first get the actual number of rows...
               if ((this.m_bReturnDataset == true) && (this.m_QueryData != null))
               {
                  // Counts rows of the selected table, including rows marked Deleted and rows
                  // added locally.
                  return this.m_QueryData.RowCount;
               }
               
               // if we've no rows try rows affected
               if (this.m_dcmCommand != null && this.m_dcmCommand.isValid)
               {
                  // Used for non-query commands, or when no results object exists. The value is
                  // whatever the DCM reports as rows affected.
                  return this.m_dcmCommand.RowsAffected;
               }
            }

            return 0;
         }
      }
      
      
      /// <summary>
      /// Gets or sets the command timeout in seconds for this object.
      /// </summary>
      public int CommandTimeout
      {
         get
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.CommandTimeout: This object is disposed, and cannot be used");
               return 0;
            }

            // An invalid DCM command reports 0 rather than throwing.
            if (this.m_dcmCommand != null && this.m_dcmCommand.isValid)
            {
               return this.m_dcmCommand.CommandTimeout;
            }

            return 0;
         }

         set
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.CommandTimeout: This object is disposed, and cannot be used");
               return;
            }

            // The assignment is silently skipped when the DCM command is invalid.
            if (this.m_dcmCommand != null && this.m_dcmCommand.isValid)
            {
               this.m_dcmCommand.CommandTimeout = value;
            }
         }
      }
      
      /// <summary>
      /// Provides access to the row index currently selected for queries that return a
      /// dataset
      /// </summary>
      /// <value>-1 if the command has no active data set or is otherwise disposed, the row index otherwise</value>
      public int CurrentRowNumber
      {
         get
         {
            if (this.disposed == true)
            {
               Logger.LogWarning("aaDBCommand.CurrentRowNumber: This object is disposed, and cannot be used");
               return -1;
            }

            // only return a row number if the data exists
            if (this.m_QueryData != null)
            {
               // -1 when the selected table is empty or every row has been removed.
               return this.m_QueryData.RowNumSelected;
            }

            return -1;
         }
      }
      #endregion


      #region IDisposable members

      /// <summary>
      /// Provides Type-Safe access to disposed members
      /// </summary>
      public bool Disposed
      {
         get
         {
            return this.disposed;
         }
      }

      /// <summary>
      /// Public interface to IDisposable.Dispose
      /// </summary>
      public void Dispose()
      {
         // If part of a transaction disallow disposing this while the transaction is still executing
         if (this.m_bTransactional == true && this.m_Transaction != null && this.m_Transaction.ExecutionState == aaDBTransactionState.Queued)
         {
            Logger.LogWarning ( string.Format("Cannot dispose a command which is part of a transaction currently under Execution" ) );
                  return;
         }

         // Dispose(true) cancels any pending async run, deregisters the command and disposes the
         // DCM command.
         this.Dispose(true);
         GC.SuppressFinalize(this);
      }

      #endregion


      #region IDisposable implementation

      /// <summary>
      /// Implement IDisposable.  Here we get rid of unmanaged resources
      /// </summary>
      /// <param name="disposing"></param>
      protected void Dispose(bool disposing)
      {
         // Check to see if Dispose has already been called.
         if (!this.disposed)
         {
            // If disposing equals true, dispose all managed and unmanaged resources.
            if(disposing)
            {
                  // Handle async operation cancellation if we are disposing manually (meaning a client
                  // has called Dispose()).  If we are garbage collected, we know for certain that
                  // we are not in either the execute or canceling state because we have hard-references
                  // in the completion notification code, so a command which is in execute or cancel is not
                  // eligible for GC
                  if (this.m_bTransactional == false && this.m_commandState == aaDBCommandState.Queued)
                  {
                     //canceling the query asynchronously
                     Logger.LogInfo("aaDBCommand.Dispose: canceling async operation");
                     // Requests the cancel. The state only changes when the DCM's completion
                     // callback runs.
                     this.ExecuteAsyncCancel();

                    // give it a timeout so we don't hang forever
                    System.DateTime start = System.DateTime.Now;
                    // The wait is bounded at 15 seconds and polls every millisecond. The loop ends
                    // when any callback sets Failed, Canceled or Completed.
                    System.DateTime cur = System.DateTime.Now;

                    // 15 second timeout
                    TimeSpan timeSpan = new TimeSpan(0,0,15);

                    // while not canceled and not timed out
                    while ((this.m_commandState == aaDBCommandState.Queued) 
                               && (cur - start < timeSpan))
                    {
                        // Sleeping 1 ms yields the thread so the callback thread can run and
                        // change m_commandState.
                        System.Threading.Thread.Sleep(1);
                        cur = System.DateTime.Now;
                    }  

                     // the resulting code then, assuming user behaviors, will have us cancel
                     // the query, wait for acknowledgement, then call dispose on the garbage collector,
                     // which will not hang because we will have transitioned into the canceled
                     // state successfully
                  }

                  // Commands that were never given an ID through GetID are not in the registry.
                  if (this.m_Id != null)
                  {
                     aaDbImplementation.m_dbInternal.RemoveCommand(this.m_Id);
                  }
                  
                  // if we're non-disposed we need to pull ourselves off our master
                  //  we can't do this from some places though because it will be a
                  //  synchronization bottleneck into the master from remote client
                  //  garbage collection of our object.
                  if (this.m_connection != null)
                  {
                     // Removing this command from its connection's list means the connection no
                     // longer reaches a disposed command.
                     this.m_connection.m_commands.Remove(this);
                     this.m_connection = null;
                  }

                  // dispose our DCM command object
                  if (this.m_dcmCommand != null)
                  {
                        // Disposing the DCM command makes it invalid, so a late callback takes the
                        // early Canceled exit in DCMCommand_ExecuteCompleted.
                        this.m_dcmCommand.Dispose();
                  }
               }

            // Note disposing has been done.
            this.disposed = true;
            
         }
         
         // null out references we own
         this.m_dcmCommand = null;
         // References are dropped even on repeat calls. m_QueryData is not disposed here.
         this.m_Transaction = null;
      }
      #endregion


      /// <summary>
      /// Sets up a non-OleDb connection's parameter by setting members common to all parameters as well
      /// as those that must be set, but not necessarily common to non-OleDb connections
      /// </summary>
      /// <param name="parameterName">String name of parameter for use with non-OleDb connection</param>
      /// <param name="parameterValue">Value of the parameter to set</param>
      /// <param name="parameterDirection">Direction of the parameter AKA input/output</param>
      /// <param name="parameterType">Type of the value of the parameter to set</param>
      /// <param name="dcmParameter">Our wrapped system-level parameter object</param>
      /// <param name="skipParameterName">True to skip the assignment</param>
      private void SetupDCMParameter(string parameterName, object parameterValue, aaDBParameterDirection parameterDirection, System.Data.DbType parameterType, ref DCMParameter dcmParameter, bool skipParameterName)
      {
         // Existing parameters keep their registered name. Only new ones get a name here.
         if (skipParameterName == false)
         {
            dcmParameter.Name = parameterName;
         }

         // data type
         dcmParameter.Type = parameterType;

         // source direction from the underlying subject
         DCMParameterDirection direction = DCMParameterDirection.Input;

         // Values outside the four listed directions fall back to Input.
         switch (parameterDirection)
         {
            case aaDBParameterDirection.Input:
               direction = DCMParameterDirection.Input;
               break;

            case aaDBParameterDirection.InputOutput:
               direction = DCMParameterDirection.InputOutput;
               break;

            case aaDBParameterDirection.Output:
               direction = DCMParameterDirection.Output;
               break;

            case aaDBParameterDirection.ReturnValue:
               direction = DCMParameterDirection.ReturnValue;
               break;
         }
         // Direction must be set on the parameter each time, because an update may change it, for
         // example from Input to InputOutput.
         dcmParameter.Direction = direction;

         // value
         dcmParameter.Value = parameterValue;
      }
   }
}
