/// <summary>
/// Enumeration of the possible command states once queued.
/// </summary>
public enum aaDBCommandState
{
	/// <summary>
	/// Same numbering as aaDBTransactionState: Created is 3, not 0.
	/// </summary>
	Queued = 0,
	Completed,
	Failed,
	Created,
	Canceled,
	Disposed
}

/// <summary>
/// Enumeration of the types of commands.
/// </summary>
public enum aaDBCommandType
{
	SqlStatement = 0,
	StoredProcedure
}

/// <summary>
/// Enumeration of the types of database connections.
/// </summary>
public enum aaDBConnectionType
{
	Sql = 0,
	OleDb,
    Oracle
}

/// <summary>
/// Enumeration of direction values for binding data parameters.
/// </summary>
public enum aaDBParameterDirection
{
	Input = 0,
	InputOutput,
	Output,
	ReturnValue
}

/// <summary>
/// Enumeration of direction states for a connection.
/// </summary>
public enum aaDBConnectionState
{
	Created = 0,
	Disconnected,
	Connecting,
	Connected,
	Disposed
}

/// <summary>
/// Enumeration of states for a transaction
/// </summary>
public enum aaDBTransactionState
{
	/// <summary>
	/// Numbered from Queued = 0, not in lifecycle order. A new transaction starts at Created, which
	/// is 3.
	/// </summary>
	Queued = 0,
	Completed,
	Failed,
	Created,
	Canceled,
	Disposed
}
