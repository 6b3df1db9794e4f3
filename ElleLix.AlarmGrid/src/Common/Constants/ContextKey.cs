/*
 * Keys for context entries; only the first member is set to 0, so each later one takes the next
 * integer, up to 17 for the last.
 */
namespace ElleLix.AlarmGrid.Common.Constants
{
    public enum ContextKey
    {
        VisibleAlarm = 0,
        HiddenAlarm,
        LastError,
        ConfigInfo,
        Comment,
        IsFreeze,
        Statistics,
        HideRule,
        ConnectStatus,
        /// <summary>
        /// Inserting a key above this point shifts the number of every key below it.
        /// </summary>
        OrigialColumnList,
        TempClientModeEntity,
        TempRuntimeBehaviorsEntity,
        TempDefaultFilter,
        TempQuery,
        LoginOperator,
        LoginOperatorName,
        LoginOperatorDomain,
        StatuBarMessages
    }
}
