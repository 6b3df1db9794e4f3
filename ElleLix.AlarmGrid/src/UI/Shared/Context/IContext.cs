namespace ElleLix.AlarmGrid.UI.Shared.Context
{
    /// <summary>
    /// The shared state of one alarm grid: named parameters that its managers, pages and status
    /// bar exchange (keys are ContextKey names), and the last error message.
    /// </summary>
    public interface IContext
    {
        /// <summary>
        /// Sets the parameter of the given name, replacing any value it had.
        /// </summary>
        void AddParameter(string name, object value);

        /// <summary>
        /// The value of the parameter of the given name, or null when there is none.
        /// </summary>
        object GetParameter(string name);

        /// <summary>
        /// Removes the parameter of the given name; a name that is not set is ignored.
        /// </summary>
        void DeleteParameter(string name);

        /// <summary>
        /// Records the message of the last error.
        /// </summary>
        void SetLastError(string message);

        /// <summary>
        /// The message of the last error, or "" when none was recorded.
        /// </summary>
        string GetLastError();
    }
}
