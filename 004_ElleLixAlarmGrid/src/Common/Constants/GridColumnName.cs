namespace ElleLix.AlarmGrid.Common.Constants
{
    /// <summary>
    /// Values run 0 to 29 in declaration order. Inserting or reordering members shifts every later
    /// number and changes any value stored or used as an index.
    /// </summary>
    public enum GridColumnName
    {
        TimeLCT = 0,
        TimeOAT,
        TimeLCTOAT,
        State,
        Type,
        Class,
        Priority,
        Name,
        Node,
        Group,
        Provider,
        Value,
        Limit,
        Operator,
        OperatorFullName,
        OperatorNode,
        OperatorDomain,
        TagComment,
        AlarmComment,
        User1,
        User2,
        User3,
        UnAckDuration,
        AlarmDuration,
        UTCTime,
        CurrentValue,
        Quality,
        AlarmID,
        InAlarm,
        AckState
    }
}
