using ElleLix.AlarmGrid.Common.Util;
using System;

namespace ElleLix.AlarmGrid.UI.Grid.GridManager
{
    /// <summary>
    ///  Manager to deal with query statistics progress.
    /// </summary>
    public class QueryStatisticsManager : BaseManager
    {
        public QueryStatisticsManager(AlarmClient controlGrid)
        {
            this.GridControl = controlGrid;
        }

        /// <summary>
        /// Get the progress of query from server.
        /// </summary>
        /// <returns></returns>
        public int GetQueryPerc()
        {
            // Progress is stored as an object and read through its text, so an int or a numeric
            // string both work.
            object queryPercObj = GridControl.UIContext.GetParameter(Common.Constants.ContextKey.Statistics.ToString());
            if (queryPercObj == null)
            {
                return 0;
            }
            else if (StringUtil.IsInteger(queryPercObj.ToString()))
            {
                // Anything null or not an integer reads as 0, so callers cannot tell "no progress
                // yet" from bad data.
                return Convert.ToInt32(queryPercObj.ToString());
            }
            else
                return 0;
        }            
    }
}
