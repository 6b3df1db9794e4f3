/*
 * Pairs a query string with an integer percentage. Both are plain settable values without range
 * checks, so StatisticsPerc accepts negatives or values above 100.
 */
using System.Windows.Forms;
using Infragistics.Win;

using ElleLix.Visualization.GraphicLibraryPublic;
using ElleLix.AlarmGrid.Common.Constants;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
   public class QueryStatistics
   {
      private string m_QueryString = "";
      public string QueryString
      {
         get { return m_QueryString; }
         set { m_QueryString = value; }
      }

      private int m_StatisticsPerc;
      public int StatisticsPerc
      {
         get { return m_StatisticsPerc; }
         set { m_StatisticsPerc = value; }
      }

      public QueryStatistics(string querystring,
                             int statisticsperc)
      {
         m_QueryString = querystring;
         m_StatisticsPerc = statisticsperc;
      }

   }
} 
