namespace aaDBClient
{
    /// <summary>
    /// Error codes returned to script callers. Zero means success.
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>No error.</summary>
        Success = 0,
        /// <summary>No error.</summary>
        None = 0,
        /// <summary>Cancel was requested in a state that cannot be canceled.</summary>
        CancelInvalidState = 1000,
        /// <summary>A parameter was set by index on a connection that is not OleDb style.</summary>
        CharParameterNoProvider = 1001,
        /// <summary>A parameter was set by name on an OleDb style connection.</summary>
        CharParameterWithProvider = 1002,
        /// <summary>The command was created with returnDataset = false.</summary>
        CommandCanReturnFalse = 1003,
        /// <summary>The underlying DCM object is invalid.</summary>
        DCMObjectInvalid = 1004,
        /// <summary>The request is not valid for this command.</summary>
        CommandInvalidRequest = 1005,
        /// <summary>The command is disposed.</summary>
        CommandIsDisposed = 1006,
        /// <summary>The DCM transaction is not valid.</summary>
        DCMTransactionNotValid = 1007,
        /// <summary>The dataset holds no rows.</summary>
        DatasetIsEmpty = 1008,
        /// <summary>There is no dataset.</summary>
        DatasetIsNull = 1009,
        /// <summary>A method could not be invoked.</summary>
        FailedInvokeMethod = 1010,
        /// <summary>The command is not a query.</summary>
        InvalidCmdNotAQuery = 1011,
        /// <summary>The column value is not valid.</summary>
        InvalidColValue = 1012,
        /// <summary>There is no valid current row.</summary>
        InvalidCurrentRow = 1013,
        /// <summary>The operation is not valid in this state.</summary>
        InvalidOperationRequest = 1014,
        /// <summary>The row number is out of range.</summary>
        InvalidRowNum = 1015,
        /// <summary>The table number is out of range.</summary>
        InvalidTableNum = 1016,
        /// <summary>A named parameter is missing.</summary>
        MissingParameter = 1017,
        /// <summary>The object is disposed.</summary>
        ObjectDisposed = 1018,
        /// <summary>The statement failed.</summary>
        StatementFailed = 1019,
        /// <summary>The statement has not been executed.</summary>
        StatementNotReady = 1020,
        /// <summary>The command belongs to a transaction and cannot be executed alone.</summary>
        TransactionalCmdExecution = 1021
    }
}
